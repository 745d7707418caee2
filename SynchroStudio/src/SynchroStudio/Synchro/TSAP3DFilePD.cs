/*
 * Writes the 3D geometry of signal boxes for signalized nodes into a sectioned text table.
 * SetRecordNames fills a one-based filter with three blocks of 32 record names (line info, top,
 * bottom). The record number r passed to VAddRecord selects both the block and the lane index
 * within it. VAddFields sets field use levels for each selected node. VAddRecord walks links 1 to
 * 9 of a node and writes one line per link whose lane and signal box exist, numbering rows with a
 * counter kept on SynPointsDataModel.
 */
using SynchroStudio.Graphics;
using SynchroStudio.Synchro.Models;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;

namespace SynchroStudio.Synchro
{
    public class TSAP3DFilePD : SynchroStudio.Common.SupportClasses.TSmartTextFilePD, System.IDisposable
    {
        /// <summary>
        /// Size of each record-name block. The three blocks together span records 1 to 96, so
        /// changing this shifts every record number that VAddRecord decodes.
        /// </summary>
        private const int LanesPerGroup = 32;

        public void SetRecordNames(int curI, string curZone)
        {
            TTextFilter filter = default(TTextFilter);
            TextDataUnitUnit.clearFilter(ref filter);
            filter.curI = curI;
            filter.curZone = curZone;
            // Slots 1 to 96 are filled below, and slot 0 keeps whatever clearFilter left in it.
            filter.numRecNames = 3 * LanesPerGroup;
            for (int k = 1; k <= LanesPerGroup; k++)
            {
                filter.recNames[k] = "Signal Box Line Info3D";
            }
            for (int k = 1; k <= LanesPerGroup; k++)
            {
                filter.recNames[LanesPerGroup + k] = "Signal Box Top3D";
            }
            for (int k = 1; k <= LanesPerGroup; k++)
            {
                filter.recNames[2 * LanesPerGroup + k] = "Signal Box Bottom3D";
            }
            // VAddRecord decodes this same order: r 1-32 is line info, 33-64 is top, 65-96 is
            // bottom.
            SetFilter(filter);
        }

        public TSAP3DFilePD(CoreNetwork a_net) : base(a_net)
        {
            tableType = TTableType.ttSignalArmsBoxes3D;
        }

        public override string sectionName()
        {
            return "[Signals - Arms Boxes Poles 3D]";
        }

        public override void VAddFields(int i)
        {
            // Zero means every selected node. The method calls itself once for each selected id
            // from 1 to MAX_NODE_ID and then returns.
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
            // A use level is raised only for a grouping key that is not already grouping the
            // output.
            if (!groupBy.Contains(eGroupBy.gbIntersection))
            {
                mFieldUseLevel[3] = 1;
            }
            if (!groupBy.Contains(eGroupBy.gbRecordName))
            {
                mFieldUseLevel[2] = 1;
            }
        }

