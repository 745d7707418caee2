using SynchroStudioCore.Common.Structs;
using SynchroStudioCore.Common.SupportClasses;

namespace SynchroStudio.SimTraffic.DataModels
{
    // SimTraffic's scheduler, SimSchedulerModel.gScheduler (declared nowhere in the first commit). Written from its
    // callers in the build: THistoryManager (multiple runs, seeding reasons, controller interface). In 016 while its
    // members need no WPF; it joins 002 with the history manager it holds (mHistoryManager).
    public class TScheduler
    {
        // recording several runs (RecordMultiple): each run writes its own history file, numbered by mCurRunIndex
        public bool bRecordingMultiple;
        public int mCurRunIndex;

        // why the network has to be seeded again before it is recorded
        public SetOf<sSeedReasonsEnum> sdReason = new SetOf<sSeedReasonsEnum>();

        // the controller interface's configuration (TCIOptions, SimCIActuateConfigHelper): records of nodes 1..256
        public TCICOnfig mSchedulerCIConfig = new TCICOnfig { mCIConfigRecords = new TCIConfigRecord[257] };

        public void SeedReason(SetOf<sSeedReasonsEnum> reasons)
        {
            sdReason = sdReason + reasons;
        }

        public bool IsCIActive()
        {
            return mSchedulerCIConfig.mIsCIActive;
        }
    }
}
