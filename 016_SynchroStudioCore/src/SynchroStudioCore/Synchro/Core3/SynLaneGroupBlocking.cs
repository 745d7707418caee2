using SynchroStudioCore.Common.AppValidation;
using SynchroStudioCore.Common.Constants;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Synchro.Structs;

namespace SynchroStudioCore.Synchro
{
    // The blocking part of the coding error check (SynchroValidationProcessor, option chBlocking).
    public partial class SynLaneGroup
    {
        // Reports a lane group that carries volume and loses capacity to queues: a turn bay that the through
        // queue blocks, or through lanes that a full turn bay spills into (BlockingInfo).
        public void BlockingErrors(AppValidationHandler handler)
        {
            if (laneGroupScenario.mLGTotalVolume <= 0 || mLaneGroupLanesNumber == 0)
            {
                return;
            }
            var info = new TBlockingInfo();
            BlockingInfo(ref info);
            if (info.bBlocking == null || !info.bBlocking[0])
            {
                return;
            }
            if (mLaneGroupDirection == DirectionEnum.LN_THRU)
            {
                handler.AddLogForLaneGroup(CommonConstants.SIM_WARNING_LOG, 130, "Turning queue exceeds storage, blocks through lanes.", mLaneGroupNodeId, mLaneGroupApproachId, mLaneGroupDirection);
            }
            else
            {
                handler.AddLogForLaneGroup(CommonConstants.SIM_WARNING_LOG, 131, "Through queue blocks access to storage bay.", mLaneGroupNodeId, mLaneGroupApproachId, mLaneGroupDirection);
            }
        }
    }
}
