/*
 * Writes the "[Paths]" text section, one line per lane entry path, each line holding the path's
 * four Bezier curve points along with node, approach, source node, destination node and lane ids.
 * SetRecordNames installs a filter whose 32 record names all read "Vehicle Paths". VAddRecord
 * walks approaches 1 to 9 of node i and picks the lane from record number r. The shared
 * SynPointsDataModel.RecCount gives each written line a running number.
 */
using System;
using SynchroStudio.Common.SupportClasses;
using SynchroStudio.Graphics;
using SynchroStudio.Synchro.Models;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;

namespace SynchroStudio.Synchro
{
	public class TPathsFilePD : TSmartTextFilePD, IDisposable
	{
		/// <summary>
		/// Slots 1 to 32 get the same name, so every record number that VAddRecord accepts is
		/// labelled "Vehicle Paths" through recNames[r].
		/// </summary>
		public void SetRecordNames(int curI, string curZone)
		{
			TTextFilter filter = new TTextFilter();
			TextDataUnitUnit.clearFilter(ref filter);
			filter.curI = curI;
			filter.curZone = curZone;
			filter.numRecNames = 32;
			filter.recNames[1] = "Vehicle Paths";
			filter.recNames[2] = "Vehicle Paths";
			filter.recNames[3] = "Vehicle Paths";
			filter.recNames[4] = "Vehicle Paths";
			filter.recNames[5] = "Vehicle Paths";
			filter.recNames[6] = "Vehicle Paths";
			filter.recNames[7] = "Vehicle Paths";
			filter.recNames[8] = "Vehicle Paths";
			filter.recNames[9] = "Vehicle Paths";
			filter.recNames[10] = "Vehicle Paths";
			filter.recNames[11] = "Vehicle Paths";
			filter.recNames[12] = "Vehicle Paths";
			filter.recNames[13] = "Vehicle Paths";
			filter.recNames[14] = "Vehicle Paths";
			filter.recNames[15] = "Vehicle Paths";
			filter.recNames[16] = "Vehicle Paths";
			filter.recNames[17] = "Vehicle Paths";
			filter.recNames[18] = "Vehicle Paths";
			filter.recNames[19] = "Vehicle Paths";
			filter.recNames[20] = "Vehicle Paths";
			filter.recNames[21] = "Vehicle Paths";
			filter.recNames[22] = "Vehicle Paths";
			filter.recNames[23] = "Vehicle Paths";
			filter.recNames[24] = "Vehicle Paths";
			filter.recNames[25] = "Vehicle Paths";
			filter.recNames[26] = "Vehicle Paths";
			filter.recNames[27] = "Vehicle Paths";
			filter.recNames[28] = "Vehicle Paths";
			filter.recNames[29] = "Vehicle Paths";
			filter.recNames[30] = "Vehicle Paths";
			filter.recNames[31] = "Vehicle Paths";
			filter.recNames[32] = "Vehicle Paths";
			SetFilter(filter);
		}

		public TPathsFilePD(CoreNetwork a_net)
			: base(a_net)
		{
			tableType = TTableType.TableMisc;
		}

		public override string sectionName()
		{
			return "[Paths]";
		}

		public override void VAddFields(int i)
		{
			// An id of zero means all nodes: the method recurses once for each node id up to
			// MAX_NODE_ID whose mNodeIsSelected flag is set.
			if (i == 0)
			{
				for (i = 1; i <= GrapHelpUnitUnit.MAX_NODE_ID; i++)
				{
					if (mNodeIsSelected[i])
					{
						VAddFields(i);
					}
				}
				return;
			}
			// Field use levels 3 and 2 are raised only when the matching grouping is absent.
			if (!groupBy.Contains(eGroupBy.ByDirectionGrp))
			{
				mFieldUseLevel[3] = 1;
			}
			if (!groupBy.Contains(eGroupBy.ByMovementGrp))
			{
				mFieldUseLevel[2] = 1;
			}
		}

