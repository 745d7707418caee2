/*
 * Exports geometry points of the links of a road network as a text table under the "[Links]"
 * section, with one output line per link for a chosen point kind. SetRecordNames builds a text
 * filter holding 24 record names and passes it to SetFilter. VAddRecord later receives a kind r
 * that picks both the name in recNames[r] and the case that writes coordinates. For node i,
 * VAddRecord scans approach slots 1 to 9. For each link found in the global NetManager, it writes
 * a running sequence number from the shared SynPointsDataModel.RecCount and one or more x, y, z
 * triples, then ends the line. VAddFields, when called with 0, visits every selected node id and
 * sets field use levels from the grouping.
 */
using System;
using System.Linq;

using SynchroStudioCore.Common;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;


namespace SynchroStudio.Synchro
{
    /// <summary>
    /// Members used here but not declared here are inherited from TSmartTextFilePD: SetFieldIntFA,
    /// SetFieldFA, WriteLine, recNames, net, groupBy, mNodeIsSelected, mFieldUseLevel and recsDone.
    /// This class only decides which fields and lines are produced.
    /// </summary>
    public class TLinksFilePD : SynchroStudio.Common.SupportClasses.TSmartTextFilePD, System.IDisposable
    {
        /// <summary>
        /// Creates a new filter for node curI and zone curZone. clearFilter resets the filter
        /// before the three scalar values and the names are stored, and nothing reaches the base
        /// class until SetFilter is called at the end, so every field must be filled before that
        /// call.
        /// </summary>
        public void SetRecordNames(int curI, string curZone) {
            var filter = new SynchroStudioCore.Common.SupportClasses.TTextFilter();
            SynchroStudioCore.Common.SupportClasses.TextDataUnitUnit.clearFilter(ref filter);
            
            filter.curI = curI;
            filter.curZone = curZone;
            // 24 is both the last name index filled below and the highest case label in
            // VAddRecord. A new point kind needs this count raised, a name added here and a
            // matching case added there.
            filter.numRecNames = 24;

            // Names start at index 1 because each index is the r value that VAddRecord switches
            // on, so the name at index n must describe the point that case n writes. For example,
            // index 9 "StopR" pairs with case 9, which writes Geometry.StopR.
            filter.recNames[1] = "Link Entry Point";
            filter.recNames[2] = "Link Exit Point";
            filter.recNames[3] = "Left Curb at Up Node";
            filter.recNames[4] = "Left Curb at Down Node";     

		    filter.recNames[5] = "Left Juncture";
		    filter.recNames[6] = "Right Juncture";
		    filter.recNames[7] = "ptL0";
		    filter.recNames[8] = "ptR0";
		    filter.recNames[9] = "StopR";
		    filter.recNames[10] = "StopL";
		    filter.recNames[11] = "Right Turn Radius Center Point";
		    filter.recNames[12] = "Right Turn Out Start Right";
		    filter.recNames[13] = "Right Turn Out Finish Right";
            filter.recNames[14] = "Right Turn Out Start Left";

            filter.recNames[15] = "Right Turn Out Finish Left";
		    filter.recNames[16] = "Right Turn Out Road Juncture";
		    filter.recNames[17] = "Right Turn In Right";
		    filter.recNames[18] = "Right Turn In Road Juncture";
		    filter.recNames[19] = "Right Turn In Left";
		    // Indices 20, 21 and 24 name groups of points rather than single points. Case 20
		    // writes 12 outline points, case 21 writes 4 left side points (indices 8 to 11) and
		    // case 24 writes 2 pedestrian points, each group on a single line.
		    filter.recNames[20] = "Outline Points [0-11]";
		    filter.recNames[21] = "Left Side Points [8-11]";
		    filter.recNames[22] = "Approach Bezier Points";
		    filter.recNames[23] = "Bounding Rectangle";
		    filter.recNames[24] = "Pedestrian Points";

            // The names only take effect through this call.
            SetFilter(filter);
		}
        /// <summary>
        /// Passes the network to the base class; VAddRecord reads it later through net.nodes. The
        /// table type is set to ttCalc.
        /// </summary>
        public TLinksFilePD(CoreNetwork a_net) : base(a_net) {
            this.tableType = TTableType.ttCalc;
        }

