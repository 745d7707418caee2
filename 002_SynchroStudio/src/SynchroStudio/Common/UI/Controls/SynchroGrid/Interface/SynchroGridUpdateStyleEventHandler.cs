using SynchroStudio.Models.V10;

namespace SynchroStudio.Common.UI.Controls
{
    public delegate void SynchroGridUpdateStyleEventHandler(object sender, SynchroGridUpdateStyleEventArgs e);
}
