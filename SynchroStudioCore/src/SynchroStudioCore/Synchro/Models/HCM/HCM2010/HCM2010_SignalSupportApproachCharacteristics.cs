/*
 * Fills the approach-characteristics arrays of the HCM 2010 signal input for lane-group indices 1
 * to 18. Odd indices 1–7 resolve to left lane groups, even indices 2–8 to through groups, and 12,
 * 14, 16 and 18 to right-turn groups of the four approaches keyed by phases 2, 4, 6 and 8.
 * GetApproachCharacteristics walks every index, resolves its lane group through
 * GetApproachCharacteristicsCurrentLaneGroup and passes it to the private getters, whose results
 * go into slots offset by 19. Bay length first refreshes the local approach's storage before
 * reading it. Detector length borrows a neighbouring group on the same approach when the group has
 * no lanes of its own.
 */
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using System;
using System.Linq;
using HCM2010ParseData = SynchroStudioCore.Synchro.Models.HCM.HCM2010.HCM2010_SignalSupportParseData;

namespace SynchroStudioCore.Synchro.Models.HCM.HCM2010
{
	public class HCM2010_SIgnalSupportApproachCharacteristics
	{
		/// <summary>
		/// Writes results straight into the caller's parameters through ref, and indices whose lane
		/// group resolves to null keep whatever their slots already hold. The local result only
		/// carries the parking text; the method itself always returns an empty string.
		/// </summary>
		public static string GetApproachCharacteristics(HCM2010_SignalNodeData nodeData, TSSignal currentNode, ref Synchro.Models.HCM.HCM2010.Structs.HCM2010_SIGNAL_IN parameters)
		{
			string result = string.Empty;

			// Indices 9, 10, 11, 13, 15 and 17 never resolve to a lane group, so only twelve of
			// the eighteen iterations write anything.
			for (int currentIndex = 1; currentIndex <= 18; currentIndex++)
			{
				var currentLaneGroup = GetApproachCharacteristicsCurrentLaneGroup(nodeData, currentIndex, false);

				if (currentLaneGroup != null)
				{
					// Every scalar array uses slot 19 + index, so index 1 lands in slot 20 and
					// index 18 in slot 37.
					parameters.IntReceivedLanesN[19 + currentIndex] = GetReceivedLanes(currentLaneGroup, currentIndex);

					parameters.IntBayLengthN[19 + currentIndex] =
						GetBayLength(nodeData, currentLaneGroup, currentIndex, HCM2010ParseData.IsMetric(currentNode));

					// Through groups return an empty string and skip the copy below, while left
					// and right groups produce "Yes" or "No".
					result = GetCurrentLaneGroupParkingPresence(currentLaneGroup);

					// The text is stored one character per sbyte, in blocks that start 100 apart
					// at 1900 + index × 100, so index 3 writes "Yes" into elements 2200 to 2202.
					if (result.Length > 0)
						Array.Copy(result.ToCharArray().Select(x => (sbyte)x).ToArray(), 0,
							parameters.IntParkingPresenceN, 1900 + (currentIndex * 100), result.Length);
					parameters.IntParkingManeuversN[19 + currentIndex] =
						currentLaneGroup.laneGroupScenario.mParkingNumber;

					parameters.IntBusStopRateN[19 + currentIndex] = currentLaneGroup.laneGroupScenario.mBusStops;

					parameters.IntDetectorLengthN[19 + currentIndex] =
						GetDetectorLength(nodeData, currentLaneGroup, currentIndex);
				}

			}

			return string.Empty;
		}

