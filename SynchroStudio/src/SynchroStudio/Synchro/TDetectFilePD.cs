/*
 * Writes detector records for a network's nodes as a text data section headed "[Detectors]".
 * SetRecordNames installs a filter of 32 records, all named "Detectors"; each record number stands
 * for a lane index. VAddRecord then runs once for a node and record number. For each of the node's
 * nine approach slots, it writes one line for that lane if the lane has detectors. Each line
 * carries a sequence number taken from the shared SynPointsDataModel.RecCount counter, followed by
 * the lane's detector positions and sizes.
 */
using SynchroStudio.Common.SupportClasses;
using SynchroStudio.Graphics;
using SynchroStudio.Synchro.Models;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using System;

namespace SynchroStudio.Synchro
{
    public class TDetectFilePD : TSmartTextFilePD, IDisposable
    {
        /// <summary>
        /// Starts from a cleared filter, so only the node, the zone and the 32 record names carry
        /// over. Record numbers 1 to 32 are the range VAddRecord accepts.
        /// </summary>
        public void SetRecordNames(int curI, string curZone)
        {
            TTextFilter tempFilter = new TTextFilter();
            TextDataUnitUnit.clearFilter(ref tempFilter);
            tempFilter.curI = curI;
            tempFilter.curZone = curZone;
            tempFilter.numRecNames = 32;
            for (int i = 1; i <= 32; i++)
            {
                tempFilter.recNames[i] = "Detectors";
            }
            SetFilter(tempFilter);
        }

        public TDetectFilePD(CoreNetwork a_net) : base(a_net)
        {
            tableType = TTableType.PDTable;
        }

        public override string sectionName()
        {
            string result = string.Empty;
            result = "[Detectors]";
            return result;
        }

        public override void VAddFields(int i)
        {
            // An argument of 0 means every selected node, so the method calls itself once for each
            // node id whose mNodeIsSelected flag is set.
            if (i == 0)
            {
                for (i = 1; i <= GrapHelpUnitUnit.MAX_NODE_ID; i++)
                {
                    if (mNodeIsSelected[i])
                    {
                        VAddFields(i);
                    }
                }
            }
            else
            {
                // Field use levels 3 and 2 are set to 1 only when the output is not grouped by
                // approach or by lane respectively.
                if (!this.groupBy.Contains(eGroupBy.coApproach))
                {
                    mFieldUseLevel[3] = 1;
                }

                if (!this.groupBy.Contains(eGroupBy.coLane))
                {
                    mFieldUseLevel[2] = 1;
                }
            }
        }

