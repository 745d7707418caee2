using SynchroStudio.Models.V10;

namespace SynchroStudio.Common.UI.Controls
{
    public delegate void SynchroGridGetDefaultEventHandler(object sender, SynchroGridGetDefaultEventArgs e);
}
