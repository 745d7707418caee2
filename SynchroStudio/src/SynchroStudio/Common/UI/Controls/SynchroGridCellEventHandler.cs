// The handler of a SynchroGrid cell event (a button row's Click).
namespace SynchroStudio.Common.UI.Controls
{
    /// <summary>
    /// Button rows raise this with the clicked SynchroGridCell as sender, not the row.
    /// </summary>
    public delegate void SynchroGridCellEventHandler(object sender, SynchroGridCellEventArgs e);
}
