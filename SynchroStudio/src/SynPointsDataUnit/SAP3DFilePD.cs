/*
 * Exports the 3D signal-box geometry of signalized nodes as a points-data text section headed
 * "[Signals - Arms Boxes Poles 3D]". SetRecordNames installs a filter of 96 record names in three
 * bands of 32: one band for line info, one for top points and one for bottom points. VAddFields
 * marks the ID fields required for each selected node. VAddRecord is then called per node and
 * record index: it maps the index to a band and a lane slot, walks approaches 1 to 9, fills the
 * fields for each lane that has a box, and writes one line per such approach. Record IDs come from
 * the shared counter SynPointsDataUnitUnit.RecCount.
 */
using System;

namespace SynPointsDataUnit
{
	public class TSAP3DFilePD : TextDataUnit.TSmartTextFilePD, IDisposable
	{
		public TSAP3DFilePD() { }
		/// <summary>
		/// Builds a filter for the given interval and zone and passes it to SetFilter. The record
		/// index r later given to VAddRecord picks the band: r = 1..32 is line info, 33..64 is top
		/// and 65..96 is bottom.
		/// </summary>
		public void SetRecordNames(int curI, string curZone)
		{
			TextDataUnit.TTextFilter lFilter = default(TextDataUnit.TTextFilter);
			TextDataUnit.TextDataUnitUnit.clearFilter(ref lFilter);
			lFilter.curI = curI;
			lFilter.curZone = curZone;
			lFilter.numRecNames = 96;
			// Slot i of each band stands for the same lane index i - 1. For example, slots 5, 37
			// and 69 all give (r - 1) % 32 = 4.
			for (int i = 1; i <= 32; i++)
			{
				lFilter.recNames[i] = "Signal Box Line Info3D";
				lFilter.recNames[32 + i] = "Signal Box Top3D";
				lFilter.recNames[64 + i] = "Signal Box Bottom3D";
			}
			SetFilter(lFilter);
		}

		/// <summary>
		/// Sets tableType to ttSAP3D after the base constructor has taken the network.
		/// </summary>
		public TSAP3DFilePD(SynchroStudio.Models.V12.Core.TCNetwork a_net) : base(a_net) 
		{
			tableType = TextDataUnit.TTableType.ttSAP3D;
		}
		public override string sectionName()
		{
			string lName = string.Empty;
			return "[Signals - Arms Boxes Poles 3D]";
		}

		/// <summary>
		/// With i = 0 it recurses once for every selected node ID from 1 to MAX_NODE_ID. With a
		/// node ID it marks the intersection and record ID fields required, unless the output is
		/// already grouped by them.
		/// </summary>
		public override void VAddFields(int i)
		{
			if (i == 0)
			{
				i = 1;
				while (i <= GrapHelpUnit.GrapHelpUnitUnit.MAX_NODE_ID)
				{
					if (mNodeIsSelected[i])
					{
						VAddFields(i);
					}
					i += 1;
				}
			}
			else
			{
				if (!(groupBy.Contains(TextDataUnit.eGroupBy.grpByInt)))
				{
					mFieldUseLevel[(int)TextDataUnit.SIM_FieldEnumPD.faIntID_PD] = TextDataUnit.TRecordUseEnum.ruRequired;
				}
				if (!(groupBy.Contains(TextDataUnit.eGroupBy.grpByRec)))
				{
					mFieldUseLevel[(int)TextDataUnit.SIM_FieldEnumPD.faRecID_PD] = TextDataUnit.TRecordUseEnum.ruRequired;
				}
			}
		}