        /// <summary>
        /// Header text that marks this table's section in the output.
        /// </summary>
        public override string sectionName() {
            string SectionName = string.Empty;

            SectionName = "[Links]";

            return SectionName;
        }
        /// <summary>
        /// With i equal to 0 this acts as a dispatcher. It reuses i as the loop variable, calls
        /// itself for each node id from 1 to MAX_NODE_ID whose mNodeIsSelected flag is set, and
        /// then returns, so the per-node branch never runs for 0 itself. For example, with nodes 3
        /// and 7 selected it calls VAddFields(3) and then VAddFields(7).
        /// </summary>
        public override void VAddFields(int i) {
            if (i == 0) {
                        // The upper bound is inclusive, so mNodeIsSelected must have at least
                        // MAX_NODE_ID + 1 entries.
                        for (i = 1; i <= (GrapHelpUnitUnit.MAX_NODE_ID); i++) {
                            if (this.mNodeIsSelected[i]) {
                                VAddFields(i);
                            }
                        }
                   
                        return;
                    }
            else {
                // The per-node branch does not read i, so every selected node sets the same
                // entries. Entry 3 of mFieldUseLevel is raised to 1 only when results are not
                // grouped by node, and entry 2 only when they are not grouped by zone. With both
                // groupings active nothing changes.
                if (!this.groupBy.Contains(eGroupBy.gbNode)) {
                    this.mFieldUseLevel[3] = 1;
                }
                if (!this.groupBy.Contains(eGroupBy.gbZone)) {
                    this.mFieldUseLevel[2] = 1;
                }
               }

        }
        /// <summary>
        /// Writes the rows for node i and point kind r. If the node is missing from net.nodes it
        /// returns early and recsDone is not increased. An r outside 1 to 24 matches no case, so no
        /// line is written, although the node id, name and approach fields may still be set.
        /// </summary>
        public override void VAddRecord(int i, int r) {
            CoreNode n;
            Graphics.TLink l;
            CoreApproach ap;
            int l2 = 0;
            int i4 = 0;
            int   i6 = 0; 
            int j6 = 0;
            int l6 = 0;
            // All three start at the sequence field. They are replaced by FAID results before any
            // coordinate is written, so this initial value is never used for a coordinate.
            var fld_x = SIM_FieldEnumPD.CNFG_NY6432634567898765432345654444444;
            var fld_y = SIM_FieldEnumPD.CNFG_NY6432634567898765432345654444444;
            var fld_z = SIM_FieldEnumPD.CNFG_NY6432634567898765432345654444444;
            // Set by each case that writes coordinates, and it decides whether the current slot
            // ends with WriteLine. It is reset at the start of every slot, so one slot's output
            // cannot trigger a line for the next.
            bool xyzWritten = false;

            // Approach data comes from this node object, while the link comes from the NetManager
            // node with the same id, so both collections must be indexed by the same node id.
            n = this.net.nodes[i];
            if (n == null)
                return;
            // Node id and record name are set once per call, before the slot loop, and only when
            // the filter gives a non-empty name for r. An empty name also suppresses the per-link
            // approach id below.
            if (this.recNames[r] != string.Empty) {
                this.SetFieldIntFA(SIM_FieldEnumPD.CNFG_NZ9864521053079999888866555511112, i);
                this.SetFieldFA(SIM_FieldEnumPD.CNFG_NY6432565644511200233443344999900, recNames[r]);
            }

            // Each of the 9 slots may hold an approach and a link. Every link whose r matches a
            // case produces its own line; for example, a node with links in slots 2 and 5 and r =
            // 1 yields two lines.
            for (i4 = 1; i4 <= 9; i4++) {
                // This is checked for every slot. When the NetManager has no node for this id, all
                // slots are skipped and the call writes no line.
                if (Graphics.NetManagerHelper.gNetManager.mNodes[i] != null) {
                    xyzWritten = false;

                    ap = n.mApproachs[i4];
                    // Source and destination node ids are set whenever the slot has an approach,
                    // even when the slot has no link and therefore writes no line.
                    if (ap != null) {
                        this.SetFieldIntFA(SIM_FieldEnumPD.CNFG_NY0030030010009966644446644543333444400, ap.mAppSourceNodeId);
                        this.SetFieldIntFA(SIM_FieldEnumPD.CNFG_NY3002567890921111105004433442229999912, ap.mAppDestinNodeId);
                    }
                    // GetLink takes the same slot number as mApproachs, so the approach and link
                    // of one slot are read together.
                    l = Graphics.NetManagerHelper.gNetManager.mNodes[i].GetLink(i4);
                    if (l != null) {
                        // FAID(9), FAID(10) and FAID(11) give the fields for the first x, y and z.
                        // They are reloaded for every link because the multi-point cases move
                        // fld_x, fld_y and fld_z on with PD_Pos, and the next link must start from
                        // the first fields again.
                        const int idxX = 9;
                        const int idxY = 10;
                        const int idxZ = 11;
                        fld_x = TextDataUnitUnit.FAID(idxX);
                        fld_y = TextDataUnitUnit.FAID(idxY);
                        fld_z = TextDataUnitUnit.FAID(idxZ);

                        // The link's approach id, written only when the record has a name.
                        l2 = l.mLinkApproachId;
                        if (this.recNames[r] != string.Empty) {
                            this.SetFieldIntFA(SIM_FieldEnumPD.CNFG_NY0338200876569516344454455980000, l2);
                        }                        

                        // Every case first increments SynPointsDataModel.RecCount and writes it to
                        // the sequence field, so numbering continues across slots, nodes and
                        // calls. For example, with RecCount at 5 and r = 3 for a node with links
                        // in slots 1 and 4, those two lines get 6 and 7.
                        switch (r) {
                            // Cases 1 to 19 each write one point: the x, y and z of one named
                            // point of l.Geometry go into the FAID(9), FAID(10) and FAID(11)
                            // fields.
                            case 1:
                                Models.SynPointsDataModel.RecCount++;
                                this.SetFieldIntFA(SIM_FieldEnumPD.CNFG_NY6432634567898765432345654444444, Models.SynPointsDataModel.RecCount);
                                this.SetFieldIntFA(fld_x, l.Geometry.LinkEntryPoint.x);
                                this.SetFieldIntFA(fld_y, l.Geometry.LinkEntryPoint.y);
                                this.SetFieldIntFA(fld_z, l.Geometry.LinkEntryPoint.z);
                                xyzWritten = true;
                                break;
                            case 2:
                                Models.SynPointsDataModel.RecCount++;
                                this.SetFieldIntFA(SIM_FieldEnumPD.CNFG_NY6432634567898765432345654444444, Models.SynPointsDataModel.RecCount);
                                this.SetFieldIntFA(fld_x, l.Geometry.LinkExitPoint.x);
                                this.SetFieldIntFA(fld_y, l.Geometry.LinkExitPoint.y);
                                this.SetFieldIntFA(fld_z, l.Geometry.LinkExitPoint.z);
                                xyzWritten = true;
                                break;
                            case 3:
                                Models.SynPointsDataModel.RecCount++;
                                this.SetFieldIntFA(SIM_FieldEnumPD.CNFG_NY6432634567898765432345654444444, Models.SynPointsDataModel.RecCount);
                                this.SetFieldIntFA(fld_x, l.Geometry.LeftCurbAtUpNode.x);
                                this.SetFieldIntFA(fld_y, l.Geometry.LeftCurbAtUpNode.y);
                                this.SetFieldIntFA(fld_z, l.Geometry.LeftCurbAtUpNode.z);
                                xyzWritten = true;
                                break;
                            case 4:
                                Models.SynPointsDataModel.RecCount++;
                                this.SetFieldIntFA(SIM_FieldEnumPD.CNFG_NY6432634567898765432345654444444, Models.SynPointsDataModel.RecCount);
                                this.SetFieldIntFA(fld_x, l.Geometry.LeftCurbAtDownNode.x);
                                this.SetFieldIntFA(fld_y, l.Geometry.LeftCurbAtDownNode.y);
                                this.SetFieldIntFA(fld_z, l.Geometry.LeftCurbAtDownNode.z);
                                xyzWritten = true;
                                break;
                            case 5:
                                Models.SynPointsDataModel.RecCount++;
                                this.SetFieldIntFA(SIM_FieldEnumPD.CNFG_NY6432634567898765432345654444444, Models.SynPointsDataModel.RecCount);
                                this.SetFieldIntFA(fld_x, l.Geometry.LeftJuncturePoint.x);
                                this.SetFieldIntFA(fld_y, l.Geometry.LeftJuncturePoint.y);
                                this.SetFieldIntFA(fld_z, l.Geometry.LeftJuncturePoint.z);
                                xyzWritten = true;
                                break;
                            case 6:
                                Models.SynPointsDataModel.RecCount++;
                                this.SetFieldIntFA(SIM_FieldEnumPD.CNFG_NY6432634567898765432345654444444, Models.SynPointsDataModel.RecCount);
                                this.SetFieldIntFA(fld_x, l.Geometry.RightJuncturePoint.x);
                                this.SetFieldIntFA(fld_y, l.Geometry.RightJuncturePoint.y);
                                this.SetFieldIntFA(fld_z, l.Geometry.RightJuncturePoint.z);
                                xyzWritten = true;
                                break;
                            case 7:
                                Models.SynPointsDataModel.RecCount++;
                                this.SetFieldIntFA(SIM_FieldEnumPD.CNFG_NY6432634567898765432345654444444, Models.SynPointsDataModel.RecCount);
                                this.SetFieldIntFA(fld_x, l.Geometry.PtL0.x);
                                this.SetFieldIntFA(fld_y, l.Geometry.PtL0.y);
                                this.SetFieldIntFA(fld_z, l.Geometry.PtL0.z);
                                xyzWritten = true;
                                break;
                            case 8:
                                Models.SynPointsDataModel.RecCount++;
                                this.SetFieldIntFA(SIM_FieldEnumPD.CNFG_NY6432634567898765432345654444444, Models.SynPointsDataModel.RecCount);
                                this.SetFieldIntFA(fld_x, l.Geometry.PtR0.x);
                                this.SetFieldIntFA(fld_y, l.Geometry.PtR0.y);
                                this.SetFieldIntFA(fld_z, l.Geometry.PtR0.z);
                                xyzWritten = true;
                                break;
                            case 9:
                                Models.SynPointsDataModel.RecCount++;
                                this.SetFieldIntFA(SIM_FieldEnumPD.CNFG_NY6432634567898765432345654444444, Models.SynPointsDataModel.RecCount);
                                this.SetFieldIntFA(fld_x, l.Geometry.StopR.x);
                                this.SetFieldIntFA(fld_y, l.Geometry.StopR.y);
                                this.SetFieldIntFA(fld_z, l.Geometry.StopR.z);
                                xyzWritten = true;
                                break;
                            case 10:
                                Models.SynPointsDataModel.RecCount++;
                                this.SetFieldIntFA(SIM_FieldEnumPD.CNFG_NY6432634567898765432345654444444, Models.SynPointsDataModel.RecCount);
                                this.SetFieldIntFA(fld_x, l.Geometry.StopL.x);
                                this.SetFieldIntFA(fld_y, l.Geometry.StopL.y);
                                this.SetFieldIntFA(fld_z, l.Geometry.StopL.z);
                                xyzWritten = true;
                                break;
                            case 11:
                                Models.SynPointsDataModel.RecCount++;
                                this.SetFieldIntFA(SIM_FieldEnumPD.CNFG_NY6432634567898765432345654444444, Models.SynPointsDataModel.RecCount);
                                this.SetFieldIntFA(fld_x, l.Geometry.RTRadiusCenterPoint.x);
                                this.SetFieldIntFA(fld_y, l.Geometry.RTRadiusCenterPoint.y);
                                this.SetFieldIntFA(fld_z, l.Geometry.RTRadiusCenterPoint.z);
                                xyzWritten = true;
                                break;
                            case 12:
                                Models.SynPointsDataModel.RecCount++;
                                this.SetFieldIntFA(SIM_FieldEnumPD.CNFG_NY6432634567898765432345654444444, Models.SynPointsDataModel.RecCount);
                                this.SetFieldIntFA(fld_x, l.Geometry.RTOutStartRightPoint.x);
                                this.SetFieldIntFA(fld_y, l.Geometry.RTOutStartRightPoint.y);
                                this.SetFieldIntFA(fld_z, l.Geometry.RTOutStartRightPoint.z);
                                xyzWritten = true;
                                break;
                            case 13:
                                Models.SynPointsDataModel.RecCount++;
                                this.SetFieldIntFA(SIM_FieldEnumPD.CNFG_NY6432634567898765432345654444444, Models.SynPointsDataModel.RecCount);
                                this.SetFieldIntFA(fld_x, l.Geometry.RTOutFinishRightPoint.x);
                                this.SetFieldIntFA(fld_y, l.Geometry.RTOutFinishRightPoint.y);
                                this.SetFieldIntFA(fld_z, l.Geometry.RTOutFinishRightPoint.z);
                                xyzWritten = true;
                                break;
                            case 14:
                                Models.SynPointsDataModel.RecCount++;
                                this.SetFieldIntFA(SIM_FieldEnumPD.CNFG_NY6432634567898765432345654444444, Models.SynPointsDataModel.RecCount);
                                this.SetFieldIntFA(fld_x, l.Geometry.RTOutStartLeftPoint.x);
                                this.SetFieldIntFA(fld_y, l.Geometry.RTOutStartLeftPoint.y);
                                this.SetFieldIntFA(fld_z, l.Geometry.RTOutStartLeftPoint.z);
                                xyzWritten = true;
                                break;
                            case 15:
                                Models.SynPointsDataModel.RecCount++;
                                this.SetFieldIntFA(SIM_FieldEnumPD.CNFG_NY6432634567898765432345654444444, Models.SynPointsDataModel.RecCount);
                                this.SetFieldIntFA(fld_x, l.Geometry.RTOutFinishLeftPoint.x);
                                this.SetFieldIntFA(fld_y, l.Geometry.RTOutFinishLeftPoint.y);
                                this.SetFieldIntFA(fld_z, l.Geometry.RTOutFinishLeftPoint.z);
                                xyzWritten = true;
                                break;
                            case 16:
                                Models.SynPointsDataModel.RecCount++;
                                this.SetFieldIntFA(SIM_FieldEnumPD.CNFG_NY6432634567898765432345654444444, Models.SynPointsDataModel.RecCount);
                                this.SetFieldIntFA(fld_x, l.Geometry.RTOutRoadJuncturePoint.x);
                                this.SetFieldIntFA(fld_y, l.Geometry.RTOutRoadJuncturePoint.y);
                                this.SetFieldIntFA(fld_z, l.Geometry.RTOutRoadJuncturePoint.z);
                                xyzWritten = true;
                                break;
                            case 17:
                                Models.SynPointsDataModel.RecCount++;
                                this.SetFieldIntFA(SIM_FieldEnumPD.CNFG_NY6432634567898765432345654444444, Models.SynPointsDataModel.RecCount);
                                this.SetFieldIntFA(fld_x, l.Geometry.RTInRightPoint.x);
                                this.SetFieldIntFA(fld_y, l.Geometry.RTInRightPoint.y);
                                this.SetFieldIntFA(fld_z, l.Geometry.RTInRightPoint.z);
                                xyzWritten = true;
                                break;
                            case 18:
                                Models.SynPointsDataModel.RecCount++;
                                this.SetFieldIntFA(SIM_FieldEnumPD.CNFG_NY6432634567898765432345654444444, Models.SynPointsDataModel.RecCount);
                                this.SetFieldIntFA(fld_x, l.Geometry.RTInRoadJuncturePoint.x);
                                this.SetFieldIntFA(fld_y, l.Geometry.RTInRoadJuncturePoint.y);
                                this.SetFieldIntFA(fld_z, l.Geometry.RTInRoadJuncturePoint.z);
                                xyzWritten = true;
                                break;
                            case 19:
                                Models.SynPointsDataModel.RecCount++;
                                this.SetFieldIntFA(SIM_FieldEnumPD.CNFG_NY6432634567898765432345654444444, Models.SynPointsDataModel.RecCount);
                                this.SetFieldIntFA(fld_x, l.Geometry.RTInLeftPoint.x);
                                this.SetFieldIntFA(fld_y, l.Geometry.RTInLeftPoint.y);
                                this.SetFieldIntFA(fld_z, l.Geometry.RTInLeftPoint.z);
                                xyzWritten = true;
                                break;
                            // Writes outline points 0 to 11 on one line. After each point, PD_Pos
                            // replaces the three field ids, so point 0 goes to the FAID(9..11)
                            // fields and point 11 to the fields reached after 11 PD_Pos steps. The
                            // twelfth step's result is not used. RecCount is incremented once, and
                            // the same value is written again on each pass.
                            case 20:
                                Models.SynPointsDataModel.RecCount++;
                                for (i6 = 0; i6 <= 11; i6++) {
                                    this.SetFieldIntFA(SIM_FieldEnumPD.CNFG_NY6432634567898765432345654444444, Models.SynPointsDataModel.RecCount);
                                    this.SetFieldIntFA(fld_x, l.Geometry.OutlinePnts[i6].x);
                                    this.SetFieldIntFA(fld_y, l.Geometry.OutlinePnts[i6].y);
                                    this.SetFieldIntFA(fld_z, l.Geometry.OutlinePnts[i6].z);
                                    fld_x = Models.SynPointsDataModel.PD_Pos(fld_x);
                                    fld_y = Models.SynPointsDataModel.PD_Pos(fld_y);
                                    fld_z = Models.SynPointsDataModel.PD_Pos(fld_z);
                                }
                                xyzWritten = true;
                                break;
                            // Only indices 8 to 11 of LeftSidePnts are written, four triples on
                            // one line, so LeftSidePnts needs at least 12 entries.
                            case 21:
                                Models.SynPointsDataModel.RecCount++;
                                for (j6 = 8; j6 <= 11; j6++) {
                                    this.SetFieldIntFA(SIM_FieldEnumPD.CNFG_NY6432634567898765432345654444444, Models.SynPointsDataModel.RecCount);
                                    this.SetFieldIntFA(fld_x, l.Geometry.LeftSidePnts[j6].x);
                                    this.SetFieldIntFA(fld_y, l.Geometry.LeftSidePnts[j6].y);
                                    this.SetFieldIntFA(fld_z, l.Geometry.LeftSidePnts[j6].z);
                                    fld_x = Models.SynPointsDataModel.PD_Pos(fld_x);
                                    fld_y = Models.SynPointsDataModel.PD_Pos(fld_y);
                                    fld_z = Models.SynPointsDataModel.PD_Pos(fld_z);
                                }
                                xyzWritten = true;
                                break;
                            // RecCount has already been increased when a slot without an approach
                            // reaches continue. That slot then skips to the next one with no
                            // coordinates and no WriteLine, so the sequence numbers of written
                            // lines jump by one for each such slot.
                            case 22:
                                Models.SynPointsDataModel.RecCount++;
                                if (ap == null) {
                                    continue;
                                }
                                this.SetFieldIntFA(SIM_FieldEnumPD.CNFG_NY6432634567898765432345654444444, Models.SynPointsDataModel.RecCount);
                                // Both Bezier points come from the approach, not the link. They
                                // are written as two consecutive triples with one PD_Pos step
                                // between them.
                                this.SetFieldIntFA(fld_x, ap.mBezierPoint1.x);
                                this.SetFieldIntFA(fld_y, ap.mBezierPoint1.y);
                                this.SetFieldIntFA(fld_z, ap.mBezierPoint1.z);
                                fld_x = Models.SynPointsDataModel.PD_Pos(fld_x);
                                fld_y = Models.SynPointsDataModel.PD_Pos(fld_y);
                                fld_z = Models.SynPointsDataModel.PD_Pos(fld_z);
                                this.SetFieldIntFA(fld_x, ap.mBezierPoint2.x);
                                this.SetFieldIntFA(fld_y, ap.mBezierPoint2.y);
                                this.SetFieldIntFA(fld_z, ap.mBezierPoint2.z);
                                xyzWritten = true;
                                break;
                            // Writes the two corners p1 and p2 of the link's bounding rectangle as
                            // two triples, stepped with PD_Pos the same way as the Bezier points.
                            case 23:
                                Models.SynPointsDataModel.RecCount++;
                                this.SetFieldIntFA(SIM_FieldEnumPD.CNFG_NY6432634567898765432345654444444, Models.SynPointsDataModel.RecCount);
                                this.SetFieldIntFA(fld_x, l.Geometry.BoundingRect.p1.x);
                                this.SetFieldIntFA(fld_y, l.Geometry.BoundingRect.p1.y);
                                this.SetFieldIntFA(fld_z, l.Geometry.BoundingRect.p1.z);
                                fld_x = Models.SynPointsDataModel.PD_Pos(fld_x);
                                fld_y = Models.SynPointsDataModel.PD_Pos(fld_y);
                                fld_z = Models.SynPointsDataModel.PD_Pos(fld_z);
                                this.SetFieldIntFA(fld_x, l.Geometry.BoundingRect.p2.x);
                                this.SetFieldIntFA(fld_y, l.Geometry.BoundingRect.p2.y);
                                this.SetFieldIntFA(fld_z, l.Geometry.BoundingRect.p2.z);
                                xyzWritten = true;
                                break;
                            // Pedestrian points are read from the link itself rather than from its
                            // Geometry. Entries 0 and 1 are written as two triples on one line.
                            case 24:
                                Models.SynPointsDataModel.RecCount++;
                                for (l6 = 0; l6 <= 1; l6++) {
                                    this.SetFieldIntFA(SIM_FieldEnumPD.CNFG_NY6432634567898765432345654444444, Models.SynPointsDataModel.RecCount);
                                    this.SetFieldIntFA(fld_x, l.PedPoints[l6].x);
                                    this.SetFieldIntFA(fld_y, l.PedPoints[l6].y);
                                    this.SetFieldIntFA(fld_z, l.PedPoints[l6].z);
                                    fld_x = Models.SynPointsDataModel.PD_Pos(fld_x);
                                    fld_y = Models.SynPointsDataModel.PD_Pos(fld_y);
                                    fld_z = Models.SynPointsDataModel.PD_Pos(fld_z);
                                }

                                xyzWritten = true;
                                break;
                        }


                        // A line is written only when a case wrote coordinates. A link whose r
                        // matched no case writes no line for that slot, even though the approach
                        // ids and link approach id were set.
                        if (xyzWritten) {
                            this.WriteLine();
                        }


                    }
                }
            }



            // Counted once per call that found the node, however many lines were written,
            // including none.
            recsDone++;
        }
        /// <summary>
        /// Readable title of this table.
        /// </summary>
        public override string vGetDescription() {
            string str = string.Empty;

            str = "Link Points Data";

            return str;
        }
        /// <summary>
        /// No node id is excluded here. Node filtering in this class comes from the mNodeIsSelected
        /// check in VAddFields and the null checks in VAddRecord.
        /// </summary>
        public override bool VInScope(int i) {
            return true;
        }
    }
}
