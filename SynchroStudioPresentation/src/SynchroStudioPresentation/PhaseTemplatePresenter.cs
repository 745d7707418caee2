/*
 * Reads and writes the template phase number for the presenter's current approach and direction,
 * stored in the three-index array Network.mTemplateMovementPhaseIds. NSPhase uses first index 0
 * and EWPhase uses first index 1. ApproachId selects the middle index and Direction selects the
 * last. Only left-turn and through directions have a slot.
 */
using SynchroStudioCore.Common.Constants;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro;

namespace SynchroStudioPresentation
{
    public class PhaseTemplatePresenter : ApproachPresenterBase
    {
        public PhaseTemplatePresenter(IInvokeNotifyPropertyChanged parent) : base(parent) { }

        #region Phase
        public int NSPhase
        {
            get
            {
                switch (Direction)
                {
                    // Left turns use last index 0 and through movements use last index 1, in both
                    // properties.
                    case DirectionEnum.LN_LEFT_TURN:
                        return Network.mTemplateMovementPhaseIds[0, ApproachId, 0];

                    case DirectionEnum.LN_THRU:
                        return Network.mTemplateMovementPhaseIds[0, ApproachId, 1];

                    // Any other direction has no template slot, so it reads as 0.
                    default:
                        return 0;
                }
            }
            set
            {
                switch (Direction)
                {
                    case DirectionEnum.LN_LEFT_TURN:
                        Network.mTemplateMovementPhaseIds[0, ApproachId, 0] = value;
                        break;

                    case DirectionEnum.LN_THRU:
                        Network.mTemplateMovementPhaseIds[0, ApproachId, 1] = value;
                        // With no default case, a write for any other direction leaves the array
                        // unchanged.
                        break;
                }
            }
        }

        public int EWPhase
        {
            get
            {
                switch (Direction)
                {
                    case DirectionEnum.LN_LEFT_TURN:
                        return Network.mTemplateMovementPhaseIds[1, ApproachId, 0];

                    case DirectionEnum.LN_THRU:
                        return Network.mTemplateMovementPhaseIds[1, ApproachId, 1];

                    default:
                        return 0;
                }
            }
            set
            {
                switch (Direction)
                {
                    case DirectionEnum.LN_LEFT_TURN:
                        Network.mTemplateMovementPhaseIds[1, ApproachId, 0] = value;
                        break;

                    case DirectionEnum.LN_THRU:
                        Network.mTemplateMovementPhaseIds[1, ApproachId, 1] = value;
                        break;
                }
            }
        } 
        #endregion
    }
}
