// Written from its callers (declared nowhere in the first commit): the handler of a SynchroGrid cell event
// (a button row's Click).
namespace SynchroStudio.Common.UI.Controls
{
    public delegate void SynchroGridCellEventHandler(object sender, SynchroGridCellEventArgs e);
}
