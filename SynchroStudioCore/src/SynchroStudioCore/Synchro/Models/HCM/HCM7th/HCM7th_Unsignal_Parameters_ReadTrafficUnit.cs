/*
 * Translates between HCM movement numbers and the lane groups held in a signal node's per-approach
 * left, through and right arrays. Throughs are numbered 2, 4, 6 and 8, lefts 1, 3, 5 and 7, and
 * rights 12, 14, 16 and 18 (the through plus 10). _GetCurrentLaneGroup turns a number into a lane
 * group. GetMovementIndex does the reverse by comparing lane groups field by field with
 * AreLaneGroupsEqual. GetNeighbourLaneGroup finds another movement on the same approach that has
 * lanes.
 */
using SynchroStudioCore.Common.Constants;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;

namespace SynchroStudioCore.Synchro.Models.HCM.HCM7th
{
	public class HCM7th_SignalSupport_ReadTrafficCharacteristicsUnit
	{
		/// <summary>
		/// Odd numbers pick the left group of the approach with the named through phase: 1 → phase
		/// 6, 3 → 8, 5 → 2, 7 → 4. Even numbers up to 8 pick the through of that phase's approach,
		/// and 12 to 18 pick the right of the approach of phase number minus 10. Any other number,
		/// or an empty entry, returns null.
		/// </summary>
		public static TCLaneGroup _GetCurrentLaneGroup(HCM7th_SignalNodeData nodeData, int currentPhaseIndex)
		{
			TCLaneGroup currentLaneGroup = null;
			if (currentPhaseIndex == 1)
			{
				if (nodeData.HCM7th_localLeftLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_6] != null)
				{
					currentLaneGroup = nodeData.HCM7th_localLeftLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_6];
				}
			}

