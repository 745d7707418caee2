/*
 * Callback signature for grid value checks, taking SynchroGridValueValidEventArgs.
 */
using SynchroStudio.Common.UI.Controls.SynchroGridRows;

namespace SynchroStudio.Common.UI.Controls
{
    public delegate void SynchroGridValueValidEventHandler(object sender, SynchroGridValueValidEventArgs e);
}