		/// <summary>
		/// Returns empty for a null group or one whose direction is LN_THRU, and otherwise "Yes" or
		/// "No" from the scenario's parking flag. The caller treats the empty result as nothing to
		/// write.
		/// </summary>
		private static string GetCurrentLaneGroupParkingPresence(TCLaneGroup currentLaneGroup)
		{
			var parkingParking = string.Empty;

			if (currentLaneGroup == null)
				return parkingParking;

			if (currentLaneGroup.mLaneGroupDirection == DirectionEnum.LN_THRU)
				return parkingParking;

			if (currentLaneGroup.laneGroupScenario.mIsParking)
				parkingParking = "Yes";
			else
				parkingParking = "No";

			return parkingParking;
		}

		/// <summary>
		/// Only even indices 2, 4, 6 and 8, the through groups, report the group's receiving lanes.
		/// Left groups, right groups at 12–18 and null groups all give 0.
		/// </summary>
		private static int GetReceivedLanes(TCLaneGroup currentLaneGroup, int currentIndex)
		{
			if (currentLaneGroup == null)
				return 0;

			if (currentIndex % 2 != 0)
				return 0;

			if (currentIndex <= 8 && currentIndex >= 1)
			{
				return currentLaneGroup.mReceivingLanes;
			}

			return 0;
		}

		/// <summary>
		/// Returns 0 for a null group, a group with fewer than one lane, or an index whose local
		/// approach lookup comes back HCM_NOT_DEFINED. Otherwise it reads the bay segment length
		/// for the storage type that matches the index.
		/// </summary>
		private static float GetBayLength(HCM2010_SignalNodeData nodeData, TCLaneGroup currentLaneGroup, int currentIndex, bool isMetric)
		{
			float result = 0.0f;

			if (currentLaneGroup == null)
				return 0.0f;

			if (currentLaneGroup.mLaneGroupLanesNumber < 1)
				return 0.0f;

			var localApproachArrayIndex = HCM2010ParseData.LookupLocalApproachIndex(currentIndex);

			if (localApproachArrayIndex == HCM_CommonConstantsBase.HCM_NOT_DEFINED)
				return 0.0f;

			// Odd indices 1–7 read left storage from element 1, and even indices 2–8 read through
			// storage from element 2. Anything above 8 reads right storage from element 3, so
			// index 14 refreshes STORAGE_RIGHT and reads element 3.
			if (currentIndex <= 8 && currentIndex > 0)
			{
				if (currentIndex % 2 != 0)
				{
					// Each branch calls DoHCM2010UpdateBayLength with its storage type before
					// reading mHCM2010BaySegmentLength, so the refresh and the read must stay
					// paired in this order.
					nodeData.HCM2010_localApproaches[localApproachArrayIndex].DoHCM2010UpdateBayLength(SIM_StorageType.STORAGE_LEFT);

					result = GrapHelpUnitUnit.OverridableToInt(nodeData.HCM2010_localApproaches[localApproachArrayIndex].mHCM2010BaySegmentLength[1]);
				}
				else
				{
					nodeData.HCM2010_localApproaches[localApproachArrayIndex].DoHCM2010UpdateBayLength(SIM_StorageType.STORAGE_THRU);
					result = GrapHelpUnitUnit.OverridableToInt(nodeData.HCM2010_localApproaches[localApproachArrayIndex].mHCM2010BaySegmentLength[2]);
				}
			}
			else //Right
			{
				nodeData.HCM2010_localApproaches[localApproachArrayIndex].DoHCM2010UpdateBayLength(SIM_StorageType.STORAGE_RIGHT);
				result = GrapHelpUnitUnit.OverridableToInt(nodeData.HCM2010_localApproaches[localApproachArrayIndex].mHCM2010BaySegmentLength[3]);
			}

			return result;
		}

