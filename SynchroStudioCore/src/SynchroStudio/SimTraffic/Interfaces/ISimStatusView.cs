namespace SynchroStudio.SimTraffic.Interfaces
{
    // SimTraffic's status window while the scheduler seeds or records (TfrmSimStatusWnd): shown with a caption and the
    // time the run ends, brought up to date as the network time moves.
    public interface ISimStatusView
    {
        void Show(string cap, int endTime);

        void UpdateWnd(bool bForce);
    }
}
