/*
 * Supplies boolean tests for the roundabout lane form, based on the presenter's LaneType and
 * approach and on the designated moves of the matching lane in HCM7thRoundabout. The lane array is
 * indexed by the integer value of the LaneType enum. The tests return false while the presenter,
 * or for the move checks its roundabout, is null. The two CAV tests divide the result of
 * DisableIfNoneMoveOrNotBypassYield according to whether the network's CAV proportion is positive.
 */
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro.Models.HCM;
using SynchroStudioCore.Common.SupportClasses;

namespace SynchroStudioPresentation.HCM.HCM7th
{
    public class HCM7thRoundaboutEventHandler : PropFormEventHandler
    {
        private HCM7thRoundaboutPresenter Presenter => (HCM7thRoundaboutPresenter)_presenter;

        public HCM7thRoundaboutEventHandler(HCM7thRoundaboutPresenter presenter) : base(presenter)
        {
        }

        /// <summary>
        /// Returns true exactly when the current lane is RB_RIGHT_LANE; the roundabout model is not
        /// consulted.
        /// </summary>
        public bool DisableIfNotRightRoundLane()
        {
            if (Presenter != null && Presenter.LaneType == HCM7th_RoundaboutLaneType.RB_RIGHT_LANE)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// True when the current lane carries any designated move other than HCM_RB_NONE_MOVE.
        /// </summary>
        public bool DisableIfNoneRoundMove()
        {
            if (Presenter != null && Presenter.HCM7thRoundabout != null)
            {
                if (Presenter.HCM7thRoundabout.mRoundaboutLegs[Presenter.ApproachId].mRoundaboutLanes[(int)Presenter.LaneType].mDesignatedMoves != HCM_CommonConstantsBase.HCM_RB_NONE_MOVE)
                {
                    return true;
                }
            }
            return false;
        }

        public bool DisableIfNotBypassLane()
        {
            if (Presenter != null && Presenter.LaneType == HCM7th_RoundaboutLaneType.RB_BYPASS_LANE)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Same move test, but the bypass lane always gives false whatever its moves.
        /// </summary>
        public bool DisableIfBypassOrNoneRoundMove()
        {
            if (Presenter != null && Presenter.HCM7thRoundabout != null)
            {
                if (Presenter.LaneType != HCM7th_RoundaboutLaneType.RB_BYPASS_LANE)
                {
                    if (Presenter.HCM7thRoundabout.mRoundaboutLegs[Presenter.ApproachId].mRoundaboutLanes[(int)Presenter.LaneType].mDesignatedMoves != HCM_CommonConstantsBase.HCM_RB_NONE_MOVE)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        public bool DisableIfNoneMoveOrNotBypassYield()
        {
            if (Presenter != null && Presenter.HCM7thRoundabout != null)
            {
                if (Presenter.HCM7thRoundabout != null)
                {
                    // Two cases give true: the bypass lane carrying the bypass move on an approach
                    // whose right channel is the channelized-yield type, or any lane whose move is
                    // neither bypass nor none. A bypass move on a non-bypass lane fails both cases
                    // and gives false.
                    byte mDesignatedMove = Presenter.HCM7thRoundabout.mRoundaboutLegs[Presenter.ApproachId].mRoundaboutLanes[(int)Presenter.LaneType].mDesignatedMoves;
                    if (mDesignatedMove == HCM_CommonConstantsBase.HCM_RB_BYPASS_MOVE && Presenter.LaneType == HCM7th_RoundaboutLaneType.RB_BYPASS_LANE)
                    {
                        if (Presenter.Approach.mRightChannelType == System.Convert.ToByte(GrapHelpUnitUnit.RT_CHANNELIZED_YIELD))
                        {
                            return true;
                        }
                    }
                    else if (mDesignatedMove != HCM_CommonConstantsBase.HCM_RB_BYPASS_MOVE && mDesignatedMove != HCM_CommonConstantsBase.HCM_RB_NONE_MOVE)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// True only when the network's mCAVProportion is zero or below and the lane test passes;
        /// Network must be a TCNetwork, or the cast throws.
        /// </summary>
        public bool DisableIfUsingCAV()
        {
            if (Presenter != null &&
                ((TCNetwork)Presenter.Network).mCAVProportion <= 0 &&
                DisableIfNoneMoveOrNotBypassYield())
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Counterpart for a positive proportion, so for a lane that passes the test exactly one of
        /// the two CAV checks is true.
        /// </summary>
        public bool DisableIfNotUsingCAV()
        {
            if (Presenter != null && ((TCNetwork)Presenter.Network).mCAVProportion > 0)
            {
                return DisableIfNoneMoveOrNotBypassYield();
            }
            return false;
        }
    }
}
