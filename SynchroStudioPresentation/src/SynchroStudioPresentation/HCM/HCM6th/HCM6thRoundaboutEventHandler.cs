/*
 * Gives roundabout lane form fields boolean predicates built from the presenter's LaneType and the
 * designated move of that lane in mRoundaboutLegs[ApproachId]. Each returns true exactly when the
 * condition in its body holds; for example, DisableIfNotRightRoundLane is true for the right lane.
 * All return false when the presenter is null, and those reading moves also when HCM6thRoundabout
 * is null.
 */
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Synchro.Models.HCM;
using System;

namespace SynchroStudioPresentation.HCM.HCM6th
{
	public class HCM6thRoundaboutEventHandler : PropFormEventHandler
	{
		private HCM6thRoundaboutPresenter Presenter
		{
			// Hard cast of the base-held presenter, which throws InvalidCastException if it holds
			// another type.
			get { return (HCM6thRoundaboutPresenter)_presenter; }
		}

		public HCM6thRoundaboutEventHandler(HCM6thRoundaboutPresenter presenter) : base(presenter)
		{
		}

		public bool DisableIfNotRightRoundLane()
		{
			if (Presenter != null && Presenter.LaneType == HCM6th_RoundaboutLaneType.RB_RIGHT_LANE)
			{
				return true;
			}

			return false;
		}

		public bool DisableIfNoneRoundMove()
		{
			if (Presenter != null &&
			    Presenter.HCM6thRoundabout != null &&
			    Presenter.HCM6thRoundabout.mRoundaboutLegs[Presenter.ApproachId].mRoundaboutLanes[(int)Presenter.LaneType]
				    .mDesignatedMoves != HCM_CommonConstantsBase.HCM_RB_NONE_MOVE)
			{
				return true;
			}

			return false;
		}

		public bool DisableIfNotBypassLane()
		{
			if (Presenter != null && Presenter.LaneType == HCM6th_RoundaboutLaneType.RB_BYPASS_LANE)
			{
				return true;
			}

			return false;
		}

		public bool DisableIfBypassOrNoneRoundMove()
		{
			// A bypass lane always gives false here; any other lane gives true whenever its move
			// is not the none move.
			if (Presenter != null &&
			    Presenter.HCM6thRoundabout != null &&
			    Presenter.LaneType != HCM6th_RoundaboutLaneType.RB_BYPASS_LANE &&
			    Presenter.HCM6thRoundabout.mRoundaboutLegs[Presenter.ApproachId].mRoundaboutLanes[(int)Presenter.LaneType]
				    .mDesignatedMoves !=
			    HCM_CommonConstantsBase.HCM_RB_NONE_MOVE)
			{
				return true;
			}

			return false;
		}

		public bool DisableIfNoneMoveOrNotBypassYield()
		{
			if (Presenter != null &&
			    Presenter.HCM6thRoundabout != null &&
			    Presenter.HCM6thRoundabout != null)
			{
				var designatedMove = Presenter.HCM6thRoundabout.mRoundaboutLegs[Presenter.ApproachId].mRoundaboutLanes[
					(int)Presenter.LaneType].mDesignatedMoves;
				// For a bypass lane with a bypass move, the result is true only if the approach's
				// right channel is channelized yield. A bypass move on a non-bypass lane gives
				// false, and any other lane or move gives true unless it is the none move.
				if (designatedMove == HCM_CommonConstantsBase.HCM_RB_BYPASS_MOVE &&
				    Presenter.LaneType == HCM6th_RoundaboutLaneType.RB_BYPASS_LANE)
				{
					if (Presenter.Approach.mRightChannelType == Convert.ToByte(GrapHelpUnitUnit.RT_CHANNELIZED_YIELD))
					{
						return true;
					}
				}
				else if (designatedMove != HCM_CommonConstantsBase.HCM_RB_BYPASS_MOVE &&
				         designatedMove != HCM_CommonConstantsBase.HCM_RB_NONE_MOVE)
				{
					return true;
				}
			}

			return false;
		}
	}
}