		public override void VAddRecord(int i, int r)
		{
			SynchroStudio.Models.V12.Core.TCNode lNode = null;
			LinkUnit.TLink lLink = null;
			LinkLaneUnit.TLane lLane = null;
			SignalUnit.TSignalized lSignalized = null;
			int lApproach = 0;
			int lLane_i = 0;
			int lNy = 0;
			int lCur = 0;
			int lPDInt = 0;
			TextDataUnit.SIM_FieldEnumPD lF1 = TextDataUnit.SIM_FieldEnumPD.faRecID_PD;
			TextDataUnit.SIM_FieldEnumPD lF2 = TextDataUnit.SIM_FieldEnumPD.faRecID_PD;
			TextDataUnit.SIM_FieldEnumPD lF3 = TextDataUnit.SIM_FieldEnumPD.faRecID_PD;
			TextDataUnit.SIM_FieldEnumPD lF4 = TextDataUnit.SIM_FieldEnumPD.faRecID_PD;
			bool lIsGood = false;
			
			// A missing node returns at once, before recsDone is counted.
			lNode = net.nodes[i];
			if (lNode == null)
			{
				return;
			}

			// With an empty record name, neither the node ID nor the name is written, and the
			// approach field below is skipped as well.
			if (!(Convert.ToString(recNames[r]) == string.Empty))
			{
				SetFieldIntFA(TextDataUnit.SIM_FieldEnumPD.faIntID_PD, (int)i);
				SetFieldFA(TextDataUnit.SIM_FieldEnumPD.faRecordName_PD, recNames[r]);
			}

			
			// 1. Read the object.
			// 2. Write the right stuff into the file (if we're asked to do).
			for (lApproach = 1; lApproach <= 9; lApproach++)
			{
				lIsGood = false;
				// The net manager's node is cast to TSignalized. Each of its nine approach slots
				// may hold a link, and an empty slot is skipped.
				if (!((NetManagerUnit.NetManagerUnitUnit.gNetManager.mNodes[i] == null)))
				{
					lSignalized = (SignalUnit.TSignalized)(object)NetManagerUnit.NetManagerUnitUnit.gNetManager.mNodes[i];
					lLink = lSignalized.mNodeLinks[lApproach];
					if (!((lLink == null)))
					{
						lLane_i = lLink.mLinkApproachId;
						if (!(Convert.ToString(recNames[r]) == string.Empty))
						{
							SetFieldIntFA(TextDataUnit.SIM_FieldEnumPD.faApproach_PD, (int)lLane_i);
						}

						lPDInt = SynPointsDataUnitUnit.GetNodeType(lNode);

						// Field positions are fixed: the lane ID goes to FAID(7), and the x, y, z
						// triple starts at FAID(20), FAID(21) and FAID(22).
						lCur = 7;

						lF1 = TextDataUnit.TextDataUnitUnit.FAID(lCur);
						lF2 = TextDataUnit.TextDataUnitUnit.FAID(lCur + 13);
						lF3 = TextDataUnit.TextDataUnitUnit.FAID(lCur + 14);
						lF4 = TextDataUnit.TextDataUnitUnit.FAID(lCur + 15);

						// Only node type 0 with record indexes 1..96 produces data. In any other
						// case lIsGood stays false, so no line is written for that approach.
						if (lPDInt == 0 && r >= 1 && r <= 96)
						{
							// Example: r = 40 gives lane index 39 % 32 = 7, which is used both for
							// mLanes and for the signal box slot.
							lLane_i = (r - 1) % 32;
							lLane = lLink.mLanes[lLane_i];
							// continue moves to the next approach without writing a line or
							// bumping RecCount.
							if (lLane == null || lSignalized.mSignalsBoxesArms[lApproach].mSignalsBoxes[lLane_i] == null)
							{
								continue;
							}
							// RecCount is shared across calls, so record IDs keep rising over
							// every node, band and approach that passes the check above.
							SynPointsDataUnitUnit.RecCount += 1;
							// Line info writes four triples: p1, p2, the del values and the delb
							// values. Each of lF2..lF4 is moved forward with PD_Pos between
							// triples.
							if (r <= 32)
							{
								SetFieldIntFA(TextDataUnit.SIM_FieldEnumPD.faRecID_PD, SynPointsDataUnitUnit.RecCount);
								SetFieldIntFA(lF1, lLane.mLaneId);
								SetFieldIntFA(lF2, lSignalized.mSignalsBoxesArms[lApproach].mSignalsBoxes[lLane_i].SignalBoxLineInfo3D.p1.x);
								SetFieldIntFA(lF3, lSignalized.mSignalsBoxesArms[lApproach].mSignalsBoxes[lLane_i].SignalBoxLineInfo3D.p1.y);
								SetFieldIntFA(lF4, lSignalized.mSignalsBoxesArms[lApproach].mSignalsBoxes[lLane_i].SignalBoxLineInfo3D.p1.z);
								lF2 = SynPointsDataUnitUnit.PD_Pos(lF2);
								lF3 = SynPointsDataUnitUnit.PD_Pos(lF3);
								lF4 = SynPointsDataUnitUnit.PD_Pos(lF4);
								SetFieldIntFA(lF2, lSignalized.mSignalsBoxesArms[lApproach].mSignalsBoxes[lLane_i].SignalBoxLineInfo3D.p2.x);
								SetFieldIntFA(lF3, lSignalized.mSignalsBoxesArms[lApproach].mSignalsBoxes[lLane_i].SignalBoxLineInfo3D.p2.y);
								SetFieldIntFA(lF4, lSignalized.mSignalsBoxesArms[lApproach].mSignalsBoxes[lLane_i].SignalBoxLineInfo3D.p2.z);
								lF2 = SynPointsDataUnitUnit.PD_Pos(lF2);
								lF3 = SynPointsDataUnitUnit.PD_Pos(lF3);
								lF4 = SynPointsDataUnitUnit.PD_Pos(lF4);
								SetFieldIntFA(lF2, lSignalized.mSignalsBoxesArms[lApproach].mSignalsBoxes[lLane_i].SignalBoxLineInfo3D.delX);
								SetFieldIntFA(lF3, lSignalized.mSignalsBoxesArms[lApproach].mSignalsBoxes[lLane_i].SignalBoxLineInfo3D.delY);
								SetFieldIntFA(lF4, lSignalized.mSignalsBoxesArms[lApproach].mSignalsBoxes[lLane_i].SignalBoxLineInfo3D.delZ);
								lF2 = SynPointsDataUnitUnit.PD_Pos(lF2);
								lF3 = SynPointsDataUnitUnit.PD_Pos(lF3);
								lF4 = SynPointsDataUnitUnit.PD_Pos(lF4);
								SetFieldIntFA(lF2, lSignalized.mSignalsBoxesArms[lApproach].mSignalsBoxes[lLane_i].SignalBoxLineInfo3D.delXb);
								SetFieldIntFA(lF3, lSignalized.mSignalsBoxesArms[lApproach].mSignalsBoxes[lLane_i].SignalBoxLineInfo3D.delYb);
								SetFieldIntFA(lF4, lSignalized.mSignalsBoxesArms[lApproach].mSignalsBoxes[lLane_i].SignalBoxLineInfo3D.delZb);
								lIsGood = true;
							}
							else if (r <= 64)
							{
								lNy = 0;
								// Corners 0 through 3 of SignalBoxTop3D are read into lF2..lF4,
								// with the same record ID and lane ID set on each pass.
								while (lNy <= 3)
								{
									SetFieldIntFA(TextDataUnit.SIM_FieldEnumPD.faRecID_PD, SynPointsDataUnitUnit.RecCount);
									SetFieldIntFA(lF1, lLane.mLaneId);
									SetFieldIntFA(lF2, lSignalized.mSignalsBoxesArms[lApproach].mSignalsBoxes[lLane_i].SignalBoxTop3D[lNy].x);
									SetFieldIntFA(lF3, lSignalized.mSignalsBoxesArms[lApproach].mSignalsBoxes[lLane_i].SignalBoxTop3D[lNy].y);
									SetFieldIntFA(lF4, lSignalized.mSignalsBoxesArms[lApproach].mSignalsBoxes[lLane_i].SignalBoxTop3D[lNy].z);
									lIsGood = true;
									lNy += 1;
								}
							}
							else
							{
								lNy = 0;
								while (lNy <= 3)
								{
									SetFieldIntFA(TextDataUnit.SIM_FieldEnumPD.faRecID_PD, SynPointsDataUnitUnit.RecCount);
									SetFieldIntFA(lF1, lLane.mLaneId);
									SetFieldIntFA(lF2, lSignalized.mSignalsBoxesArms[lApproach].mSignalsBoxes[lLane_i].SignalBoxBottom3D[lNy].x);
									SetFieldIntFA(lF3, lSignalized.mSignalsBoxesArms[lApproach].mSignalsBoxes[lLane_i].SignalBoxBottom3D[lNy].y);
									SetFieldIntFA(lF4, lSignalized.mSignalsBoxesArms[lApproach].mSignalsBoxes[lLane_i].SignalBoxBottom3D[lNy].z);
									// Field positions move forward between bottom corners only
									// when r is 69 or more.
									if (r >= 69)
									{
										lF2 = SynPointsDataUnitUnit.PD_Pos(lF2);
										lF3 = SynPointsDataUnitUnit.PD_Pos(lF3);
										lF4 = SynPointsDataUnitUnit.PD_Pos(lF4);
									}
									lIsGood = true;
									lNy += 1;
								}
							}
						}

						// At most one line is written per approach, after all fields for that
						// approach have been set.
						if (lIsGood)
						{
							WriteLine();
						}
					}
				}
			}

			// Counts one processed record per call that found its node, however many lines were
			// written.
			recsDone += 1;
		}

		public override string vGetDescription()
		{
			string lStr = string.Empty;
			return "Signal Arms Boxes Poles 3D Points Data";
		}

		/// <summary>
		/// Every node index is in scope; node selection is handled by mNodeIsSelected in
		/// VAddFields.
		/// </summary>
		public override bool VInScope(int i)
		{
			return true;
		}
	}
}