		/// <summary>
		/// Returns the group's mLeadingDetectorPositionPlusSize. It returns 0 when no group can be
		/// found or the group it ends up with has no detectors.
		/// </summary>
		private static float GetDetectorLength(HCM2010_SignalNodeData nodeData, TCLaneGroup currentLaneGroup, int currentIndex)
		{
			if (currentLaneGroup == null)
				return 0.0f;

			if (currentLaneGroup.mLaneGroupLanesNumber < 1)
			{
				// A group with fewer than one lane takes its detector data from the other group
				// chosen by GetNeightborCurrentLaneGroupIsSharedWith on the same approach.
				currentLaneGroup = GetNeightborCurrentLaneGroupIsSharedWith(nodeData, currentIndex);
			}

			if (currentLaneGroup == null)
				return 0.0f;

			// A null neighbour or a neighbour with zero detectors also yields 0.
			if (currentLaneGroup.mDetectsNumber <= 0)
				return 0.0f;

			return currentLaneGroup.mLeadingDetectorPositionPlusSize;
		}

		/// <summary>
		/// Maps a left or right index to another lane-group index on the same approach. It uses the
		/// same pairing as GetApproachCharacteristicsCurrentLaneGroup: 5, 2 and 12 share an
		/// approach, as do 7, 4 and 14; 1, 6 and 16; and 3, 8 and 18. Lookups go through
		/// HCM2010ParseData.GetCurrentLaneGroup, and through indices or any unlisted index give
		/// null.
		/// </summary>
		private static TCLaneGroup GetNeightborCurrentLaneGroupIsSharedWith(HCM2010_SignalNodeData nodeData, int currentIndex)
		{
			TCLaneGroup result = null;

			int neighborIndex = 0;

			if (currentIndex <= 8 && currentIndex % 2 == 0) //Thru
				return result;

			switch (currentIndex)
			{
				case 1:
				case 3:
				case 5:
				case 7:
					// A left index moves to the through index of its approach: 1 → 6, 3 → 8 % 8 =
					// 0 → 8, 5 → 2, and 7 → 12 % 8 = 4.
					neighborIndex = (currentIndex + 5) % (8);

					if (neighborIndex == 0)
						neighborIndex = 8;

					result = HCM2010ParseData.GetCurrentLaneGroup(nodeData, neighborIndex, false);

					if (result == null)
					{
						// With no through group, adding 10 tries the right group of the same
						// approach, for example 3 → 8 → 18.
						neighborIndex += 10;
						result = HCM2010ParseData.GetCurrentLaneGroup(nodeData, neighborIndex, false);
					}

					break;

				case 12:
				case 14:
				case 16:
				case 18:
					// A right index first tries the through group ten below, such as 16 → 6, and
					// keeps it only if that group has at least one lane.
					neighborIndex = currentIndex - 10;

					result = HCM2010ParseData.GetCurrentLaneGroup(nodeData, neighborIndex, false);

					if (result != null && result.mLaneGroupLanesNumber > 0)
						return result;

					// Otherwise it falls back to the left group: 2 → 5, 4 → 7, 6 → 9 % 8 = 1, and
					// 8 → 11 % 8 = 3. That lookup is returned even when it is null or laneless.
					neighborIndex = (neighborIndex + 3) % 8;

					if (neighborIndex == 0)
						neighborIndex = 8;

					result = HCM2010ParseData.GetCurrentLaneGroup(nodeData, neighborIndex, false);

					break;
			}

			return result;
		}

		