		public override void VAddRecord(int i, int r)
		{
			int sourceNodeId = 0;
			int destNodeI = 0;
			int approachId = 0;
			bool written = false;
			PointInfo[] bezierPoints = new PointInfo[4];
			CoreNode coreNode = net.nodes[i];
			if (coreNode == null)
			{
				return;
			}
			// Approaches without a network-manager node, a core approach or a link add nothing,
			// and they leave written false.
			for (int j = 1; j <= 9; j++)
			{
				written = false;
				if (NetManagerHelper.gNetManager.mNodes[i] != null)
				{
					TSignalized node = (TSignalized)NetManagerHelper.gNetManager.mNodes[i];
					if (coreNode.mApproachs[j] != null)
					{
						sourceNodeId = coreNode.mApproachs[j].mAppSourceNodeId;
						SIM_FieldEnumPD laneIdField = TextDataUnitUnit.FAID(7);
						SIM_FieldEnumPD xField = TextDataUnitUnit.FAID(20);
						SIM_FieldEnumPD yField = TextDataUnitUnit.FAID(21);
						SIM_FieldEnumPD zField = TextDataUnitUnit.FAID(22);
						// Record number r selects lane r-1, so r from 1 to 32 covers lane indices
						// 0 to 31. Any other r writes nothing.
						if (r >= 1 && r <= 32)
						{
							int laneIndex = r - 1;
							TLink link = node.mNodeLinks[j];
							if (link != null)
							{
								approachId = link.mLinkApproachId;
								TLane lane = link.mLanes[laneIndex];
								if (lane != null)
								{
									SetOf<DirectionEnum> laneDirectionsSet = lane.Geometry.LaneDirectionsSet;
									destNodeI = -1;
									// Later directions overwrite earlier ones. For a set {2,5},
									// destNodeI becomes DestNodeId[5]. If none of directions 1 to
									// 6 is present, it stays -1.
									for (byte dir = 1; dir <= 6; dir++)
									{
										if (laneDirectionsSet.Contains((DirectionEnum)dir))
										{
											destNodeI = lane.Geometry.DestNodeId[dir];
										}
									}
									// Reads entry paths until the first null slot.
									for (int k = 0; lane.mLaneEntryNodePaths[k] != null; k++)
									{
										// Closes the previous path's line before starting the
										// next. With the WriteLine after the loop, three paths
										// produce exactly three lines.
										if (written)
										{
											WriteLine();
										}
										// The counter is shared across calls and nodes, so each
										// line's F_TIME_PL value is a running total rather than a
										// per-node index.
										SynPointsDataModel.RecCount++;
										// Resetting the coordinate fields makes each path's first
										// point start in the same columns.
										xField = TextDataUnitUnit.FAID(20);
										yField = TextDataUnitUnit.FAID(21);
										zField = TextDataUnitUnit.FAID(22);
										for (int l = 0; l <= 3; l++)
										{
											bezierPoints[l] = lane.mLaneEntryNodePaths[k].Geometry.LaneCurveBezPts[l];
											SetFieldIntFA(SIM_FieldEnumPD.F_TIME_PL, SynPointsDataModel.RecCount);
											SetFieldIntFA(SIM_FieldEnumPD.F_NODE_NUMBER, i);
											SetFieldFA(SIM_FieldEnumPD.F_OUTPUT_RECORD, recNames[r]);
											SetFieldIntFA(SIM_FieldEnumPD.F_TURN_TAG_CODE, approachId);
											SetFieldIntFA(SIM_FieldEnumPD.F_PHASE_A, sourceNodeId);
											SetFieldIntFA(SIM_FieldEnumPD.F_PHASE_B, destNodeI);
											SetFieldIntFA(laneIdField, lane.mLaneId);
											SetFieldIntFA(xField, bezierPoints[l].x);
											SetFieldIntFA(yField, bezierPoints[l].y);
											SetFieldIntFA(zField, bezierPoints[l].z);
											// PD_Pos moves the fields to the next position, so
											// points 0 to 3 fill successive x/y/z column groups on
											// one line.
											xField = SynPointsDataModel.PD_Pos(xField);
											yField = SynPointsDataModel.PD_Pos(yField);
											zField = SynPointsDataModel.PD_Pos(zField);
										}
										written = true;
									}
								}
							}
						}
						if (written)
						{
							WriteLine();
						}
					}
				}
			}
			// Counted once per call, even when nothing was written.
			recsDone++;
		}

		public override string vGetDescription()
		{
			return "Vehicle Path Points Data";
		}

		/// <summary>
		/// Every node id is treated as in scope.
		/// </summary>
		public override bool VInScope(int i)
		{
			return true;
		}
	}
}
