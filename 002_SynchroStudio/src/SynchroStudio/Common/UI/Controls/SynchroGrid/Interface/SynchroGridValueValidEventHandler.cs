using SynchroStudio.Models.V10;

namespace SynchroStudio.Common.UI.Controls
{
    public delegate void SynchroGridValueValidEventHandler(object sender, SynchroGridValueValidEventArgs e);
}