		/// <summary>
		/// Resolves a lane-group index to an entry in nodeData's left, through or right lane-group
		/// arrays, indexed by the approach carrying phase 2, 4, 6 or 8. It returns null unless
		/// DoesCurrentLaneGroupExist accepts the index. Indices other than 1–8 and 12, 14, 16 and
		/// 18 always give null.
		/// </summary>
		public static TCLaneGroup GetApproachCharacteristicsCurrentLaneGroup(HCM2010_SignalNodeData nodeData, int currentPhaseIndex, bool flagPhaseSettings)
		{
			TCLaneGroup result = null;

			if (HCM2010ParseData.DoesCurrentLaneGroupExist(nodeData, currentPhaseIndex, flagPhaseSettings))
			{
				// On a three-legged node whose approach for this index is terminating, a through
				// index falls back to the approach's left group when the through slot is null.
				// Left and right indices read their own slots as usual.
				if (HCM2010_SignalSupportGeneralInputs.IsCurrentNodeThreeLegged(nodeData) && HCM2010_SignalSupportGeneralInputs.IsCurrentApproachTerminating(nodeData, HCM2010ParseData.LookupLocalApproachIndex(currentPhaseIndex)))
				{
					switch (currentPhaseIndex)
					{
						case 1:
						case 6:
						case 16:
							if (currentPhaseIndex == 1)
							{
								result = nodeData.HCM2010_localLeftLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_6];
							}
							else if (currentPhaseIndex == 6)
							{
								if (nodeData.HCM2010_localThruLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_6] != null)
									result = nodeData.HCM2010_localThruLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_6];
								else
									result = nodeData.HCM2010_localLeftLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_6];
							}
							else if (currentPhaseIndex == 16)
							{
								result = nodeData.HCM2010_localRightLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_6];
							}

