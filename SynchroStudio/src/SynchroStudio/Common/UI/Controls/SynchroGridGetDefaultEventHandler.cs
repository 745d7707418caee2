/*
 * Callback signature for grid default-value requests, taking SynchroGridGetDefaultEventArgs.
 */
using SynchroStudio.Common.UI.Controls.SynchroGridRows;

namespace SynchroStudio.Common.UI.Controls
{
    public delegate void SynchroGridGetDefaultEventHandler(object sender, SynchroGridGetDefaultEventArgs e);
}
