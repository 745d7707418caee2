/*
 * Callback signature for grid style updates, taking SynchroGridUpdateStyleEventArgs.
 */
using SynchroStudio.Common.UI.Controls.SynchroGridRows;

namespace SynchroStudio.Common.UI.Controls
{
    public delegate void SynchroGridUpdateStyleEventHandler(object sender, SynchroGridUpdateStyleEventArgs e);
}