							return result;
						case 3:
						case 8:
						case 18:
							if (currentPhaseIndex == 3)
							{
								result = nodeData.HCM2010_localLeftLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_8];
							}
							else if (currentPhaseIndex == 8)
							{
								if (nodeData.HCM2010_localThruLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_8] != null)
									result = nodeData.HCM2010_localThruLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_8];
								else
									result = nodeData.HCM2010_localLeftLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_8];
							}
							else if (currentPhaseIndex == 18)
							{
								result = nodeData.HCM2010_localRightLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_8];
							}

							return result;
						case 5:
						case 2:
						case 12:
							if (currentPhaseIndex == 5)
							{
								result = nodeData.HCM2010_localLeftLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_2];
							}
							else if (currentPhaseIndex == 2)
							{
								if (nodeData.HCM2010_localThruLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_2] != null)
									result = nodeData.HCM2010_localThruLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_2];
								else
									result = nodeData.HCM2010_localLeftLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_2];
							}
							else if (currentPhaseIndex == 12)
							{
								result = nodeData.HCM2010_localRightLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_2];
							}

							return result;
						case 7:
						case 4:
						case 14:
							if (currentPhaseIndex == 7)
							{
								result = nodeData.HCM2010_localLeftLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_4];
							}
							else if (currentPhaseIndex == 4)
							{
								if (nodeData.HCM2010_localThruLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_4] != null)
									result = nodeData.HCM2010_localThruLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_4];
								else
									result = nodeData.HCM2010_localLeftLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_4];
							}
							else if (currentPhaseIndex == 14)
							{
								result = nodeData.HCM2010_localRightLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_4];
							}

							return result;
						default:
							if (!flagPhaseSettings)
							{
								if (currentPhaseIndex == 5)
								{
									if (nodeData.HCM2010_localLeftLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_2] != null)
										result = nodeData.HCM2010_localLeftLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_2];
									else if (nodeData.HCM2010_localThruLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_2] != null)
										result = nodeData.HCM2010_localThruLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_2];
								}
								else if (currentPhaseIndex == 7)
								{
									if (nodeData.HCM2010_localLeftLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_4] != null)
										result = nodeData.HCM2010_localLeftLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_4];
									else if (nodeData.HCM2010_localThruLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_4] != null)
										result = nodeData.HCM2010_localThruLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_4];
								}
								else if (currentPhaseIndex == 1)
								{
									if (nodeData.HCM2010_localLeftLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_6] != null)
										result = nodeData.HCM2010_localLeftLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_6];
									else if (nodeData.HCM2010_localThruLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_6] != null)
										result = nodeData.HCM2010_localThruLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_6];
								}
								else if (currentPhaseIndex == 3)
								{
									if (nodeData.HCM2010_localLeftLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_8] != null)
										result = nodeData.HCM2010_localLeftLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_8];
									else if (nodeData.HCM2010_localThruLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_8] != null)
										result = nodeData.HCM2010_localThruLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_8];
								}
								else
								{
									switch (currentPhaseIndex)
									{
										case 2:
										case 4:
										case 6:
										case 8:
											result = null;
											break;
										default:
											if (currentPhaseIndex == 12)
												result = nodeData.HCM2010_localRightLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_2];
											else if (currentPhaseIndex == 14)
												result = nodeData.HCM2010_localRightLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_4];
											else if (currentPhaseIndex == 16)
												result = nodeData.HCM2010_localRightLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_6];
											else if (currentPhaseIndex == 18)
												result = nodeData.HCM2010_localRightLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_8];
											break;
									}
								}
							}
							else
							{
								if (currentPhaseIndex == 2)
								{
									if (nodeData.HCM2010_localLeftLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_2] != null)
										result = nodeData.HCM2010_localLeftLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_2];
									else if (nodeData.HCM2010_localThruLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_2] != null)
										result = nodeData.HCM2010_localThruLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_2];
								}
								else if (currentPhaseIndex == 4)
								{
									if (nodeData.HCM2010_localLeftLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_4] != null)
										result = nodeData.HCM2010_localLeftLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_4];
									else if (nodeData.HCM2010_localThruLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_4] != null)
										result = nodeData.HCM2010_localThruLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_4];
								}
								else if (currentPhaseIndex == 6)
								{
									if (nodeData.HCM2010_localLeftLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_6] != null)
										result = nodeData.HCM2010_localLeftLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_6];
									else if (nodeData.HCM2010_localThruLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_6] != null)
										result = nodeData.HCM2010_localThruLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_6];
								}
								else if (currentPhaseIndex == 8)
								{
									if (nodeData.HCM2010_localLeftLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_8] != null)
										result = nodeData.HCM2010_localLeftLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_8];
									else if (nodeData.HCM2010_localThruLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_8] != null)
										result = nodeData.HCM2010_localThruLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_8];
								}
								else
								{
									switch (currentPhaseIndex)
									{
										case 1:
										case 3:
										case 5:
										case 7:
											result = null;
											break;
										default:
											if (currentPhaseIndex == 12)
												result = nodeData.HCM2010_localRightLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_2];
											else if (currentPhaseIndex == 14)
												result = nodeData.HCM2010_localRightLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_4];
											else if (currentPhaseIndex == 16)
												result = nodeData.HCM2010_localRightLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_6];
											else if (currentPhaseIndex == 18)
												result = nodeData.HCM2010_localRightLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_8];
											break;
									}
								}
							}

							return result;
					}
				}
				else
				{
					// Outside the terminating-approach case each index maps to exactly one slot
					// with no fallback, so a null slot is returned as null.
					switch (currentPhaseIndex)
					{
						case 5:
							result = nodeData.HCM2010_localLeftLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_2];
							break;
						case 2:
							result = nodeData.HCM2010_localThruLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_2];
							break;
						case 12:
							result = nodeData.HCM2010_localRightLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_2];
							break;
						case 7:
							result = nodeData.HCM2010_localLeftLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_4];
							break;
						case 4:
							result = nodeData.HCM2010_localThruLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_4];
							break;
						case 14:
							result = nodeData.HCM2010_localRightLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_4];
							break;
						case 1:
							result = nodeData.HCM2010_localLeftLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_6];
							break;
						case 6:
							result = nodeData.HCM2010_localThruLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_6];
							break;
						case 16:
							result = nodeData.HCM2010_localRightLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_6];
							break;
						case 3:
							result = nodeData.HCM2010_localLeftLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_8];
							break;
						case 8:
							result = nodeData.HCM2010_localThruLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_8];
							break;
						case 18:
							result = nodeData.HCM2010_localRightLaneGroup[HCM_CommonConstantsBase.HCM_INDEX_OF_APPROACH_WITH_PHASE_8];
							break;
					}
				}
			}

			return result;
		}
	}
}