        public override void VAddRecord(int i, int r)
        {
            CoreNode node = net.nodes[i];
            // A missing node ends the call before recsDone is counted.
            if (node is null)
            {
                return;
            }
            // The id and record name are written once per call, ahead of the per-link values.
            if (recNames[r] != string.Empty)
            {
                SetFieldIntFA(SIM_FieldEnumPD.pdIntId, i);
                SetFieldFA(SIM_FieldEnumPD.pdRecordName, recNames[r]);
            }

            // Links 1 to 9 of the signalized node. Each link that passes every check below writes
            // its own line.
            for (int e = 1; e <= 9; e++)
            {
                if (NetManagerHelper.gNetManager.mNodes[i] == null)
                {
                    continue;
                }
                TSignalized signalized = (TSignalized)(object)NetManagerHelper.gNetManager.mNodes[i];
                TLink link = signalized.mNodeLinks[e];
                if (link == null)
                {
                    continue;
                }
                if (recNames[r] != string.Empty)
                {
                    SetFieldIntFA(SIM_FieldEnumPD.pdApproach, link.mLinkApproachId);
                }

                int nodeType = SynPointsDataModel.GetNodeType(node);
                SIM_FieldEnumPD laneField = TextDataUnitUnit.FAID(7);
                SIM_FieldEnumPD xField = TextDataUnitUnit.FAID(20);
                SIM_FieldEnumPD yField = TextDataUnitUnit.FAID(21);
                SIM_FieldEnumPD zField = TextDataUnitUnit.FAID(22);

                // Only node type 0 and record numbers inside the three blocks go on to be written.
                if (nodeType != 0 || r < 1 || r > 3 * LanesPerGroup)
                {
                    continue;
                }

                // The block position becomes a zero-based lane index. For example, r = 40 gives 39
                // % 32 = 7, the same lane as r = 8 and r = 72.
                int laneIndex = (r - 1) % LanesPerGroup;
                TLane lane = link.mLanes[laneIndex];
                if (lane == null || signalized.mSignalsBoxesArms[e].mSignalsBoxes[laneIndex] == null)
                {
                    continue;
                }
                var box = signalized.mSignalsBoxesArms[e].mSignalsBoxes[laneIndex];

                // The counter is raised before writing, so it numbers rows across all nodes and
                // calls. It is not reset here.
                SynPointsDataModel.RecCount++;
                // The line-info block writes four x/y/z triples: p1, p2, the del values, then the
                // delb values. PD_Pos moves each of the three fields on between triples so they do
                // not overwrite each other.
                if (r <= LanesPerGroup)
                {
                    var line = box.SignalBoxLineInfo3D;
                    SetFieldIntFA(SIM_FieldEnumPD.pdRecNum, SynPointsDataModel.RecCount);
                    SetFieldIntFA(laneField, lane.mLaneId);
                    SetFieldIntFA(xField, line.p1.x);
                    SetFieldIntFA(yField, line.p1.y);
                    SetFieldIntFA(zField, line.p1.z);
                    xField = SynPointsDataModel.PD_Pos(xField);
                    yField = SynPointsDataModel.PD_Pos(yField);
                    zField = SynPointsDataModel.PD_Pos(zField);
                    SetFieldIntFA(xField, line.p2.x);
                    SetFieldIntFA(yField, line.p2.y);
                    SetFieldIntFA(zField, line.p2.z);
                    xField = SynPointsDataModel.PD_Pos(xField);
                    yField = SynPointsDataModel.PD_Pos(yField);
                    zField = SynPointsDataModel.PD_Pos(zField);
                    SetFieldIntFA(xField, line.delX);
                    SetFieldIntFA(yField, line.delY);
                    SetFieldIntFA(zField, line.delZ);
                    xField = SynPointsDataModel.PD_Pos(xField);
                    yField = SynPointsDataModel.PD_Pos(yField);
                    zField = SynPointsDataModel.PD_Pos(zField);
                    SetFieldIntFA(xField, line.delXb);
                    SetFieldIntFA(yField, line.delYb);
                    SetFieldIntFA(zField, line.delZb);
                }
                else
                {
                    // Records 33-64 use the top outline and 65-96 the bottom outline. Points 0 to
                    // 3 of the chosen outline are written.
                    var points = r <= 2 * LanesPerGroup ? box.SignalBoxTop3D : box.SignalBoxBottom3D;
                    bool advanceFields = r >= 2 * LanesPerGroup + 5;
                    for (int j = 0; j <= 3; j++)
                    {
                        SetFieldIntFA(SIM_FieldEnumPD.pdRecNum, SynPointsDataModel.RecCount);
                        SetFieldIntFA(laneField, lane.mLaneId);
                        SetFieldIntFA(xField, points[j].x);
                        SetFieldIntFA(yField, points[j].y);
                        SetFieldIntFA(zField, points[j].z);
                        if (advanceFields)
                        {
                            xField = SynPointsDataModel.PD_Pos(xField);
                            yField = SynPointsDataModel.PD_Pos(yField);
                            zField = SynPointsDataModel.PD_Pos(zField);
                        }
                    }
                }
                // Each qualifying link ends its own output line.
                base.WriteLine();
            }
            // This counts once per call with an existing node, however many lines were written.
            recsDone++;
        }

        public override string vGetDescription()
        {
            return "Signal Arms Boxes Poles 3D Points Data";
        }

        public override bool VInScope(int i)
        {
            // Every node id is treated as in scope.
            return true;
        }
    }
}