        public override void VAddRecord(int i, int r)//Loads one lane of every approach for a record in the .pd file and assigns the values
        {
            // A missing node returns before recsDone is incremented.
            CoreNode NODE = this.net.nodes[i];
            if (NODE is null)
            {
                return;
            }

            SynchroStudio.Graphics.TLink temp1;
            SynchroStudio.Graphics.TLane temp3;
            LaneDetectInfo assigned_detectInfo = new LaneDetectInfo();
            TSignalized temp4;
            SetOf<DirectionEnum> laneDirections;

            int det_length = 0;
            int laneLink = 0;
            int appIn = 0;
            int destNode = 0;
            int lane = 0;
            double detectorpos = 0;
            int detectorsize = 0;
            bool got_record = false;

            for (int n = 1; n <= 9; n++)   // process all the link approaches of current node
            {
                // Reset for each approach, so a line is written only for approaches whose lane had
                // detectors.
                got_record = false;

                if (NetManagerHelper.gNetManager.mNodes[i] != null)
                {
                    // The node manager entry must be a TSignalized, or the cast throws.
                    temp4 = (TSignalized)NetManagerHelper.gNetManager.mNodes[i];
                    if (NODE.mApproachs[n] != null)
                    {
                        appIn = NODE.mApproachs[n].mAppSourceNodeId;    //Approach's source node associated with Node

                        int LANEID = 7;
                        int POSID = 10;
                        int SIZEID = 11;
                        // These are the starting field ids for the lane, the first detector
                        // position and the first detector size. They are re-read for each
                        // approach, because the detector loop advances curP and curS.
                        SIM_FieldEnumPD curL = TextDataUnitUnit.FAID(LANEID);
                        SIM_FieldEnumPD curP = TextDataUnitUnit.FAID(POSID);
                        SIM_FieldEnumPD curS = TextDataUnitUnit.FAID(SIZEID);

                        // Record numbers outside 1 to 32 write nothing, but the call still counts
                        // in recsDone.
                        if (r >= 1 && r <= 32)  //The record number selects the lane
                        {
                            lane = r - 1;
                            temp1 = temp4.mNodeLinks[n];    //Approach's associated link
                            if (temp1 != null) //If a link exists for the approach
                            {
                                laneLink = temp1.mLinkApproachId;   //Link's approach ID
                                temp3 = temp1.mLanes[lane];
                                if (temp3 != null)  //If the lane exists for the link
                                {
                                    assigned_detectInfo = temp3.mLDI;
                                    det_length = assigned_detectInfo.mDetectorsNumber;

                                    //Get dest node
                                    laneDirections = temp3.Geometry.LaneDirectionsSet;
                                    // Stays -1 when the lane has no direction between NoTurnL and
                                    // NoTurnB. When it has several, the last one in enum order
                                    // wins. For example, if the set holds both L and B, destNode
                                    // comes from B.
                                    destNode = -1;
                                    for (DirectionEnum dir_enum = DirectionEnum.NoTurnL; (byte)dir_enum <= (byte)DirectionEnum.NoTurnB; dir_enum++)
                                    {
                                        if (laneDirections.Contains(dir_enum))
                                        {
                                            destNode = temp3.Geometry.DestNodeId[(int)dir_enum];
                                        }
                                    }

                                    //Skip lanes without detectors
                                    if (det_length == 0)
                                    {
                                        // This continues to the next approach, skipping the
                                        // WriteLine check.
                                        continue;
                                    }

                                    // With an empty record name, the header fields are skipped,
                                    // but detector fields are still set and the line is still
                                    // written.
                                    if (recNames[r] != string.Empty)
                                    {
                                        SynPointsDataModel.RecCount += 1;
                                        // RecCount is shared and only ever incremented here, so
                                        // sequence numbers keep rising across nodes and calls.
                                        SetFieldIntFA(SIM_FieldEnumPD.coSeqNumber, SynPointsDataModel.RecCount);
                                        SetFieldIntFA(SIM_FieldEnumPD.Node_ID, i);
                                        SetFieldFA(SIM_FieldEnumPD.coRecordType, recNames[r]);

                                        SetFieldIntFA(SIM_FieldEnumPD.coApproachID, laneLink);
                                        SetFieldIntFA(SIM_FieldEnumPD.InID, appIn);
                                        SetFieldIntFA(SIM_FieldEnumPD.OutID, destNode);
                                        SetFieldIntFA(curL, temp3.mLaneId);
                                        SetFieldIntFA(SIM_FieldEnumPD.coNumDetectors, det_length);        //Number of detectors
                                    }

                                    //Loop through the detectors on the lane and publish their position and size
                                    for (int detectorindex = 0; detectorindex <= det_length - 1; detectorindex++)
                                    {
                                        detectorpos = assigned_detectInfo.mDetectors[detectorindex].mDetectorPosition;
                                        detectorsize = assigned_detectInfo.mDetectors[detectorindex].mDetectorSize;
                                        SetFieldDoubFA(curP, detectorpos);
                                        SetFieldIntFA(curS, detectorsize);
                                        // After each detector, curP and curS are replaced with the
                                        // field ids returned by PD_PosBy2, so the next detector
                                        // does not overwrite the same fields. For example, three
                                        // detectors use indices 0, 1 and 2, and advance the ids
                                        // three times.
                                        curP = SynPointsDataModel.PD_PosBy2(curP);
                                        curS = SynPointsDataModel.PD_PosBy2(curS);
                                    }
                                    got_record = true;
                                }
                            }
                        }
                        if (got_record)
                        { base.WriteLine(); }
                    }
                }
            }
            // Counted once per call, not once per line written.
            recsDone += 1;
        }

        public override string vGetDescription()
        {
            string result = string.Empty;
            result = "Detector Points Data";
            return result;
        }

        public override bool VInScope(int i)
        {
            bool result = false;
            // Every node id counts as in scope.
            result = true;
            return result;
        }
    }
}
