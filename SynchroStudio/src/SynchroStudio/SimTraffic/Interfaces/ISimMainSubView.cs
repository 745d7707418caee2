using SynchroStudio.SimTraffic.Views;

namespace SynchroStudio.SimTraffic.Interfaces
{
    // What the history manager asks of SimTraffic's main window: the dialog that lists the multiple-run
    // history files before they are deleted.
    public interface ISimMainSubView
    {
        TMultiRunFileList HMFileListDialog();
    }
}
