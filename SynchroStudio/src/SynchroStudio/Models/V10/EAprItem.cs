/*
 * Approach data item ids, 48 of them, numbered 0 to 47 in declaration order; only itSpeed is set
 * explicitly, so each other value depends on its position.
 */
namespace SynchroStudio.Models.V10
{
  public enum eAprItem
  {
    itSpeed = 0,
    itMidBlock,

    /// <summary>
    /// itGrade is 2; the blank lines group members but do not change numbering.
    /// </summary>
    itGrade,
    itUnsig,
    IT_TRAVEL_LANES,
    itDropSide,
    itAppHeadway,
    itStorageLength,
    itStorageLengthRt,
    itStorageLanes,
    itStorageLanesRt,
    itTaper,
    itTaperRt,
    itForceDir,

    /// <summary>
    /// itTravelTime is 14 and itChannel is 17.
    /// </summary>
    itTravelTime,
    itDistance,
    itExitlanes,
    itChannel,

    itCurbRadius,

    itAddLane,

    /// <summary>
    /// The four lane-change items take 20 through 23.
    /// </summary>
    itLaneChange0,
    itLaneChange1,
    itLaneChange2,
    itLaneChange3,

    itMedian,
    itCLOffset,
    itCWWidth,
    itTWLTL,
    itHCM2010NumberVehiclesInMedianStorage,

    itLinkIsHidden,
    itHideNameInTitle,
    itConflictingCircleLanes,

    /// <summary>
    /// The roundabout headway items run from 32 to 40.
    /// </summary>
    itHCM2010RoundaboutCriticalHeadwayLeft,
    itHCM2010RoundaboutCriticalHeadwayRight,
    itHCM2010RoundaboutFollowUpHeadway,
    itHCM6thRoundaboutCriticalHeadwayLeft,
    itHCM6thRoundaboutCriticalHeadwayRight,
    itHCM6thRoundaboutCriticalHeadwayByPass,
    itHCM6thRoundaboutFollowUpHeadwayLeft,
    itHCM6thRoundaboutFollowUpHeadwayRight,
    itHCM6thRoundaboutFollowUpHeadwayByPass,
    itHCM2010LeftBayLength,
    itHCM2010ThruBayLength,
    itHCM2010RightBayLength,

    itHCM6thLeftBayLength,
    itHCM6thThruBayLength,
    itHCM6thRightBayLength,
    /// <summary>
    /// Last member, value 47.
    /// </summary>
    itHCM6thNumberVehiclesInMedianStorage
  }
}