			if (currentPhaseIndex == 3)
			{
				if (nodeData.HCM7th_localLeftLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_8] != null)
				{
					currentLaneGroup = nodeData.HCM7th_localLeftLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_8];
				}
			}

			if (currentPhaseIndex == 5)
			{
				if (nodeData.HCM7th_localLeftLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_2] != null)
				{
					currentLaneGroup = nodeData.HCM7th_localLeftLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_2];
				}
			}

			if (currentPhaseIndex == 7)
			{
				if (nodeData.HCM7th_localLeftLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_4] != null)
				{
					currentLaneGroup = nodeData.HCM7th_localLeftLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_4];
				}
			}

			if (currentPhaseIndex == 2)
			{
				if (nodeData.HCM7th_localThruLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_2] != null)
				{
					currentLaneGroup = nodeData.HCM7th_localThruLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_2];
				}
			}

			if (currentPhaseIndex == 4)
			{
				if (nodeData.HCM7th_localThruLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_4] != null)
				{
					currentLaneGroup = nodeData.HCM7th_localThruLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_4];
				}
			}

			if (currentPhaseIndex == 6)
			{
				if (nodeData.HCM7th_localThruLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_6] != null)
				{
					currentLaneGroup = nodeData.HCM7th_localThruLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_6];
				}
			}

			if (currentPhaseIndex == 8)
			{
				if (nodeData.HCM7th_localThruLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_8] != null)
				{
					currentLaneGroup = nodeData.HCM7th_localThruLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_8];
				}
			}

			if (currentPhaseIndex == 12)
			{
				if (nodeData.HCM7th_localRightLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_2] != null)
				{
					currentLaneGroup = nodeData.HCM7th_localRightLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_2];
				}
			}

			if (currentPhaseIndex == 14)
			{
				if (nodeData.HCM7th_localRightLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_4] != null)
				{
					currentLaneGroup = nodeData.HCM7th_localRightLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_4];
				}
			}

			if (currentPhaseIndex == 16)
			{
				if (nodeData.HCM7th_localRightLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_6] != null)
				{
					currentLaneGroup = nodeData.HCM7th_localRightLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_6];
				}
			}

			if (currentPhaseIndex == 18)
			{
				if (nodeData.HCM7th_localRightLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_8] != null)
				{
					currentLaneGroup = nodeData.HCM7th_localRightLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_8];
				}
			}

			return currentLaneGroup;
		}

		/// <summary>
		/// Returns the first related movement on the same approach that has at least one lane,
		/// looked up through HCM7th_SignalSupportParseData.GetCurrentLaneGroup. It returns null
		/// when none qualifies or the index matches no branch.
		/// </summary>
		public static TCLaneGroup GetNeighbourLaneGroup(HCM7th_SignalNodeData nodeData, int currentIndex,
			TSSignal currentNode)
		{
			TCLaneGroup neighbourLaneGroup = null;
			TCLaneGroup currentLaneGroup = null;
			int laneGroupNeigbourIndex = 0;

			if ((currentIndex <= 8) && (currentIndex % 2 == 0))
			{
				//thru
				//left turn of the current approach
				laneGroupNeigbourIndex = (currentIndex + 3) % 8;
				// A through maps to the left on its own approach: 2 → 5, 4 → 7, 6 → 1, 8 → 3,
				// matching the lefts that _GetCurrentLaneGroup places there.
				if (laneGroupNeigbourIndex == 0)
				{
					laneGroupNeigbourIndex = 8;
				}

				currentLaneGroup =
					HCM7th_SignalSupportParseData.GetCurrentLaneGroup(nodeData, laneGroupNeigbourIndex, false);

				if ((currentLaneGroup != null) && (currentLaneGroup.mLaneGroupLanesNumber > 0))
				{
					neighbourLaneGroup = currentLaneGroup;
					return neighbourLaneGroup;
				}

				//right turn of the current approach
				laneGroupNeigbourIndex = currentIndex + 10;

				// The right of the same approach is the through number plus 10, tried only when
				// the left has no lanes.
				currentLaneGroup =
					HCM7th_SignalSupportParseData.GetCurrentLaneGroup(nodeData, laneGroupNeigbourIndex, false);

				if ((currentLaneGroup != null) && (currentLaneGroup.mLaneGroupLanesNumber > 0))
				{
					neighbourLaneGroup = currentLaneGroup;
					return neighbourLaneGroup;
				}
			}
			else if ((currentIndex == 1) || (currentIndex == 3) || (currentIndex == 5) || (currentIndex == 7))
			{
				//left
				//thru of the current approach
				laneGroupNeigbourIndex = (currentIndex + 5) % 8;
				// (i + 5) mod 8 maps a left back to its approach's through: 1 → 6, 3 → 8, 5 → 2, 7
				// → 4.
				if (laneGroupNeigbourIndex == 0)
				{
					laneGroupNeigbourIndex = 8;
				}

				currentLaneGroup =
					HCM7th_SignalSupportParseData.GetCurrentLaneGroup(nodeData, laneGroupNeigbourIndex, false);

				if ((currentLaneGroup != null) && (currentLaneGroup.mLaneGroupLanesNumber > 0))
				{
					neighbourLaneGroup = currentLaneGroup;
					return neighbourLaneGroup;
				}

				//right turn of the current approach
				laneGroupNeigbourIndex += 10;

				// Adding 10 to that through gives the right on the same approach, e.g. left 1 →
				// through 6 → right 16.
				currentLaneGroup =
					HCM7th_SignalSupportParseData.GetCurrentLaneGroup(nodeData, laneGroupNeigbourIndex, false);

				if ((currentLaneGroup != null) && (currentLaneGroup.mLaneGroupLanesNumber > 0))
				{
					neighbourLaneGroup = currentLaneGroup;
					return neighbourLaneGroup;
				}
			}
			else if ((currentIndex == 12) || (currentIndex == 14) || (currentIndex == 16) || (currentIndex == 18))
			{
				//right
				//thru of the current approach
				laneGroupNeigbourIndex = currentIndex - 10;

				// A right falls back only to its own through (12 → 2, 14 → 4 and so on); no left
				// is tried.
				currentLaneGroup =
					HCM7th_SignalSupportParseData.GetCurrentLaneGroup(nodeData, laneGroupNeigbourIndex, false);
				if ((currentLaneGroup != null) && (currentLaneGroup.mLaneGroupLanesNumber > 0))
				{
					neighbourLaneGroup = currentLaneGroup;
					return neighbourLaneGroup;
				}
			}

			return neighbourLaneGroup;
		}

		/// <summary>
		/// Returns the movement number of the given lane group, or NOT_DEFINED when no left,
		/// through or right entry matches. If several entries match, the last one in loop order
		/// wins, so a right beats a through, a through beats a left, and a higher approach beats a
		/// lower one.
		/// </summary>
		public static int GetMovementIndex(HCM7th_SignalNodeData nodeData, TCLaneGroup aLaneGroup)
		{
			// A node counts as three-legged when exactly three of local approaches 1 to 4 are
			// filled.
			bool IsCurrentNodeThreeLegged()
			{
				//check number il filled approaches
				bool currentNodeIsThreeLegged = false;
				int fillApproachNumber = 0;
				int i = 0;
				currentNodeIsThreeLegged = false;
				fillApproachNumber = 0;
				for (i = 1; i <= 4; i++)
				{
					if (nodeData.HCM7th_localApproaches[i] != null)
					{
						fillApproachNumber++;
					}
				}

				if (fillApproachNumber == 3)
				{
					currentNodeIsThreeLegged = true;
				}

				return currentNodeIsThreeLegged;
			}

			// The opposite approach is two positions round: 1 ↔ 3 and 2 ↔ 4.
			int GetCorrespondingOppositeLocalApproachIndex(int localApproachIndex)
			{
				int opositeLocalApproachIndex = 0;

				opositeLocalApproachIndex = (localApproachIndex + 2) % 4;

				if (opositeLocalApproachIndex == 0)
				{
					opositeLocalApproachIndex = 4;
				}

				return opositeLocalApproachIndex;
			}

			int GetCorrespondingLeft(int thruPhaseIndex)
			{
				int correspondingLeftPhaseIndex = 0;
				correspondingLeftPhaseIndex = (thruPhaseIndex + 3) % 8;

				if (correspondingLeftPhaseIndex == 0)
				{
					correspondingLeftPhaseIndex = 8;
				}

				return correspondingLeftPhaseIndex;
			}


			int currentIndex = 0;
			int i = 0;

			currentIndex = CommonConstants.NOT_DEFINED;
			for (i = 1; i <= 4; i++)
			{
				//left
				if (AreLaneGroupsEqual(nodeData.HCM7th_localLeftLaneGroup[i], aLaneGroup))
				{
					// Either branch yields (2i + 3) mod 8 with 0 read as 8: approach 1 → 5, 2 → 7,
					// 3 → 1, 4 → 3.
					if (IsCurrentNodeThreeLegged() &&
					    (nodeData.HCM7th_localApproaches[GetCorrespondingOppositeLocalApproachIndex(i)] == null))
					{
						currentIndex = (i * 2 + 3) % 8;
						if (currentIndex == 0)
						{
							currentIndex = 8;
						}
					}
					else
					{
						currentIndex = GetCorrespondingLeft(i * 2);
					}
				}

				//thru
				if (AreLaneGroupsEqual(nodeData.HCM7th_localThruLaneGroup[i], aLaneGroup))
				{
					// The through of local approach i is 2i and its right is 2i + 10, so approach
					// 3 gives 6 and 16.
					currentIndex = i * 2;
				}

				//right
				if (AreLaneGroupsEqual(nodeData.HCM7th_localRightLaneGroup[i], aLaneGroup))
				{
					currentIndex = i * 2 + 10;
				}
			}

			return currentIndex;
		}

		/// <summary>
		/// Compares field values, not references: node, approach, direction, destination node,
		/// destination approach, volume and lane count must all match. A null on either side gives
		/// false, and two distinct groups with equal fields count as the same.
		/// </summary>
		public static bool AreLaneGroupsEqual(TCLaneGroup firstLaneGroup, TCLaneGroup secondLaneGroup)
		{
			if ((firstLaneGroup == null) || (secondLaneGroup == null))
			{
				return false;
			}

			if (firstLaneGroup.mLaneGroupNodeId != secondLaneGroup.mLaneGroupNodeId)
			{
				return false;
			}

			if (firstLaneGroup.mLaneGroupApproachId != secondLaneGroup.mLaneGroupApproachId)
			{
				return false;
			}

			if (firstLaneGroup.mLaneGroupDirection != secondLaneGroup.mLaneGroupDirection)
			{
				return false;
			}

			if (firstLaneGroup.mDestinationNodeId != secondLaneGroup.mDestinationNodeId)
			{
				return false;
			}

			if (firstLaneGroup.mDestinationApproachId != secondLaneGroup.mDestinationApproachId)
			{
				return false;
			}

			if (firstLaneGroup.laneGroupScenario.mLaneGroupVolume != secondLaneGroup.laneGroupScenario.mLaneGroupVolume)
			{
				return false;
			}

			if (firstLaneGroup.mLaneGroupLanesNumber != secondLaneGroup.mLaneGroupLanesNumber)
			{
				return false;
			}

			return true;
		}
	}
}
