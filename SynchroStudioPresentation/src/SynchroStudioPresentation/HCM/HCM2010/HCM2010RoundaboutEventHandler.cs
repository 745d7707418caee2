/*
 * Answers a roundabout lane form's boolean queries from the current lane of the
 * HCM2010RoundaboutPresenter: its LaneType, and the designated moves stored for that lane on leg
 * ApproachId of HCM2010Roundabout. Each predicate returns false when the presenter, or the
 * roundabout model it needs, is missing. It returns true only when its lane or move condition
 * holds.
 */
using System;

using System.Windows;
using SynchroStudioCore.Synchro;
using SynchroStudioCore.Synchro.Models.HCM;
using SynchroStudioCore.Synchro.Models.HCM.HCM2010;
using SynchroStudioCore.Common.SupportClasses;

namespace SynchroStudioPresentation.HCM.HCM2010
{
    public class HCM2010RoundaboutEventHandler : PropFormEventHandler
    {
        /// <summary>
        /// A hard cast of the base handler's _presenter: a presenter of another type throws
        /// InvalidCastException, and a null one yields null, which each predicate checks first.
        /// </summary>
        private HCM2010RoundaboutPresenter Presenter
        {
            get
            {
                return (HCM2010RoundaboutPresenter)_presenter;
            }
        }

        public HCM2010RoundaboutEventHandler(HCM2010RoundaboutPresenter presenter)
            : base(presenter) 
        {
        }

        public bool DisableIfNotRightRoundLane()
        {
            if (Presenter != null &&
                Presenter.LaneType == HCM2010_RoundaboutLaneType.RB_RIGHT_LANE)
                return true;

            return false;
        }
        public bool DisableIfNoneRoundMove()
        {
            // True for any lane whose designated move is something other than HCM_RB_NONE_MOVE,
            // whatever its lane type.
            if (Presenter != null &&
                Presenter.HCM2010Roundabout != null &&
                Presenter.HCM2010Roundabout.mRoundaboutLegs[Presenter.ApproachId].mRoundaboutLanes[(int)Presenter.LaneType].mDesignatedMoves != HCM_CommonConstantsBase.HCM_RB_NONE_MOVE)
                return true;

            return false;
        }
        public bool DisableIfNotBypassLane()
        {
            if (Presenter != null &&
                Presenter.LaneType == HCM2010_RoundaboutLaneType.RB_BYPASS_LANE)
                return true;

            return false;
        }
        public bool DisableIfBypassOrNoneRoundMove()
        {
            // Bypass lanes are excluded first, so the result is true only for a non-bypass lane
            // with a designated move other than none.
            if (Presenter != null &&
                Presenter.HCM2010Roundabout != null &&
                Presenter.LaneType != HCM2010_RoundaboutLaneType.RB_BYPASS_LANE &&
                Presenter.HCM2010Roundabout.mRoundaboutLegs[Presenter.ApproachId].mRoundaboutLanes[(int)Presenter.LaneType].mDesignatedMoves != HCM_CommonConstantsBase.HCM_RB_NONE_MOVE)
                return true;

            return false;
        }
        public bool DisableIfNoneMoveOrNotBypassYield()
        {
            if (Presenter != null &&
                Presenter.HCM2010Roundabout != null &&
               Presenter.HCM2010Roundabout != null)
            {
                byte lRoundaboutMove = Presenter.HCM2010Roundabout.mRoundaboutLegs[Presenter.ApproachId].mRoundaboutLanes[(int)Presenter.LaneType].mDesignatedMoves;

                // With a bypass move, the result is true only on the bypass lane of an approach
                // whose right channel type equals RT_CHANNELIZED_YIELD. Any other move except none
                // gives true, and none gives false. For example, a bypass lane with a bypass move
                // on an approach of another channel type returns false.
                if (lRoundaboutMove == HCM_CommonConstantsBase.HCM_RB_BYPASS_MOVE)
                {
                    if (Presenter.LaneType == HCM2010_RoundaboutLaneType.RB_BYPASS_LANE)
                    {
                        if (Presenter.Approach.mRightChannelType == Convert.ToByte(GrapHelpUnitUnit.RT_CHANNELIZED_YIELD))
                            return true;
                    }
                }
                else if (lRoundaboutMove != HCM_CommonConstantsBase.HCM_RB_BYPASS_MOVE &&
                         lRoundaboutMove != HCM_CommonConstantsBase.HCM_RB_NONE_MOVE)
                    return true;
            }

            return false;
        }

    }
}
