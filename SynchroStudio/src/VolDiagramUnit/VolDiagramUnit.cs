/*
 * Lays out and draws a small diagram beside one approach on the map scene. It can show lane
 * arrows, or one row of text per lane group or movement: volumes, flow, timing, phases, delay,
 * LOS, v/c or HCM 2010/6th/7th results. Diagram-local sizes are held in units scaled from the
 * terrain text size. Each diagram point becomes a world point as a station along
 * mVolDiagramLineInfo, shifted by mVolDiagramSetBackDr, and an offset across it, shifted by
 * mVolDiagramOffsetDr. Both are scaled by mVolDiagramScaleDr per thousand. FindSize fills the
 * overall size and the row table mDirVolDiagramHeight, so FindSpaceAndScale or
 * SetVolDiagramPosition must run before DrawVolDiagram, HitTest, ShowHotSpot or
 * GetVolDiagramPolygon read them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AdditionalClasses;
using SynApproachsUnit;
using SynchroStudio.Models.V12.Core;

namespace VolDiagramUnit
{
    /// <summary>
    /// Diagram state for one approach: the placement line, set-back, offset and scale, the computed
    /// size, and the per-direction row table. The three GetHCM…Value helpers turn analysis results
    /// into label strings during DrawVolDiagram.
    /// </summary>
    public class TVolDiagram 
    {
        /// <summary>
        /// Approach whose lane groups are drawn. Its destination node decides in DiagramActive
        /// whether anything is shown, and its approach node picks the signal, unsignalized or link
        /// branches.
        /// </summary>
        internal TCApproach mVolDiagramApproach;
        /// <summary>
        /// Network whose mMapDiagramType selects what the diagram shows and whose NetNode lookups
        /// classify the nodes around the approach.
        /// </summary>
        internal TCNetwork net;
        /// <summary>
        /// Reference line the diagram is laid along; stations run along it and offsets run across
        /// it. FindSpaceAndScale rebuilds it from the link outline, and SetVolDiagramPosition
        /// replaces it.
        /// </summary>
        internal linecalc6.LineInfo mVolDiagramLineInfo;
        /// <summary>
        /// World offset of the diagram's base edge from the reference line. Row offsets are
        /// subtracted from it after scaling, so diagram rows stack away from this edge.
        /// </summary>
        internal int mVolDiagramOffsetDr;
        /// <summary>
        /// Scale in thousandths used in MulDiv(x, scale, 1000) when turning diagram units into
        /// world units; HitTest divides by it on the way back. The constructor sets -1000, and
        /// FindSpaceAndScale sets 1000 or a reduced value no lower than 700.
        /// </summary>
        internal int mVolDiagramScaleDr;
        /// <summary>
        /// World distance along the reference line from its start to the diagram's near edge.
        /// </summary>
        public int mVolDiagramSetBackDr;
        /// <summary>
        /// Diagram length along the line in diagram units, as found by FindSize: the widest label
        /// plus one arrow length plus two borders.
        /// </summary>
        public int mMapDiagramLength;
        /// <summary>
        /// Diagram height across the line in diagram units: the sum of arrow widths, or of text
        /// rows, plus two borders.
        /// </summary>
        public int mMapDiagramHeight;
        /// <summary>
        /// Assign passes this field's name together with mVolDiagramLineInfo's to FieldsMove as the
        /// two bounds of the fields it handles.
        /// </summary>
        public int endData;
        /// <summary>
        /// Arrow length is 1.2 times the terrain size entry that VolDiagramTextHeight also returns.
        /// For example, a text height of 50 gives 60.
        /// </summary>
        private int ArrowLength() {
            return (int)(NetManagerUnit.NetManagerUnitUnit.gNetManager.mNetTerrainItemsSizes[14] * 1.2);
        }
        /// <summary>
        /// Scale for movement paths in DrawVolDiagramArrow, 2.5 percent of the arrow length. For
        /// example, 60 gives 1.5.
        /// </summary>
        private double ArrowScale() {
            return ArrowLength() * 0.025;
        }
        /// <summary>
        /// Scale for lane icons in the arrow diagram, 12 percent of the arrow length. For example,
        /// 60 gives 7.2. ArrowWidth and FindSize also use it for spacing.
        /// </summary>
        private double MapArrowScale() {
            return ArrowLength() * 0.12;
        }
        /// <summary>
        /// Height of one text row in diagram units; every row offset in mDirVolDiagramHeight is
        /// stacked in steps of this value.
        /// </summary>
        private int VolDiagramTextHeight() {
            return NetManagerUnit.NetManagerUnitUnit.gNetManager.mNetTerrainItemsSizes[14];
        }
        /// <summary>
        /// Border width in diagram units. It returns 0, so every BorderLength term in the size,
        /// placement and hit-test arithmetic adds nothing.
        /// </summary>
        private int BorderLength() {

            return 0;
        }

        /// <summary>
        /// Estimates label width as six tenths of the text height per character. For example,
        /// "00.00" at height 50 gives MulDiv(250, 6, 10) = 150.
        /// </summary>
        private int TextWidth(string txt) {
            return AdditionalClasses.DelphiFunctions.MulDiv(txt.Length * VolDiagramTextHeight(), 6, 10);
        }
        /// <summary>
        /// Places the small movement path for direction lg beside a text row, with wid the row's
        /// centre offset in diagram units. The station is the set-back plus twice the truncated
        /// path scale. The offset is moved back by 16 times that scale. Both use a divisor of 1020
        /// rather than the 1000 used elsewhere. With ArrowScale 1.5, the int cast gives 1, so the
        /// station step is 2 diagram units.
        /// </summary>
        private void DrawVolDiagramArrow(DXFUnit.SIM_Scene img, dxfEntsUnit.DLayer lay, GrapHelpUnit.DirectionEnum lg, int angle, int wid) {
            linecalc6.StationInfo si = new linecalc6.StationInfo();
            var arrowScale = ArrowScale();
            si.station = mVolDiagramSetBackDr + AdditionalClasses.DelphiFunctions.MulDiv(BorderLength() + (int)arrowScale * 2, mVolDiagramScaleDr, 1020);
            si.offset = mVolDiagramOffsetDr - AdditionalClasses.DelphiFunctions.MulDiv(BorderLength() + wid - (int)arrowScale * 16, mVolDiagramScaleDr, 1020);
            linecalc6.PointInfo pi = new linecalc6.PointInfo();
            linecalc6.linecalc6Unit.StationOffsetToPoint(mVolDiagramLineInfo, si, ref pi);
            // A clone of the shared template is handed to the scene, so the entry in MovementPaths
            // stays as it is whatever AddPath does with it.
            System.Windows.Media.PathGeometry path = GrapHelpUnit.GrapHelpUnitUnit.MovementPaths[GrapHelpUnit.GrapHelpUnitUnit.BmpNumbLGSVG(2, lg)].Clone();
            img.AddPath(lay, -2, path, arrowScale, angle, pi);
        }
        /// <summary>
        /// The diagram is drawn and hit-tested for any approach that ends at an intersection. For
        /// other destination nodes it is active only when the network shows volumes.
        /// </summary>
        private bool DiagramActive() {
            bool vRes = false;
            vRes = false;
            if (!(net.NetNode(mVolDiagramApproach.mAppDestinNodeId) is TCIntersection)) {
                if (net.mMapDiagramType == eTextType.ttVolumes) {
                    vRes = true;
                }
            }
            else {
                vRes = true;
            }
            return vRes;
        }
        /// <summary>
        /// Width of one lane's icon slot: the widest icon among the movements in the lane-use set,
        /// computed as (bounds width + 1.5) × MapArrowScale and truncated. An empty set gives 0.
        /// Icons are indexed by enum value minus one. For example, a width of 5 at scale 7.2 gives
        /// 46.
        /// </summary>
        private int ArrowWidth(SetOf<GrapHelpUnit.DirectionEnum> at) {
            int vRes = 0;
            for (var d = GrapHelpUnit.DirectionEnum.LN_U_TURN; d <= GrapHelpUnit.DirectionEnum.LN_THRU_LEFT; d++) {
                if (at.Contains(d)) {
                    vRes = System.Math.Max(vRes, (int)((GrapHelpUnit.GrapHelpUnitUnit.MapLaneIcons[(byte)d - 1].Bounds.Width + 1.5) * MapArrowScale()));
                }
            }
            return vRes;
        }

        /// <summary>
        /// Builds the HCM 2010 display string for one movement of approach ApproachId. eHcmType
        /// picks the signal, two-way stop, all-way stop or roundabout results, and ValueCode picks
        /// delay, LOS or v/c. NodeFormObj is cast to the all-way form type before the switch, so it
        /// must be null or of that type; only the two-way and all-way branches read it.
        /// currentLaneCount is the movement's position within its lane, as counted by
        /// DrawVolDiagram.
        /// </summary>
        private string GetHCM2010Value(TCNode @int, int ApproachId, GrapHelpUnit.DirectionEnum Direction, eTextType ValueCode, SynChildFormUnit.TChildForm NodeFormObj, HcmTypeCode eHcmType, int currentLaneCount)
        {
            string vRes = string.Empty;
            float vIntApproachDelay = 0;
            HCM2010AWSCNodeEdit.THCM2010AWSCNodeForm vObj = new HCM2010AWSCNodeEdit.THCM2010AWSCNodeForm();
            int vNemaApp = 0;
            double vVolToCapacity = 0;
            HCM2010AWSCNodeEdit.HCM2010_ApproachInformationT pAppData = new HCM2010AWSCNodeEdit.HCM2010_ApproachInformationT();
            HCM2010AWSCNodeEdit.HCM2010_ApproachInformation currentApp = new HCM2010AWSCNodeEdit.HCM2010_ApproachInformation();
            HCM2010TWSCSupport.TwoWayHCM2010Support vTwoWaySupport = new HCM2010TWSCSupport.TwoWayHCM2010Support();
            HCM2010AWSCSupport.HCM2010_AllWaySupport vAllWaySupport = new HCM2010AWSCSupport.HCM2010_AllWaySupport();
            HCM2010Roundabout.HCM2010_SIM_HCM2010Roundabout vRoundaboutSupport = new HCM2010Roundabout.HCM2010_SIM_HCM2010Roundabout();

            // Default result for value codes that no branch handles and for a signal v/c of zero.
            vRes = "N/A";
            vTwoWaySupport = new HCM2010TWSCSupport.TwoWayHCM2010Support();
            vAllWaySupport = new HCM2010AWSCSupport.HCM2010_AllWaySupport();
            vObj = (HCM2010AWSCNodeEdit.THCM2010AWSCNodeForm)NodeFormObj;
            switch (eHcmType)
            {
                case HcmTypeCode.SIGNAL:
                    // The approach's through-movement NEMA number selects the approach-level delay
                    // in row 1 of IntApproachDelay. That delay gates delay and LOS output for
                    // every movement on the approach.
                    vNemaApp = ((SynNodeSUnit.TSSignal)@int).mHCM2010.ApproachMovementToNema(ApproachId, GrapHelpUnit.DirectionEnum.LN_THRU);
                    vIntApproachDelay = ((SynNodeSUnit.TSSignal)@int).mHCM2010.IntApproachDelay[1, vNemaApp];
                    if (ValueCode == eTextType.ttHCM2010Delay)
                    {
                        // The delay is compared after multiplying by ten, so the cap constant is
                        // read in tenths. Above it, the displayed value is the cap divided by ten
                        // and rounded, instead of the movement's own delay.
                        if (vIntApproachDelay * 10 > HCM2010TWSC.HCM2010TWSCUnit.HCM2010_MAX_APP_DELAY)
                        {
                            vRes = GrapHelpUnit.GrapHelpUnitUnit.formatDecL((int)System.Math.Round(HCM2010TWSC.HCM2010TWSCUnit.HCM2010_MAX_APP_DELAY / 10.0, System.MidpointRounding.ToEven), 2);
                        }
                        else
                        {
                            // Movement delay is scaled to tenths and rounded half to even before
                            // formatDecL gets it with precision 1. For example, 23.46 becomes
                            // 234.6 and then 235.
                            vRes = GrapHelpUnit.GrapHelpUnitUnit.formatDecL((int)System.Math.Round(Convert.ToDouble(((SynNodeSUnit.TSSignal)@int).mHCM2010.MovementControlDelay(ApproachId, Direction) * 10), System.MidpointRounding.ToEven), 1);
                        }
                    }
                    else if (ValueCode == eTextType.ttHCM2010LOS)
                    {
                        // LOS checks run in this order: "F" when the approach delay passes the
                        // cap, "N/A" when the movement delay is exactly zero, otherwise the
                        // computed movement LOS.
                        if (vIntApproachDelay * 10 > HCM2010TWSC.HCM2010TWSCUnit.HCM2010_MAX_APP_DELAY)
                        {
                            vRes = "F";
                        }
                        else if (((SynNodeSUnit.TSSignal)@int).mHCM2010.MovementControlDelay(ApproachId, Direction) == 0)
                        {
                            vRes = "N/A";
                        }
                        else
                        {
                            vRes = ((SynNodeSUnit.TSSignal)@int).mHCM2010.MovementLOS(ApproachId, Direction);
                        }
                    }
                    else if (ValueCode == eTextType.ttHCM2010VC)
                    {
                        // v/c is scaled by 100 and rounded for formatDecL with precision 2. For
                        // example, 0.876 becomes 88. Zero leaves "N/A".
                        vVolToCapacity = ((SynNodeSUnit.TSSignal)@int).mHCM2010.MovementVolumeToCapacity(ApproachId, Direction);
                        if (vVolToCapacity != 0)
                        {
                            vRes = GrapHelpUnit.GrapHelpUnitUnit.formatDecL((int)System.Math.Round(Convert.ToDouble(vVolToCapacity * 100), System.MidpointRounding.ToEven), 2);
                        }
                    }
                    break;
                case HcmTypeCode.TWSC:
                    // Two-way stop: the approach record is looked up in the form's TWSC input. The
                    // same lane-group helper then returns delay, LOS or v/c for selector 0, 1 or 2
                    // at position currentLaneCount.
                    pAppData = HCM2010TWSCSupport.TwoWayHCM2010Support.GetCorrespondingApproach(ApproachId, vObj.HCMInPtrTWSC);
                    if (ValueCode == eTextType.ttHCM2010Delay)
                    {
                        vRes = HCM2010TWSCSupport.TwoWayHCM2010Support.GetDataToBeDisplayedForCurrentLaneGroup(pAppData, currentLaneCount, Direction, 0, vObj.HCMInPtrTWSC, @int, ApproachId);
                    }
                    else if (ValueCode == eTextType.ttHCM2010LOS)
                    {
                        vRes = HCM2010TWSCSupport.TwoWayHCM2010Support.GetDataToBeDisplayedForCurrentLaneGroup(pAppData, currentLaneCount, Direction, 1, vObj.HCMInPtrTWSC, @int, ApproachId);
                    }
                    else if (ValueCode == eTextType.ttHCM2010VC)
                    {
                        vRes = HCM2010TWSCSupport.TwoWayHCM2010Support.GetDataToBeDisplayedForCurrentLaneGroup(pAppData, currentLaneCount, Direction, 2, vObj.HCMInPtrTWSC, @int, ApproachId);
                    }
                    break;
                case HcmTypeCode.AWSC:
                    // All-way stop: the approach is fetched with the form's all-way input passed
                    // by reference, and the per-lane helper is queried with the same 0/1/2
                    // selector.
                    currentApp = vAllWaySupport.GetCurrentApproach(@int, ApproachId, ref vObj.HCMInPtr);
                    if (ValueCode == eTextType.ttHCM2010Delay)
                    {
                        vRes = vAllWaySupport.GetDataToBeDisplayedForCurrentLane(currentApp, currentLaneCount, 0);
                    }
                    else if (ValueCode == eTextType.ttHCM2010LOS)
                    {
                        vRes = vAllWaySupport.GetDataToBeDisplayedForCurrentLane(currentApp, currentLaneCount, 1);
                    }
                    else if (ValueCode == eTextType.ttHCM2010VC)
                    {
                        vRes = vAllWaySupport.GetDataToBeDisplayedForCurrentLane(currentApp, currentLaneCount, 2);
                    }
                    break;
                case HcmTypeCode.ROUND_ABOUT:
                    // Roundabout results are per leg, so only the left-turn movement gets a value.
                    // The other movements of the lane get an empty string rather than "N/A".
                    vRes = string.Empty;
                    if (Direction == GrapHelpUnit.DirectionEnum.LN_LEFT_TURN)
                    {
                        try
                        {

                            // A fresh roundabout calculator is built on every call. If the node
                            // can't be set, the empty string is returned at once. Otherwise the
                            // legs are recalculated and the leg at index ApproachId is read.
                            vRoundaboutSupport = new HCM2010Roundabout.HCM2010_SIM_HCM2010Roundabout();
                            if (vRoundaboutSupport.SetRoundaboutNode(@int.mNodeId) == false)
                            {
                                return vRes;
                            }
                            vRoundaboutSupport.CalculateLegs();
                            if (ValueCode == eTextType.ttHCM2010Delay)
                            {
                                vRes = GrapHelpUnit.GrapHelpUnitUnit.FormatFloatE(vRoundaboutSupport.mRoundaboutLegs[ApproachId].mApproachDelay, 1);
                            }
                            else if (ValueCode == eTextType.ttHCM2010LOS)
                            {
                                vRes = vRoundaboutSupport.mRoundaboutLegs[ApproachId].mApproachLOS;
                            }
                            else if (ValueCode == eTextType.ttHCM2010VC)
                            {
                                // v/c comes from the leg's first lane only, formatted by
                                // FormatFloatE with argument 3.
                                vRes = GrapHelpUnit.GrapHelpUnitUnit.FormatFloatE(vRoundaboutSupport.mRoundaboutLegs[ApproachId].mRoundaboutLanes[0].mVolumeToCapacity, 3);
                            }
                        }
                        finally
                        {
                            // Runs on the early return and on any exception, dropping the
                            // calculator reference either way.
                            vRoundaboutSupport = null;
                        }

                    }
                    break;
            }
            vAllWaySupport = null;
            return vRes;
        }
        /// <summary>
        /// HCM 6th counterpart of GetHCM2010Value, with the same branches and selectors. The
        /// two-way calls pass the form's TWSC input by reference. For signals, LOS first checks the
        /// movement's own capacity.
        /// </summary>
        private string GetHCM6thValue(TCNode @int, int ApproachId, GrapHelpUnit.DirectionEnum Direction, eTextType ValueCode, SynChildFormUnit.TChildForm NodeFormObj,HcmTypeCode eHcmType, int currentLaneCount) {
            string vRes = string.Empty;
            float vIntApproachDelay = 0f;
            HCM6thAWSCNodeEdit.THCM6thAWSCNodeForm vObj = new HCM6thAWSCNodeEdit.THCM6thAWSCNodeForm();
            int vNemaApp = 0;
            int vNemaMovement = 0;
            double vVolToCapacity = 0;
            HCM6thAWSCNodeEdit.HCM6thApproachInformationT pAppData = new HCM6thAWSCNodeEdit.HCM6thApproachInformationT();
            HCM6thAWSCNodeEdit.HCM6thApproachInformation currentApp = new HCM6thAWSCNodeEdit.HCM6thApproachInformation();
            HCM6thTWSCSupport.TwoWayHCM6thSupport vTwoWaySupport = new HCM6thTWSCSupport.TwoWayHCM6thSupport();
            HCM6thAWSCSupport.AllWayHCM6thSupport vAllWaySupport = new HCM6thAWSCSupport.AllWayHCM6thSupport();
            HCM6thRoundabout.HCM6th_SIM_HCM6thRoundabout vRoundaboutSupport = new HCM6thRoundabout.HCM6th_SIM_HCM6thRoundabout();

            vRes = "N/A";
            vTwoWaySupport = new HCM6thTWSCSupport.TwoWayHCM6thSupport();
            vAllWaySupport = new HCM6thAWSCSupport.AllWayHCM6thSupport();
            vObj = (HCM6thAWSCNodeEdit.THCM6thAWSCNodeForm)NodeFormObj;
            switch (eHcmType)
            {
                case HcmTypeCode.SIGNAL:
                    vNemaApp = ((SynNodeSUnit.TSSignal)@int).mHCM6th.ApproachMovementToNema(ApproachId, GrapHelpUnit.DirectionEnum.LN_THRU);
                    // The movement's own NEMA number, used only as the column for IntCapacityN in
                    // the LOS branch.
                    vNemaMovement = ((SynNodeSUnit.TSSignal)@int).mHCM6th.ApproachMovementToNema(ApproachId, Direction);
                    vIntApproachDelay = ((SynNodeSUnit.TSSignal)@int).mHCM6th.IntApproachDelay[1, vNemaApp];
                    if (ValueCode == eTextType.ttHCM6thDelay)
                    {
                        // As in the 2010 helper, approach delay × 10 above the cap shows the
                        // capped value instead of the movement's delay.
                        if (vIntApproachDelay * 10 > HCM6thTWSC.HCM6thTWSCUnit.HCM6th_MAX_APP_DELAY)
                        {
                            vRes = GrapHelpUnit.GrapHelpUnitUnit.formatDecL((int)System.Math.Round(HCM6thTWSC.HCM6thTWSCUnit.HCM6th_MAX_APP_DELAY / 10.0, System.MidpointRounding.ToEven), 2);
                        }
                        else
                        {
                            vRes = GrapHelpUnit.GrapHelpUnitUnit.formatDecL((int)System.Math.Round(Convert.ToDouble(((SynNodeSUnit.TSSignal)@int).mHCM6th.MovementControlDelay(ApproachId, Direction) * 10), System.MidpointRounding.ToEven), 1);
                        }
                    }
                    else if (ValueCode == eTextType.ttHCM6thLOS)
                    {
                        // Zero capacity for the movement in row 1 gives "N/A" before the
                        // approach-delay cap can give "F". This order differs from the 2010
                        // helper, which tests the movement's delay after the cap.
                        if (((SynNodeSUnit.TSSignal)@int).mHCM6th.IntCapacityN[1, vNemaMovement] == 0)
                        {
                            vRes = "N/A";
                        }
                        else if (vIntApproachDelay * 10 > HCM6thTWSC.HCM6thTWSCUnit.HCM6th_MAX_APP_DELAY)
                        {
                            vRes = "F";
                        }
                        else
                        {
                            vRes = ((SynNodeSUnit.TSSignal)@int).mHCM6th.MovementLOS(ApproachId, Direction);
                        }
                    }
                    else if (ValueCode == eTextType.ttHCM6thVC)
                    {
                        vVolToCapacity = ((SynNodeSUnit.TSSignal)@int).mHCM6th.MovementVolumeToCapacity(ApproachId, Direction);
                        if (vVolToCapacity != 0)
                        {
                            vRes = GrapHelpUnit.GrapHelpUnitUnit.formatDecL((int)System.Math.Round(Convert.ToDouble(vVolToCapacity * 100), System.MidpointRounding.ToEven), 2);
                        }
                    }
                    break;
                case HcmTypeCode.TWSC:
                    // The TWSC input is passed by reference to both the lookup and the
                    // per-lane-group query, so the helpers work on the form's own record.
                    pAppData = HCM6thTWSCSupport.TwoWayHCM6thSupport.GetCorrespondingApproach(ApproachId,ref vObj.HCMInPtrTWSC);
                    if (ValueCode == eTextType.ttHCM6thDelay)
                    {
                        vRes = HCM6thTWSCSupport.TwoWayHCM6thSupport.GetDataToBeDisplayedForCurrentLaneGroup(pAppData, currentLaneCount, Direction, 0,ref vObj.HCMInPtrTWSC, @int, ApproachId);
                    }
                    else if (ValueCode == eTextType.ttHCM6thLOS)
                    {
                        vRes = HCM6thTWSCSupport.TwoWayHCM6thSupport.GetDataToBeDisplayedForCurrentLaneGroup(pAppData, currentLaneCount, Direction, 1,ref vObj.HCMInPtrTWSC, @int, ApproachId);
                    }
                    else if (ValueCode == eTextType.ttHCM6thVC)
                    {
                        vRes = HCM6thTWSCSupport.TwoWayHCM6thSupport.GetDataToBeDisplayedForCurrentLaneGroup(pAppData, currentLaneCount, Direction, 2,ref vObj.HCMInPtrTWSC, @int, ApproachId);
                    }
                    break;
                case HcmTypeCode.AWSC:
                    currentApp = vAllWaySupport.GetCurrentApproach(@int, ApproachId,ref vObj.HCMInPtr);
                    if (ValueCode == eTextType.ttHCM6thDelay)
                    {
                        vRes = vAllWaySupport.GetDataToBeDisplayedForCurrentLane(currentApp, currentLaneCount, 0);
                    }
                    else if (ValueCode == eTextType.ttHCM6thLOS)
                    {
                        vRes = vAllWaySupport.GetDataToBeDisplayedForCurrentLane(currentApp, currentLaneCount, 1);
                    }
                    else if (ValueCode == eTextType.ttHCM6thVC)
                    {
                        vRes = vAllWaySupport.GetDataToBeDisplayedForCurrentLane(currentApp, currentLaneCount, 2);
                    }
                    break;
                case HcmTypeCode.ROUND_ABOUT:
                    // Only the left-turn movement carries the leg's result, and other movements
                    // show an empty string.
                    vRes = string.Empty;
                    if (Direction == GrapHelpUnit.DirectionEnum.LN_LEFT_TURN)
                    {
                        try
                        {

                            vRoundaboutSupport = new HCM6thRoundabout.HCM6th_SIM_HCM6thRoundabout();

                            // Failing to bind the node returns the empty string; the finally block
                            // still clears the calculator.
                            if (vRoundaboutSupport.SetRoundaboutNode(@int.mNodeId) == false)
                            {
                                return vRes;
                            }
                            vRoundaboutSupport.CalculateLegs();
                            if (ValueCode == eTextType.ttHCM6thDelay)
                            {
                                vRes = GrapHelpUnit.GrapHelpUnitUnit.FormatFloatE(vRoundaboutSupport.mRoundaboutLegs[ApproachId].mApproachDelay, 1);
                            }
                            else if (ValueCode == eTextType.ttHCM6thLOS)
                            {
                                vRes = vRoundaboutSupport.mRoundaboutLegs[ApproachId].mApproachLOS;
                            }
                            else if (ValueCode == eTextType.ttHCM6thVC)
                            {
                                vRes = GrapHelpUnit.GrapHelpUnitUnit.FormatFloatE(vRoundaboutSupport.mRoundaboutLegs[ApproachId].mRoundaboutLanes[0].mVolumeToCapacity, 3);
                            }
                        }
                        finally
                        {
                            vRoundaboutSupport = null;
                        }
                    }
                    break;
            }
            vAllWaySupport = null;
            return vRes;
        }

        /// <summary>
        /// HCM 7th counterpart of GetHCM6thValue. The branch order and formatting rules are the
        /// same, and each lookup goes to mHCM7th and the 7th-edition support classes.
        /// </summary>
        private string GetHCM7thValue(TCNode @int, int ApproachId, GrapHelpUnit.DirectionEnum Direction, eTextType ValueCode, SynChildFormUnit.TChildForm NodeFormObj, HcmTypeCode eHcmType, int currentLaneCount)
        {
            string vRes = string.Empty;
            float vIntApproachDelay = 0f;
            HCM7thAWSCNodeEdit.THCM7thAWSCNodeForm vObj = new HCM7thAWSCNodeEdit.THCM7thAWSCNodeForm();
            int vNemaApp = 0;
            int vNemaMovement = 0;
            double vVolToCapacity = 0;
            HCM7thAWSCNodeEdit.HCM7thApproachInformationT pAppData = new HCM7thAWSCNodeEdit.HCM7thApproachInformationT();
            HCM7thAWSCNodeEdit.HCM7thApproachInformation currentApp = new HCM7thAWSCNodeEdit.HCM7thApproachInformation();
            HCM7thTWSCSupport.TwoWayHCM7thSupport vTwoWaySupport = new HCM7thTWSCSupport.TwoWayHCM7thSupport();
            HCM7thAWSCSupport.AllWayHCM7thSupport vAllWaySupport = new HCM7thAWSCSupport.AllWayHCM7thSupport();
            HCM7thRoundabout.HCM7th_SIM_HCM7thRoundabout vRoundaboutSupport = new HCM7thRoundabout.HCM7th_SIM_HCM7thRoundabout();

            vRes = "N/A";
            vTwoWaySupport = new HCM7thTWSCSupport.TwoWayHCM7thSupport();
            vAllWaySupport = new HCM7thAWSCSupport.AllWayHCM7thSupport();
            vObj = (HCM7thAWSCNodeEdit.THCM7thAWSCNodeForm)NodeFormObj;
            switch (eHcmType)
            {
                case HcmTypeCode.SIGNAL:
                    vNemaApp = ((SynNodeSUnit.TSSignal)@int).mHCM7th.ApproachMovementToNema(ApproachId, GrapHelpUnit.DirectionEnum.LN_THRU);
                    // The movement's NEMA number is used for the capacity test in the LOS branch;
                    // the approach's through number is used for the delay cap.
                    vNemaMovement = ((SynNodeSUnit.TSSignal)@int).mHCM7th.ApproachMovementToNema(ApproachId, Direction);
                    vIntApproachDelay = ((SynNodeSUnit.TSSignal)@int).mHCM7th.IntApproachDelay[1, vNemaApp];
                    if (ValueCode == eTextType.ttHCM7thDelay)
                    {
                        if (vIntApproachDelay * 10 > HCM7thTWSC.HCM7thTWSCUnit.HCM7th_MAX_APP_DELAY)
                        {
                            vRes = GrapHelpUnit.GrapHelpUnitUnit.formatDecL((int)System.Math.Round(HCM7thTWSC.HCM7thTWSCUnit.HCM7th_MAX_APP_DELAY / 10.0, System.MidpointRounding.ToEven), 2);
                        }
                        else
                        {
                            vRes = GrapHelpUnit.GrapHelpUnitUnit.formatDecL((int)System.Math.Round(Convert.ToDouble(((SynNodeSUnit.TSSignal)@int).mHCM7th.MovementControlDelay(ApproachId, Direction) * 10), System.MidpointRounding.ToEven), 1);
                        }
                    }
                    else if (ValueCode == eTextType.ttHCM7thLOS)
                    {
                        // Zero movement capacity yields "N/A" and takes precedence over the "F"
                        // from an approach delay above the cap.
                        if (((SynNodeSUnit.TSSignal)@int).mHCM7th.IntCapacityN[1, vNemaMovement] == 0)
                        {
                            vRes = "N/A";
                        }
                        else if (vIntApproachDelay * 10 > HCM7thTWSC.HCM7thTWSCUnit.HCM7th_MAX_APP_DELAY)
                        {
                            vRes = "F";
                        }
                        else
                        {
                            vRes = ((SynNodeSUnit.TSSignal)@int).mHCM7th.MovementLOS(ApproachId, Direction);
                        }
                    }
                    else if (ValueCode == eTextType.ttHCM7thVC)
                    {
                        vVolToCapacity = ((SynNodeSUnit.TSSignal)@int).mHCM7th.MovementVolumeToCapacity(ApproachId, Direction);
                        if (vVolToCapacity != 0)
                        {
                            vRes = GrapHelpUnit.GrapHelpUnitUnit.formatDecL((int)System.Math.Round(Convert.ToDouble(vVolToCapacity * 100), System.MidpointRounding.ToEven), 2);
                        }
                    }
                    break;
                case HcmTypeCode.TWSC:
                    // Two-way stop lookups take the form's TWSC input by reference, as in the
                    // 6th-edition helper.
                    pAppData = HCM7thTWSCSupport.TwoWayHCM7thSupport.GetCorrespondingApproach(ApproachId, ref vObj.HCMInPtrTWSC);
                    if (ValueCode == eTextType.ttHCM7thDelay)
                    {
                        vRes = HCM7thTWSCSupport.TwoWayHCM7thSupport.GetDataToBeDisplayedForCurrentLaneGroup(pAppData, currentLaneCount, Direction, 0, ref vObj.HCMInPtrTWSC, @int, ApproachId);
                    }
                    else if (ValueCode == eTextType.ttHCM7thLOS)
                    {
                        vRes = HCM7thTWSCSupport.TwoWayHCM7thSupport.GetDataToBeDisplayedForCurrentLaneGroup(pAppData, currentLaneCount, Direction, 1, ref vObj.HCMInPtrTWSC, @int, ApproachId);
                    }
                    else if (ValueCode == eTextType.ttHCM7thVC)
                    {
                        vRes = HCM7thTWSCSupport.TwoWayHCM7thSupport.GetDataToBeDisplayedForCurrentLaneGroup(pAppData, currentLaneCount, Direction, 2, ref vObj.HCMInPtrTWSC, @int, ApproachId);
                    }
                    break;
                case HcmTypeCode.AWSC:
                    currentApp = vAllWaySupport.GetCurrentApproach(@int, ApproachId, ref vObj.HCMInPtr);
                    if (ValueCode == eTextType.ttHCM7thDelay)
                    {
                        vRes = vAllWaySupport.GetDataToBeDisplayedForCurrentLane(currentApp, currentLaneCount, 0);
                    }
                    else if (ValueCode == eTextType.ttHCM7thLOS)
                    {
                        vRes = vAllWaySupport.GetDataToBeDisplayedForCurrentLane(currentApp, currentLaneCount, 1);
                    }
                    else if (ValueCode == eTextType.ttHCM7thVC)
                    {
                        vRes = vAllWaySupport.GetDataToBeDisplayedForCurrentLane(currentApp, currentLaneCount, 2);
                    }
                    break;
                case HcmTypeCode.ROUND_ABOUT:
                    vRes = string.Empty;
                    // Roundabout values are attached to the left-turn movement only.
                    if (Direction == GrapHelpUnit.DirectionEnum.LN_LEFT_TURN)
                    {
                        try
                        {

                            vRoundaboutSupport = new HCM7thRoundabout.HCM7th_SIM_HCM7thRoundabout();

                            // An unbound roundabout node gives the empty string, and no legs are
                            // computed.
                            if (vRoundaboutSupport.SetRoundaboutNode(@int.mNodeId) == false)
                            {
                                return vRes;
                            }
                            vRoundaboutSupport.CalculateLegs();
                            if (ValueCode == eTextType.ttHCM7thDelay)
                            {
                                vRes = GrapHelpUnit.GrapHelpUnitUnit.FormatFloatE(vRoundaboutSupport.mRoundaboutLegs[ApproachId].mApproachDelay, 1);
                            }
                            else if (ValueCode == eTextType.ttHCM7thLOS)
                            {
                                vRes = vRoundaboutSupport.mRoundaboutLegs[ApproachId].mApproachLOS;
                            }
                            else if (ValueCode == eTextType.ttHCM7thVC)
                            {
                                vRes = GrapHelpUnit.GrapHelpUnitUnit.FormatFloatE(vRoundaboutSupport.mRoundaboutLegs[ApproachId].mRoundaboutLanes[0].mVolumeToCapacity, 3);
                            }
                        }
                        finally
                        {
                            vRoundaboutSupport = null;
                        }
                    }
                    break;
            }
            vAllWaySupport = null;
            return vRes;
        }

        /// <summary>
        /// Computes mMapDiagramLength and mMapDiagramHeight in diagram units, and for text diagrams
        /// the top offset of each direction's row in mDirVolDiagramHeight. With no diagram type it
        /// returns and leaves the earlier size and rows unchanged.
        /// </summary>
        private void FindSize()  
        {
            int off, l;
            GrapHelpUnit.DirectionEnum lg;
            if (eTextType.ttNone == net.mMapDiagramType) {
                return;
            }
            mMapDiagramLength = 0;
            mMapDiagramHeight = 0;
            // Starting label width for text modes. The volume branch replaces it with the arrow
            // length.
            mMapDiagramLength = TextWidth("00");
            l = 0;
            TSLaneGroup tsLaneGroup;
            // Arrow mode: height is the sum of every lane's icon slot width, plus a gap of 4 ×
            // MapArrowScale after each lane group that has lanes. For example, two lanes 46 wide
            // at scale 7.2 give 92 + 28 = 120. The row table is not touched here.
            if (net.mMapDiagramType == eTextType.ttVolumes) {
                mMapDiagramLength = ArrowLength();
                SetOf<GrapHelpUnit.DirectionEnum> at;
                if (mVolDiagramApproach.mApproachNode is TCIntersection) {
                    for (lg = GrapHelpUnit.DirectionEnum.LN_U_TURN; lg <= GrapHelpUnit.DirectionEnum.LN_THRU_LEFT; lg++) {
                        // Lane groups are indexed by direction value; a null entry or one with
                        // zero lanes adds nothing.
                        tsLaneGroup = (TSLaneGroup)mVolDiagramApproach.lngrps[(int)lg];
                        if (tsLaneGroup != null && tsLaneGroup.mLaneGroupLanesNumber != 0) {
                            GrapHelpUnit.DirectionEnum shared1 = GrapHelpUnit.DirectionEnum.LN_NONE;
                            GrapHelpUnit.DirectionEnum shared2 = GrapHelpUnit.DirectionEnum.LN_NONE;
                            mVolDiagramApproach.GetShareDirections(tsLaneGroup.mLaneGroupDirection, ref shared1, ref shared2);
                            if (shared2 != GrapHelpUnit.DirectionEnum.LN_NONE) {
                                _  = mVolDiagramApproach.lngrps[(int)shared2].mIsSharedBySettings;
                            }
                            if (shared1 != GrapHelpUnit.DirectionEnum.LN_NONE) {
                                _ = mVolDiagramApproach.lngrps[(int)shared1].mIsSharedBySettings;
                            }
                            for (off = 0; off <= tsLaneGroup.mLaneGroupLanesNumber - 1; off++) {
                                // One lane-use set per lane, the same sets DrawVolDiagram uses, so
                                // the stacked widths match the drawn icons.
                                at = VolDiagramUnitUnit.GetLaneUse(mVolDiagramApproach, lg, off);
                                mMapDiagramHeight += ArrowWidth(at);
                            }
                            mMapDiagramHeight += (int)(4 * MapArrowScale());
                        }
                    }
                }
                else {
                    // On an approach that isn't at an intersection, each main lane of the link
                    // gets a through-only slot.
                    mMapDiagramLength = ArrowLength();
                    for (off = 0; off <= ((TCNode)mVolDiagramApproach.mApproachNode).GetLinkMainLanesNumber(mVolDiagramApproach.mApproachId, false) - 1; off++) {
                        at = new SetOf<GrapHelpUnit.DirectionEnum> { GrapHelpUnit.DirectionEnum.LN_THRU  };
                        mMapDiagramHeight += ArrowWidth(at);
                    }
                    mMapDiagramHeight += (int)(4 * MapArrowScale());
                }
            }
            else {
                // Text mode: each direction first gets -9999, meaning it has no row. A direction
                // that passes its case's filter gets the running height as its row offset, and the
                // height then grows by one text height. For example, at height 50 with only left
                // and through rows, left sits at 0, through at 50, and the total is 100.
                for (lg = GrapHelpUnit.DirectionEnum.LN_U_TURN; lg <= GrapHelpUnit.DirectionEnum.LN_THRU_LEFT; lg++) {
                    mDirVolDiagramHeight[(int)lg] = -9999;
                    tsLaneGroup = (TSLaneGroup)mVolDiagramApproach.lngrps[(int)lg];
                    if (tsLaneGroup != null) {
                        switch (net.mMapDiagramType) {
                            case eTextType.ttVolumes:
                                l = tsLaneGroup.GetVolSpec(new SetOf<GrapHelpUnit.sVolAdjustsEnum> { GrapHelpUnit.sVolAdjustsEnum.VOL_ADJ_GROWTH  });
                                if (l == 0 && !mVolDiagramApproach.IsLaned(lg)) {
                                    continue;
                                }
                                break;
                            // v/c and delay rows exist only at intersections. Signal lane groups
                            // need a non-zero total volume, and other lane groups a non-zero
                            // lane-group volume.
                            case eTextType.ttVC:
                            case eTextType.ttDelay:
                                if (!(net.NetNode(tsLaneGroup.mLaneGroupNodeId) is TCIntersection)) {
                                    continue;
                                }
                                if ((net.NetNode(tsLaneGroup.mLaneGroupNodeId) as TCSignal) != null) {
                                    if (tsLaneGroup.laneGroupScenario.mLGTotalVolume == 0) {
                                        continue;
                                    }
                                }
                                else if (tsLaneGroup.laneGroupScenario.mLaneGroupVolume == 0) {
                                    continue;
                                }
                                // Widens the label estimate to five characters for numeric
                                // results.
                                mMapDiagramLength = TextWidth("00.00");
                                break;
                            // LOS rows use the same intersection and volume filters as v/c and
                            // delay, with a one-letter width.
                            case eTextType.ttLOS:
                                if (!(net.NetNode(tsLaneGroup.mLaneGroupNodeId) is TCIntersection)) {
                                    continue;
                                }
                                if ((net.NetNode(tsLaneGroup.mLaneGroupNodeId) as TCSignal) != null) {
                                    if (tsLaneGroup.laneGroupScenario.mLGTotalVolume == 0) {
                                        continue;
                                    }
                                }
                                else if (tsLaneGroup.laneGroupScenario.mLaneGroupVolume == 0) {
                                    continue;
                                }
                                mMapDiagramLength = TextWidth("A");
                                break;
                            // Timing and phase rows at signals appear only for lane groups with
                            // independent phasing. At unsignalized nodes only the approach's prime
                            // direction gets a row.
                            case eTextType.ttGreen:
                            case eTextType.ttYellow:
                            case eTextType.ttSplit:
                            case eTextType.ttPhase:
                                if (net.mMapDiagramType == eTextType.ttPhase) {
                                    mMapDiagramLength = TextWidth("4.(7)");
                                }
                                else {
                                    mMapDiagramLength = TextWidth("000.0");
                                }
                                if (net.NetNode(tsLaneGroup.mLaneGroupNodeId) is TCSignal) {
                                    if (!independentPhase(lg)) {
                                        continue;
                                    }
                                }
                                else if (net.NetNode(tsLaneGroup.mLaneGroupNodeId) is TCUnsig && mVolDiagramApproach.FindPrimeDirection() != lg) {
                                    continue;
                                }
                                break;
                            // HCM LOS labels are sized for "N/A", the widest string the helpers
                            // return for LOS.
                            case eTextType.ttHCM6thLOS:
                            case eTextType.ttHCM2010LOS:
                            case eTextType.ttHCM7thLOS:
                                mMapDiagramLength = TextWidth("N/A");
                                break;
                            default:
                                mMapDiagramLength = TextWidth("00.00");
                                break;
                        }
                        // Records the row's top offset before the height grows, so the first row
                        // sits at 0.
                        mDirVolDiagramHeight[(int)lg] = mMapDiagramHeight;
                        mMapDiagramHeight += VolDiagramTextHeight();
                        // l is set only in the volume case, so in other modes this compares with
                        // the width of dStr(0).
                        mMapDiagramLength = System.Math.Max(mMapDiagramLength, TextWidth(GrapHelpUnit.GrapHelpUnitUnit.dStr(l)));
                    }
                }
            }
            // Keeps at least one text height, so a diagram with no rows still has a drawable
            // background and hit area.
            mMapDiagramHeight = System.Math.Max(mMapDiagramHeight, VolDiagramTextHeight());
            // Arrow length is added because labels are drawn starting one arrow length along,
            // after the movement arrow.
            mMapDiagramLength = mMapDiagramLength + ArrowLength() + 2 * BorderLength();
            mMapDiagramHeight += 2 * BorderLength();
        }
        /// <summary>
        /// Places one lane icon for direction at centre offset wid, in diagram units. Per-icon
        /// combine offsets in X and Y shift it, so the icons of a shared lane overlap in one
        /// combined symbol. MapArrowScale is used, and the divisor is 1020 as in
        /// DrawVolDiagramArrow.
        /// </summary>
        private void DrawArrowPart(DXFUnit.SIM_Scene img, dxfEntsUnit.DLayer lay, GrapHelpUnit.DirectionEnum direction, int angle, int wid) {
            linecalc6.StationInfo si = new linecalc6.StationInfo();
            double arrowScale =  MapArrowScale();
            // Icon tables are indexed by enum value minus one.
            int dir = (byte)direction - 1;
            si.station = mVolDiagramSetBackDr + AdditionalClasses.DelphiFunctions.MulDiv(BorderLength() + (int)(arrowScale * (2 - GrapHelpUnit.GrapHelpUnitUnit.MapLaneIconCombineOffsetsY[dir])), mVolDiagramScaleDr, 1020);
            si.offset = mVolDiagramOffsetDr - AdditionalClasses.DelphiFunctions.MulDiv(BorderLength() + wid - (int)(arrowScale * (GrapHelpUnit.GrapHelpUnitUnit.MapLaneIconCombineOffsetsX[dir] - 1)), mVolDiagramScaleDr, 1020);
            linecalc6.PointInfo pi = new linecalc6.PointInfo();
            linecalc6.linecalc6Unit.StationOffsetToPoint(mVolDiagramLineInfo, si, ref pi);
            System.Windows.Media.PathGeometry path = GrapHelpUnit.GrapHelpUnitUnit.MapLaneIcons[(byte)direction - 1].Clone();
            img.AddPath(lay, -2, path, arrowScale, angle, pi);
        }
        /// <summary>
        /// Tells whether a lane group's phasing differs enough from the prime direction to get its
        /// own timing row. It is false for a missing approach or lane group, an unphaseable
        /// direction, or no protected and no permitted phase. The prime direction itself is always
        /// true. A group with only a permitted phase is false when that phase equals the prime
        /// group's protected or permitted phase. A group with a protected phase is false only when
        /// both its permitted and protected phases equal the prime group's.
        /// </summary>
        private bool independentPhase(GrapHelpUnit.DirectionEnum Direction) {
            bool vRes = false;
            TCLaneGroup vLG;
            GrapHelpUnit.DirectionEnum primDir = GrapHelpUnit.DirectionEnum.LN_NONE;
            vRes = false;
            if (mVolDiagramApproach == null) {
                return vRes;
            }
            vLG = (TCLaneGroup)mVolDiagramApproach.lngrps[(int)Direction];
            if (vLG == null || !mVolDiagramApproach.IsPhaseable(Direction)) {
                return vRes;
            }
            if (vLG.PhaseId(GrapHelpUnit.SIM_ProtPermPhaseType.SIM_PROTECTED) == 0 && vLG.PhaseId(GrapHelpUnit.SIM_ProtPermPhaseType.SIM_PERMITTED) == 0) {
                return vRes;
            }
            primDir = vLG.LaneGroupApproach().FindPrimeDirection();
            if (primDir != vLG.mLaneGroupDirection) {
                if (vLG.PhaseId(GrapHelpUnit.SIM_ProtPermPhaseType.SIM_PROTECTED) == 0) {
                    if (ApproachUnitUnit.EqualPhases(vLG, GrapHelpUnit.SIM_ProtPermPhaseType.SIM_PERMITTED, vLG.LaneGroupApproach().lngrps[(int)primDir], GrapHelpUnit.SIM_ProtPermPhaseType.SIM_PROTECTED) || ApproachUnitUnit.EqualPhases(vLG, GrapHelpUnit.SIM_ProtPermPhaseType.SIM_PERMITTED, vLG.LaneGroupApproach().lngrps[(int)primDir], GrapHelpUnit.SIM_ProtPermPhaseType.SIM_PERMITTED)) {
                        return vRes;
                    }
                }
                else if (ApproachUnitUnit.EqualPhases(vLG, GrapHelpUnit.SIM_ProtPermPhaseType.SIM_PERMITTED, vLG.LaneGroupApproach().lngrps[(int)primDir], GrapHelpUnit.SIM_ProtPermPhaseType.SIM_PERMITTED) && ApproachUnitUnit.EqualPhases(vLG, GrapHelpUnit.SIM_ProtPermPhaseType.SIM_PROTECTED, vLG.LaneGroupApproach().lngrps[(int)primDir], GrapHelpUnit.SIM_ProtPermPhaseType.SIM_PROTECTED)) {
                    return vRes;
                }
            }
            vRes = true;
            return vRes;
        }

        /// <summary>
        /// The scale starts at -1000, which reverses the sign of every scaled station and offset
        /// step until FindSpaceAndScale sets a positive scale. The set-back and offset start at
        /// zero.
        /// </summary>
        public TVolDiagram(TCApproach a_owner, TCNetwork a_net) {
            net = a_net;
            mVolDiagramApproach = a_owner;
            mVolDiagramSetBackDr = 0;
            mVolDiagramOffsetDr = 0;
            mVolDiagramScaleDr = -1000;
        }
        /// <summary>
        /// Draws a white filled quadrilateral around the text row of lg as a highlight. The world
        /// extents and output divisor are set to ten times those of wi before drawing.
        /// </summary>
        public void ShowHotSpot(GrapHelpUnit.DirectionEnum lg, linecalc6.WorldInfo wi) {
            linecalc6.WorldInfo w;
            linecalc6.StationInfo s = new linecalc6.StationInfo();
            linecalc6.PointInfo[] pts = new linecalc6.PointInfo[4];
            int pixels = 0;
            w = wi;
            w.mWorldToOutputDiv = wi.mWorldToOutputDiv * 10;
            w.mWorldLeft = (int)System.Math.Round(Convert.ToDouble(wi.mWorldLeft * 10), System.MidpointRounding.ToEven);
            w.mWorldRight = (int)System.Math.Round(Convert.ToDouble(wi.mWorldRight * 10), System.MidpointRounding.ToEven);
            w.mWorldTop = (int)System.Math.Round(Convert.ToDouble(wi.mWorldTop * 10), System.MidpointRounding.ToEven);
            w.mWorldBottom = (int)System.Math.Round(Convert.ToDouble(wi.mWorldBottom * 10), System.MidpointRounding.ToEven);
            w.mWorldOutputHandle.brush = System.Windows.Media.Brushes.White;
            w.mWorldOutputHandle.pen = null;
            // Margin of one twelfth of the text height around the row. For example, 50 gives 4.
            pixels = VolDiagramTextHeight() / 12;
            s.station = mVolDiagramSetBackDr + AdditionalClasses.DelphiFunctions.MulDiv(BorderLength() - pixels, mVolDiagramScaleDr, 1000);
            // A direction without a row (-9999) is clamped to 0, so the highlight falls on the top
            // row.
            s.offset = mVolDiagramOffsetDr - AdditionalClasses.DelphiFunctions.MulDiv(BorderLength() + System.Math.Max(0, mDirVolDiagramHeight[(int)lg]) - pixels, mVolDiagramScaleDr, 1000);
            // The corners are built in order: near-top, near-bottom, far-bottom, far-top. Only the
            // field that changes is reassigned between points, so the polygon closes in order.
            linecalc6.linecalc6Unit.StationOffsetToPoint(mVolDiagramLineInfo, s, ref pts[0]);
            s.offset = mVolDiagramOffsetDr - AdditionalClasses.DelphiFunctions.MulDiv(BorderLength() + System.Math.Max(0, mDirVolDiagramHeight[(int)lg]) + VolDiagramTextHeight() + pixels, mVolDiagramScaleDr, 1000);
            linecalc6.linecalc6Unit.StationOffsetToPoint(mVolDiagramLineInfo, s, ref pts[1]);
            s.station = mVolDiagramSetBackDr + AdditionalClasses.DelphiFunctions.MulDiv(mMapDiagramLength - BorderLength() + pixels, mVolDiagramScaleDr, 1000);
            linecalc6.linecalc6Unit.StationOffsetToPoint(mVolDiagramLineInfo, s, ref pts[2]);
            s.offset = mVolDiagramOffsetDr - AdditionalClasses.DelphiFunctions.MulDiv(BorderLength() + System.Math.Max(0, mDirVolDiagramHeight[(int)lg]) - pixels, mVolDiagramScaleDr, 1000);
            linecalc6.linecalc6Unit.StationOffsetToPoint(mVolDiagramLineInfo, s, ref pts[3]);
            linecalc6.linecalc6Unit.DrawWorldPolygon(w, ref pts);
        }
        /// <summary>
        /// Fills the four corners of the whole diagram on line li, with offset as the base edge:
        /// near-base, far-base, far-top, near-top. pts must hold at least four points.
        /// </summary>
        public void GetVolDiagramPolygon(linecalc6.LineInfo li, int offset, ref linecalc6.PointInfo[] pts) {
            linecalc6.StationInfo s = new linecalc6.StationInfo();
            s.station = mVolDiagramSetBackDr + AdditionalClasses.DelphiFunctions.MulDiv(BorderLength(), mVolDiagramScaleDr, 1000);
            s.offset = offset - AdditionalClasses.DelphiFunctions.MulDiv(BorderLength(), mVolDiagramScaleDr, 1000);
            linecalc6.linecalc6Unit.StationOffsetToPoint(li, s, ref pts[0]);
            s.station = mVolDiagramSetBackDr + AdditionalClasses.DelphiFunctions.MulDiv(mMapDiagramLength - BorderLength(), mVolDiagramScaleDr, 1000);
            linecalc6.linecalc6Unit.StationOffsetToPoint(li, s, ref pts[1]);
            s.offset = offset - AdditionalClasses.DelphiFunctions.MulDiv(mMapDiagramHeight - BorderLength(), mVolDiagramScaleDr, 1000);
            linecalc6.linecalc6Unit.StationOffsetToPoint(li, s, ref pts[2]);
            s.station = mVolDiagramSetBackDr + AdditionalClasses.DelphiFunctions.MulDiv(BorderLength(), mVolDiagramScaleDr, 1000);
            linecalc6.linecalc6Unit.StationOffsetToPoint(li, s, ref pts[3]);
        }
        /// <summary>
        /// Rebinds the diagram to a new line and recomputes its size. The offset is computed after
        /// FindSize because it depends on the new height.
        /// </summary>
        public void SetVolDiagramPosition(linecalc6.LineInfo vol_diagram_li, bool is_reverse, bool is_switched) {
            mVolDiagramLineInfo = vol_diagram_li;
            FindSize();
            mVolDiagramOffsetDr = GetVolDiagramOffsetDr(is_reverse, is_switched);
        }
        /// <summary>
        /// A switched diagram moves its base edge by the full diagram height; otherwise the base
        /// edge stays on the line.
        /// </summary>
        public int GetVolDiagramOffsetDr(bool is_reverse, bool is_switched) {
            int vRes = 0;
            if (is_switched) {
                vRes = -mMapDiagramHeight;
            }
            else {
                vRes = 0;
            }
            return vRes;
        }
        public TCApproach GetApp() {
            return mVolDiagramApproach;
        }
        /// <summary>
        /// Automatic placement. It rebuilds the reference line from the link outline and picks a
        /// set-back that keeps the diagram clear of the crossing approach. It resets the offset and
        /// manual-move flag, and shrinks the scale when the available length is shorter than the
        /// diagram.
        /// </summary>
        public void FindSpaceAndScale() {
            int secondaryAppLength;
            int aid;
            int vectorLength = 0;
            LinkUnit.TLink l;
            linecalc6.StationInfo si = new linecalc6.StationInfo(), nsi = new linecalc6.StationInfo();
            linecalc6.PointInfo npi = new linecalc6.PointInfo();
            linecalc6.LineInfo li, primLi = new linecalc6.LineInfo();
            int len = 0;
            // Size must be known first, because the far-edge line and the scale both use the
            // diagram height and length.
            FindSize();
            mVolDiagramApproach.GetApproachNodesLine(ref mVolDiagramLineInfo);
            secondaryAppLength = 0;
            // The destination node supplies the primary crossing line primLi and vectorLength. It
            // may also adjust the reference line, which is then replaced by two outline points of
            // the link.
            NetManagerUnit.NetManagerUnitUnit.gNetManager.mNodes[mVolDiagramApproach.mAppDestinNodeId].GetDiagramVectors(mVolDiagramApproach.mApproachId, ref mVolDiagramLineInfo, ref primLi, ref vectorLength);
            l = NetManagerUnit.NetManagerUnitUnit.gNetManager.mNodes[mVolDiagramApproach.mAppDestinNodeId].mNodeLinks[mVolDiagramApproach.mApproachId];
            mVolDiagramLineInfo.p1 = l.mOutlinePnts[5];
            mVolDiagramLineInfo.p2 = l.mOutlinePnts[2];
            linecalc6.linecalc6Unit.CalcLineInfo(ref mVolDiagramLineInfo);
            len = mVolDiagramLineInfo.length;
            li = mVolDiagramLineInfo;
            // The line offset by the diagram height is the diagram's far edge. If that edge
            // crosses primLi ahead of primLi's start, the set-back becomes the crossing station on
            // the edge. It is clamped to at least 0 and at most len*10/2; for example, a length of
            // 400 caps it at 2000.
            linecalc6.linecalc6Unit.OffsetLine(ref li, -mMapDiagramHeight);
            linecalc6.linecalc6Unit.CalcLineInfo(ref li);
            if(linecalc6.linecalc6Unit.CrossLines(li, primLi, ref npi)) {
                linecalc6.linecalc6Unit.PointToStationOffset(li, npi, ref nsi);
                linecalc6.linecalc6Unit.PointToStationOffset(primLi, npi, ref si);
                if (si.station > 0) {
                    secondaryAppLength = System.Math.Max(0, nsi.station);
                    secondaryAppLength = System.Math.Min(secondaryAppLength, len * 10 / 2);
                }
            }

            // Unsignalized approaches with stop or yield control ignore the crossing result and
            // use twice gMinCurveRad, under the same cap.
            if (mVolDiagramApproach.mApproachNode is TCUnsig && mVolDiagramApproach.approachScenario.mApproachUnsigType != CommonEnumerations.SIM_UnsigAproachType.UNSIGNAL_NONE) {
                secondaryAppLength = System.Math.Max(0, CommonConstants.CommonConstantsUnit.gMinCurveRad * 2);
                secondaryAppLength = System.Math.Min(secondaryAppLength, len * 10 / 2);
            }
            // A right-hand neighbour approach that leads to a real intersection (not a bend) and
            // has a vector shorter than twice the diagram length pushes the diagram further along
            // by 2.5 text heights. For example, 50 adds 125.
            aid = ((TCNode)mVolDiagramApproach.mApproachNode).FindNeighborApproachId(mVolDiagramApproach.mApproachId, GrapHelpUnit.SIM_LeftRightTypeEnum.SIM_RIGHT);
            if (aid != mVolDiagramApproach.mApproachId && net.NetNode(((TCNode)mVolDiagramApproach.mApproachNode).GetAdjacentNodeId(aid)).IsIntersectionOrBend() && !net.NetNode(((TCNode)mVolDiagramApproach.mApproachNode).GetAdjacentNodeId(aid)).IsBend() && vectorLength < mMapDiagramLength * 2) {
                secondaryAppLength = (int)System.Math.Round(Convert.ToDouble(secondaryAppLength + VolDiagramTextHeight() * 2.5), System.MidpointRounding.ToEven);
            }

            // Automatic placement clears any manual move, so DrawVolDiagram draws no leader line
            // afterwards.
            mVolDiagramOffsetDr = 0;
            mVolDiagramSetBackDr = secondaryAppLength;
            mVolDiagramScaleDr = 1000;
            mVolDiagramApproach.bvolDiagMoved = false;
            // Available length: beyond a node that is neither an intersection nor a bend, it is
            // set to the diagram length, so no shrinking occurs. Beyond an intersection, 80
            // percent of the link line is used. Beyond a bend, the full line is used.
            if (!net.NetNode(mVolDiagramApproach.mAppSourceNodeId).IsIntersectionOrBend()) {
                len = mMapDiagramLength;
            }
            else if (net.NetNode(mVolDiagramApproach.mAppSourceNodeId) as TCIntersection != null) {
                len = len * 8 / 10;
            }
            // Shrinks the scale to fit, with the available length floored at 50 and the scale at
            // 700. For example, 300 against 400 gives 750, while 200 gives 500, which becomes 700.
            if (len < mMapDiagramLength) {
                if (len < 50) {
                    len = 50;
                }
                mVolDiagramScaleDr = System.Math.Max(700, AdditionalClasses.DelphiFunctions.MulDiv(len, 1000, mMapDiagramLength));
            }

        }
        /// <summary>
        /// Copies the diagram state from src through FieldsMove, bounded by mVolDiagramLineInfo and
        /// endData.
        /// </summary>
        public void Assign(TVolDiagram src) {
            {
                DelphiFunctions.FieldsMove(this, src, nameof(mVolDiagramLineInfo), nameof(endData));
            }
        }
        /// <summary>
        /// Reports whether pt lies on a text row and, if so, which direction's row; lg is set to
        /// LN_NONE first. The point is turned into a station and offset on the reference line and
        /// scaled back into diagram units. It must fall inside the diagram before rows are checked.
        /// </summary>
        public bool HitTest(linecalc6.PointInfo pt, ref GrapHelpUnit.DirectionEnum lg) {
            bool vRes = false;
            GrapHelpUnit.DirectionEnum i;
            int offset, setback;
            linecalc6.StationInfo s = new linecalc6.StationInfo();


            vRes = false;
            lg = GrapHelpUnit.DirectionEnum.LN_NONE;
            if (!DiagramActive()) {
                return vRes;
            }
            linecalc6.linecalc6Unit.PointToStationOffset(mVolDiagramLineInfo, pt, ref s);
            // Inverse of the drawing transform: (station − set-back) × 1000 / scale. This only
            // works while the scale is non-zero, which every assignment in this class keeps.
            setback = DelphiFunctions.MulDiv(s.station - mVolDiagramSetBackDr, 1000, mVolDiagramScaleDr) - BorderLength();
            offset = DelphiFunctions.MulDiv(-s.offset + mVolDiagramOffsetDr, 1000, mVolDiagramScaleDr) - BorderLength();
            if (setback >= 0 && setback <= mMapDiagramLength - BorderLength() * 2 && offset >= 0 && offset <= mMapDiagramHeight - BorderLength() * 2) {
                for (i = GrapHelpUnit.DirectionEnum.LN_U_TURN; i <= GrapHelpUnit.DirectionEnum.LN_THRU_LEFT; i++) {
                    // A row matches when the offset is within half a text height plus one of its
                    // centre. For example, at height 50 a row at 50 matches offsets 49 to 101.
                    // Ranges of neighbouring rows touch, and the later direction in the loop wins.
                    if (mDirVolDiagramHeight[(int)i] >= 0 && System.Math.Abs(offset - (mDirVolDiagramHeight[(int)i] + VolDiagramTextHeight() / 2)) <= VolDiagramTextHeight() / 2 + 1) {
                        vRes = true;
                        lg = i;
                    }
                }
            }
            return vRes;
        }
        private delegate int DrawVolDiagramArrow_PointCalc(int coord);
        /// <summary>
        /// Top offset in diagram units of each direction's text row, indexed by enum value, or
        /// -9999 when the direction has no row. Only FindSize's text branch writes it;
        /// DrawVolDiagram, HitTest and ShowHotSpot read it.
        /// </summary>
        internal int[] mDirVolDiagramHeight = new int[7];
        private delegate void DrawVolDiagram_DrawMovementData(GrapHelpUnit.DirectionEnum dir);
        /// <summary>
        /// Draws the diagram into the scene: an optional background, then lane icons in volume
        /// mode, or text plus movement arrows per row in the other modes. If the diagram was moved
        /// by hand, a leader line back to the line start follows. In text modes each case sets strn
        /// and falls through to DrawMovementData for the row. The flow and HCM cases draw per
        /// movement themselves and skip that final call.
        /// </summary>
        public void DrawVolDiagram(DXFUnit.SIM_Scene scene, dxfEntsUnit.DLayer diagram_layer, DXFUnit.SIM_ListItem diagram_text_style, dxfEntsUnit.DLayer background_layer, bool draw_background) {
            linecalc6.StationInfo si = new linecalc6.StationInfo();
            linecalc6.PointInfo pi = new linecalc6.PointInfo(), follow_out = new linecalc6.PointInfo();
            bool left_moved = false, right_moved = false;
            GrapHelpUnit.DirectionEnum primed_dir = GrapHelpUnit.DirectionEnum.LN_NONE;
            GrapHelpUnit.DirectionEnum i;
            GrapHelpUnit.DirectionEnum ii;
            int len;
            int lenh;
            int stepsyn;
            int angle_degree = 0;
            string strn = string.Empty;
            linecalc6.PointInfo[] vol_diagram_pts = new linecalc6.PointInfo[4];
            GrapHelpUnit.SIM_ProtPermPhaseType ppp;
            SynApproachsUnit.DelayInfo di = new SynApproachsUnit.DelayInfo();
            double dDel = 0;
            SynGreenFlowPatternUnit.TGreenFlowPattern pGreenFlowPatternForLane;
            TCNode pNode;
            TSLaneGroup tsLaneGroup;
            HCM2010AWSCNodeEdit.THCM2010AWSCNodeForm HCM2010Node = null;
            HCM6thAWSCNodeEdit.THCM6thAWSCNodeForm HCM6thNode = null;
            HCM7thAWSCNodeEdit.THCM7thAWSCNodeForm HCM7thNode = null;
            HcmTypeCode eHcmType = HcmTypeCode.NON_COMPLIANT;
            int currentLaneCount = 0;

            // Draws the current strn in the row of dir and the movement arrow beside it. The
            // closure shares si, pi, angle_degree and strn with the loop, so callers must set strn
            // before each call.
            DrawVolDiagram_DrawMovementData DrawMovementData = (dir) => {
                si.offset = mVolDiagramOffsetDr - AdditionalClasses.DelphiFunctions.MulDiv(BorderLength() + mDirVolDiagramHeight[(int)primed_dir], mVolDiagramScaleDr, 1000);
                si.station = mVolDiagramSetBackDr + AdditionalClasses.DelphiFunctions.MulDiv(ArrowLength() + BorderLength(), mVolDiagramScaleDr, 1000);
                angle_degree = linecalc6.linecalc6Unit.LineAngle(mVolDiagramLineInfo);
                int angle_hcm = angle_degree;
                // Text angle is 90 minus the line angle, brought into range. An angle inside (90,
                // 270) is turned by 180 and takes alignment code 32 instead of 34. For example,
                // 200 becomes 20.
                angle_degree = -angle_degree + 90;
                angle_degree = GrapHelpUnit.GrapHelpUnitUnit.ModulateToBottom(angle_degree, 360);
                var nAlign = 0;
                if (angle_degree > 90 && angle_degree < 270) {
                    nAlign = 32;
                    angle_degree = angle_degree - 180;
                }
                else {
                    nAlign = 34;
                }
                // The text anchor is the vertical centre of the row, one arrow length along from
                // the diagram start.
                si.offset = mVolDiagramOffsetDr - AdditionalClasses.DelphiFunctions.MulDiv(BorderLength() + mDirVolDiagramHeight[(int)dir] + VolDiagramTextHeight() / 2, mVolDiagramScaleDr, 1000);
                linecalc6.linecalc6Unit.StationOffsetToPoint(mVolDiagramLineInfo, si, ref pi);
                // Text size follows the scale: at height 50 and scale 1000, MulDiv(50, 11000,
                // 10000) gives 55, which is 1.1 text heights.
                scene.AddText(diagram_layer, diagram_text_style, -2, pi, angle_degree, strn, AdditionalClasses.DelphiFunctions.MulDiv(VolDiagramTextHeight(), 11 * Math.Abs(mVolDiagramScaleDr), 10000), nAlign, System.Windows.Media.Colors.Transparent);
                // The arrow uses the raw line angle, not the text angle, and is centred on the
                // row.
                DrawVolDiagramArrow(scene, diagram_layer, dir, angle_hcm, mDirVolDiagramHeight[(int)dir] + VolDiagramTextHeight() / 2);
                return;
            };

            if (!DiagramActive())
                return;
            if (draw_background) {
                GetVolDiagramPolygon(mVolDiagramLineInfo, mVolDiagramOffsetDr, ref vol_diagram_pts);
                // The background is the full diagram rectangle from GetVolDiagramPolygon.
                scene.AddBackgroundPolygon(background_layer, -2, vol_diagram_pts, 4);
            }

            // Volume mode: lanes are stacked across the diagram. Half a slot is added before and
            // after each icon, so it is centred in its slot. For example, slots 46 wide give
            // centres at 23 and 69. Every movement in a lane's use set is drawn at the same centre
            // and combined by the icon offsets.
            if (net.mMapDiagramType == eTextType.ttVolumes) {
                len = 0;
                stepsyn = linecalc6.linecalc6Unit.LineAngle(mVolDiagramLineInfo);
                if (mVolDiagramApproach.mApproachNode is TCIntersection) {
                    for (i = GrapHelpUnit.DirectionEnum.LN_U_TURN; i <= GrapHelpUnit.DirectionEnum.LN_THRU_LEFT; i++) {
                        tsLaneGroup = (TSLaneGroup)mVolDiagramApproach.lngrps[(int)i];
                        if (tsLaneGroup != null && tsLaneGroup.mLaneGroupLanesNumber != 0) {
                            for (lenh = 0; lenh <= tsLaneGroup.mLaneGroupLanesNumber - 1; lenh++) {
                                var at = VolDiagramUnitUnit.GetLaneUse(mVolDiagramApproach, i, lenh);
                                var ee = ArrowWidth(at) / 2;
                                len += ee;
                                for (ii = GrapHelpUnit.DirectionEnum.LN_U_TURN; ii <= GrapHelpUnit.DirectionEnum.LN_THRU_LEFT; ii++) {
                                    if (at.Contains(ii)) {
                                        DrawArrowPart(scene, diagram_layer, ii, stepsyn, len);
                                    }
                                }
                                len += ee;
                            }
                        }
                    }
                }
                else {
                    for (lenh = 0; lenh <= ((TCNode)mVolDiagramApproach.mApproachNode).GetLinkMainLanesNumber(mVolDiagramApproach.mApproachId, false) - 1; lenh++) {
                        var at = new SetOf<GrapHelpUnit.DirectionEnum> { GrapHelpUnit.DirectionEnum.LN_THRU  };
                        var ee = ArrowWidth(at) / 2;
                        len += ee;
                        DrawArrowPart(scene, diagram_layer, GrapHelpUnit.DirectionEnum.LN_THRU, stepsyn, len);
                        len += ee;
                    }
                }
            }
            else if (net.mMapDiagramType != eTextType.ttNone) {
                // Text modes: for HCM types the matching form object is built once per draw. The
                // same call sets eHcmType, which every later HCM case checks.
                pNode = (TCNode)mVolDiagramApproach.mApproachNode;
                if(new[] {eTextType.ttHCM2010Delay, eTextType.ttHCM2010LOS, eTextType.ttHCM2010VC}.Contains(net.mMapDiagramType)) {
                    HCM2010Node = (HCM2010AWSCNodeEdit.THCM2010AWSCNodeForm)VolDiagramUnitUnit.FillHCM2010Data(pNode,ref eHcmType);
                }
                if(new[] { eTextType.ttHCM6thDelay, eTextType.ttHCM6thLOS, eTextType.ttHCM6thVC }.Contains(net.mMapDiagramType)) {
                    HCM6thNode = (HCM6thAWSCNodeEdit.THCM6thAWSCNodeForm)VolDiagramUnitUnit.FillHCM6thData(pNode,ref eHcmType);
                }
                if (new[] { eTextType.ttHCM7thDelay, eTextType.ttHCM7thLOS, eTextType.ttHCM7thVC }.Contains(net.mMapDiagramType)) {
                    HCM7thNode = (HCM7thAWSCNodeEdit.THCM7thAWSCNodeForm)VolDiagramUnitUnit.FillHCM7thData(pNode, ref eHcmType);
                }
                for (primed_dir = GrapHelpUnit.DirectionEnum.LN_U_TURN; primed_dir <= GrapHelpUnit.DirectionEnum.LN_THRU_LEFT; primed_dir++) {
                    // Only directions with a row from FindSize and an existing lane group are
                    // drawn.
                    if (mDirVolDiagramHeight[(int)primed_dir] >= 0 && mVolDiagramApproach.lngrps[(int)primed_dir] != null) {
                        switch (net.mMapDiagramType) {
                            case eTextType.ttVolumes: //VOLUMES;
                                strn = GrapHelpUnit.GrapHelpUnitUnit.dStr(mVolDiagramApproach.lngrps[(int)primed_dir].GetVolSpec(new SetOf<GrapHelpUnit.sVolAdjustsEnum> { GrapHelpUnit.sVolAdjustsEnum.VOL_ADJ_GROWTH  }));
                                break;
                            // Flow mode labels each movement of each lane with the future adjusted
                            // flow rate of that movement's lane group. continue skips the
                            // row-level draw.
                            case eTextType.ttFlow:
                                tsLaneGroup = (TSLaneGroup)mVolDiagramApproach.lngrps[(int)primed_dir];
                                if (tsLaneGroup == null || tsLaneGroup.mLaneGroupLanesNumber == 0) {
                                    continue;
                                }
                                for (lenh = 0; lenh <= tsLaneGroup.mLaneGroupLanesNumber - 1; lenh++) {
                                    var at = VolDiagramUnitUnit.GetLaneUse(mVolDiagramApproach, primed_dir, lenh);
                                    for (ii = GrapHelpUnit.DirectionEnum.LN_U_TURN; ii <= GrapHelpUnit.DirectionEnum.LN_THRU_LEFT; ii++) {
                                        if (at.Contains(ii)) {
                                            strn = Convert.ToString(SynTIAIntegrationDM.SynTIAIntegrationDMUnit.GetFutureAdjustedFlowRate(mVolDiagramApproach.lngrps[(int)ii]));
                                            DrawMovementData(ii);
                                        }
                                    }
                                }
                                continue;
                            // Lanes mode draws an empty label, so only the movement arrow appears.
                            case eTextType.ttLanes:
                                strn = string.Empty;
                                break;
                            case eTextType.ttGreen:
                            case eTextType.ttYellow:
                            case eTextType.ttSplit:
                                // Green, yellow and split build the lane group's flow pattern and
                                // show its begin pulse, end pulse or total, formatted by
                                // formatDec10. Only signal nodes set strn here.
                                if (mVolDiagramApproach.mApproachNode is TCSignal) {
                                    pGreenFlowPatternForLane = new SynGreenFlowPatternUnit.TGreenFlowPattern();
                                    ((TSLaneGroup)mVolDiagramApproach.lngrps[(int)primed_dir]).MakeGreenArrayMD(pGreenFlowPatternForLane);
                                    switch (net.mMapDiagramType) {
                                        case eTextType.ttGreen:
                                            strn = GrapHelpUnit.GrapHelpUnitUnit.formatDec10(pGreenFlowPatternForLane.FindBeginPulse());
                                            break;
                                        case eTextType.ttYellow:
                                            strn = GrapHelpUnit.GrapHelpUnitUnit.formatDec10(pGreenFlowPatternForLane.FindEndPulse());
                                            break;
                                        case eTextType.ttSplit:
                                            strn = GrapHelpUnit.GrapHelpUnitUnit.formatDec10(pGreenFlowPatternForLane.FindFlowPatternTotalVolume());
                                            break;
                                    }
                                    pGreenFlowPatternForLane = null;
                                }
                                break;
                            case eTextType.ttPhase:
                                if (pNode is TCSignal) {
                                    tsLaneGroup = (TSLaneGroup)mVolDiagramApproach.lngrps[(int)primed_dir];
                                    strn = string.Empty;
                                    // Four phase slots each for protected, then permitted.
                                    // Positive ids join the list, with permitted ones in
                                    // parentheses; a negative id appends " Free". For example,
                                    // protected 2 and permitted 6 give ",2,(6)", trimmed to
                                    // "2,(6)". A lone negative gives " Free", trimmed to "Free".
                                    for (ppp = GrapHelpUnit.SIM_ProtPermPhaseType.SIM_PROTECTED; ppp <= GrapHelpUnit.SIM_ProtPermPhaseType.SIM_PERMITTED; ppp++) {
                                        for (lenh = 0; lenh <= 3; lenh++) {
                                            if (tsLaneGroup.laneGroupScenario.mControlPhaseIds[(int)ppp, lenh] > 0) {
                                                if (ppp == GrapHelpUnit.SIM_ProtPermPhaseType.SIM_PERMITTED)
                                                    strn = strn + ",(" + GrapHelpUnit.GrapHelpUnitUnit.dStr(tsLaneGroup.laneGroupScenario.mControlPhaseIds[(int)ppp, lenh]) + ")";
                                                else
                                                    strn = strn + "," + GrapHelpUnit.GrapHelpUnitUnit.dStr(tsLaneGroup.laneGroupScenario.mControlPhaseIds[(int)ppp, lenh]);
                                            }
                                            if (tsLaneGroup.laneGroupScenario.mControlPhaseIds[(int)ppp, lenh] < 0) {
                                                strn += " Free";
                                            }
                                        }
                                    }
                                    if (strn.Length > 0) {
                                        strn = strn.Remove(0, 1);
                                    }
                                }
                                else if (pNode is TCUnsig) {
                                    // Unsignalized approaches show their control type as "Stop" or
                                    // "Yield", or nothing for other control types.
                                    switch (mVolDiagramApproach.approachScenario.mApproachUnsigType) {
                                        case CommonEnumerations.SIM_UnsigAproachType.UNSIGNAL_STOP:
                                            strn = "Stop";
                                            break;
                                        case CommonEnumerations.SIM_UnsigAproachType.UNSIGNAL_YIELD:
                                            strn = "Yield";
                                            break;
                                        default:
                                            strn = string.Empty;
                                            break;
                                    }
                                }
                                break;
                            case eTextType.ttDelay:
                                // Signal delay is the lane group's total delay. It is shown as a
                                // rounded integer only inside [0, 1000); otherwise it shows "Err".
                                if (pNode is TCSignal) {
                                    ((TSLaneGroup)mVolDiagramApproach.lngrps[(int)primed_dir]).CalcLGDelays(ref di);
                                    dDel = di.mTotalDelay;
                                    if (dDel >= 0 && dDel < 1000) {
                                        strn = GrapHelpUnit.GrapHelpUnitUnit.dStr((int)System.Math.Round(dDel, System.MidpointRounding.ToEven));
                                    }
                                    else {
                                        strn = "Err";
                                    }
                                }
                                else if (pNode is TCUnsig) {
                                    // Unsignalized delay is refreshed by running the HCM
                                    // calculation for the node before it is read. Only two-way,
                                    // multi-way and all-way types set strn.
                                    SynUnsignalCalcUnit.SynUnsignalCalcUnitUnit.PerformHCMCalc((TCUnsig)pNode);
                                    switch (((TCUnsig)pNode).UNS_IntType) {
                                        case eUnsigType.uTwoWay:
                                        case eUnsigType.uMultiway:
                                        case eUnsigType.uAllWay:
                                            dDel = ((TSLaneGroup)mVolDiagramApproach.lngrps[(int)primed_dir]).UNS_Delay;
                                            if (dDel >= 0 && dDel < 1000) {
                                                strn = GrapHelpUnit.GrapHelpUnitUnit.FormatFloatE(dDel, 1);
                                            }
                                            else {
                                                strn = "Err";
                                            }
                                            break;
                                    }

                                }
                                break;
                            case eTextType.ttLOS:
                                // Signal LOS is derived from the same total delay and range check
                                // as the delay case. Other node types set nothing here.
                                if (pNode is TCSignal) {
                                    ((TSLaneGroup)mVolDiagramApproach.lngrps[(int)primed_dir]).CalcLGDelays(ref di);
                                    dDel = di.mTotalDelay;
                                    if (dDel >= 0 && dDel < 1000) {
                                        strn = GrapHelpUnit.GrapHelpUnitUnit.losStr(dDel);
                                    }
                                    else {
                                        strn = "Err";
                                    }
                                }
                                break;
                            case eTextType.ttHCM2010Delay:
                            case eTextType.ttHCM2010LOS:
                            case eTextType.ttHCM2010VC:
                                tsLaneGroup = (TSLaneGroup)mVolDiagramApproach.lngrps[(int)primed_dir];
                                // Rows are skipped when the node's HCM type is non-compliant or
                                // the lane group has no lanes.
                                if (eHcmType == HcmTypeCode.NON_COMPLIANT || tsLaneGroup == null || tsLaneGroup.mLaneGroupLanesNumber <= 0)
                                {
                                    continue;
                                }
                                for (lenh = 0; lenh <= tsLaneGroup.mLaneGroupLanesNumber - 1; lenh++)
                                {
                                    var at = VolDiagramUnitUnit.GetLaneUse(mVolDiagramApproach, primed_dir, lenh);
                                    // currentLaneCount restarts for each lane and counts the
                                    // movements in that lane's use set. The helpers receive this
                                    // position as their lane index.
                                    currentLaneCount = 0;
                                    for (ii = GrapHelpUnit.DirectionEnum.LN_U_TURN; ii <= GrapHelpUnit.DirectionEnum.LN_THRU_LEFT; ii++)
                                    {
                                        if (at.Contains(ii))
                                        {
                                            strn = GetHCM2010Value(pNode, mVolDiagramApproach.mApproachId, ii, net.mMapDiagramType, HCM2010Node, eHcmType, currentLaneCount);
                                            currentLaneCount++;
                                            DrawMovementData(ii);
                                        }
                                    }
                                }
                                continue;
                            case eTextType.ttHCM6thDelay:
                            case eTextType.ttHCM6thLOS:
                            case eTextType.ttHCM6thVC:
                                // A signal node or a compliant type lets the case in. The inner
                                // check then still skips every non-compliant type.
                                if (pNode is SynNodeSUnit.TSSignal || eHcmType != HcmTypeCode.NON_COMPLIANT)
                                {
                                    tsLaneGroup = (TSLaneGroup)mVolDiagramApproach.lngrps[(int)primed_dir];
                                    if (eHcmType == HcmTypeCode.NON_COMPLIANT || tsLaneGroup == null || tsLaneGroup.mLaneGroupLanesNumber <= 0)
                                    {
                                        continue;
                                    }
                                    for (lenh = 0; lenh <= tsLaneGroup.mLaneGroupLanesNumber - 1; lenh++)
                                    {
                                        var at = VolDiagramUnitUnit.GetLaneUse(mVolDiagramApproach, primed_dir, lenh);
                                        currentLaneCount = 0;
                                        for (ii = GrapHelpUnit.DirectionEnum.LN_U_TURN; ii <= GrapHelpUnit.DirectionEnum.LN_THRU_LEFT; ii++)
                                        {
                                            if (at.Contains(ii))
                                            {
                                                strn = GetHCM6thValue(pNode, mVolDiagramApproach.mApproachId, ii, net.mMapDiagramType, HCM6thNode, eHcmType, currentLaneCount);
                                                currentLaneCount++;
                                                DrawMovementData(ii);
                                            }
                                        }
                                    }
                                }
                                continue;
                            case eTextType.ttHCM7thDelay:
                            case eTextType.ttHCM7thLOS:
                            case eTextType.ttHCM7thVC:
                                // Same gate as the 6th-edition case; continue always skips the
                                // row-level draw, since each movement was drawn above.
                                if (pNode is SynNodeSUnit.TSSignal || eHcmType != HcmTypeCode.NON_COMPLIANT)
                                {
                                    tsLaneGroup = (TSLaneGroup)mVolDiagramApproach.lngrps[(int)primed_dir];
                                    if (eHcmType == HcmTypeCode.NON_COMPLIANT || tsLaneGroup == null || tsLaneGroup.mLaneGroupLanesNumber <= 0)
                                    {
                                        continue;
                                    }
                                    for (lenh = 0; lenh <= tsLaneGroup.mLaneGroupLanesNumber - 1; lenh++)
                                    {
                                        var at = VolDiagramUnitUnit.GetLaneUse(mVolDiagramApproach, primed_dir, lenh);
                                        currentLaneCount = 0;
                                        for (ii = GrapHelpUnit.DirectionEnum.LN_U_TURN; ii <= GrapHelpUnit.DirectionEnum.LN_THRU_LEFT; ii++)
                                        {
                                            if (at.Contains(ii))
                                            {
                                                strn = GetHCM7thValue(pNode, mVolDiagramApproach.mApproachId, ii, net.mMapDiagramType, HCM7thNode, eHcmType, currentLaneCount);
                                                currentLaneCount++;
                                                DrawMovementData(ii);
                                            }
                                        }
                                    }
                                }
                                continue;
                            case eTextType.ttVC:
                                if (mVolDiagramApproach.mApproachNode is TCSignal) {
                                    ((TSLaneGroup)mVolDiagramApproach.lngrps[(int)primed_dir]).CalcLGDelays(ref di);
                                    ((TSLaneGroup)mVolDiagramApproach.lngrps[(int)primed_dir]).CalcVCRatioAct(ref di);
                                    if (di.x >= 0) {
                                        // A de facto lane detected on either side replaces the
                                        // ratio with the value CheckForDefactoLane returns, marked
                                        // "dl" or "dr". Otherwise the ratio is shown × 100 and
                                        // rounded; for example, 0.93 gives 93.
                                        lenh = ((TSLaneGroup)mVolDiagramApproach.lngrps[(int)primed_dir]).CheckForDefactoLane(ref left_moved, ref right_moved);
                                        if (left_moved | right_moved) {
                                            strn = GrapHelpUnit.GrapHelpUnitUnit.formatDecL(lenh, 2);
                                            if (left_moved)
                                                strn += "dl";
                                            else
                                                strn += "dr";
                                        }
                                        else {
                                            strn = GrapHelpUnit.GrapHelpUnitUnit.formatDecL((int)System.Math.Round(Convert.ToDouble(100 * di.x), System.MidpointRounding.ToEven), 2);
                                        }
                                    }
                                    else {
                                        strn = "Err";
                                    }
                                }
                                else if (mVolDiagramApproach.mApproachNode is TCUnsig) {
                                    // Unsignalized v/c is refreshed by the HCM calculation.
                                    // Two-way, multi-way and all-way types use the lane group's
                                    // v/c, accepted inside [0, 9999).
                                    SynUnsignalCalcUnit.SynUnsignalCalcUnitUnit.PerformHCMCalc((TCUnsig)pNode);
                                    switch (((TCUnsig)pNode).UNS_IntType) {
                                        case eUnsigType.uTwoWay:
                                        case eUnsigType.uMultiway:
                                        case eUnsigType.uAllWay:
                                            dDel = ((TSLaneGroup)mVolDiagramApproach.lngrps[(int)primed_dir]).uns_volCap;
                                            if (dDel >= 0 && dDel < 9999) {
                                                strn = GrapHelpUnit.GrapHelpUnitUnit.FormatFloatE(dDel, 2);
                                            }
                                            else {
                                                strn = "Err";
                                            }
                                            break;
                                        // For a roundabout node, only the prime direction shows
                                        // the approach's first v/c value. A "*" is appended when
                                        // the crossing volume exceeds 1200.
                                        case eUnsigType.uCircle:
                                            if (primed_dir == mVolDiagramApproach.FindPrimeDirection()) {
                                                dDel = ((TSApproach)mVolDiagramApproach).UNS_Vc[0];
                                                strn = GrapHelpUnit.GrapHelpUnitUnit.FormatFloatE(dDel, 2);
                                                if (((TSApproach)mVolDiagramApproach).UNS_VolCrossing > 1200) {
                                                    strn = strn + "*";
                                                }
                                            }
                                            break;
                                    }
                                }
                                break;
                        }
                        // Row-level draw for every case ending in break. With no new value, strn
                        // keeps whatever it held before.
                        DrawMovementData(primed_dir);
                    }
                }
            }

            if (HCM2010Node != null) HCM2010Node = null;
            if (HCM6thNode != null) HCM6thNode = null;
            if (HCM7thNode != null) HCM7thNode = null;

            // show vol. diag. origin for moved diag.
            if (mVolDiagramApproach.bvolDiagMoved) {
                // The leader line runs from the diagram origin to the reference line at station
                // BorderLength. Its width is MulDiv(height, scale, 15000); for example, 50 at
                // scale 1000 gives 3.33 before MulDiv's integer result.
                si.offset = mVolDiagramOffsetDr;
                si.station = mVolDiagramSetBackDr;
                linecalc6.linecalc6Unit.StationOffsetToPoint(mVolDiagramLineInfo, si, ref pi);
                si.offset = 0;
                si.station = BorderLength();
                linecalc6.linecalc6Unit.StationOffsetToPoint(mVolDiagramLineInfo, si, ref follow_out);
                scene.AddLine(diagram_layer, -2, AdditionalClasses.DelphiFunctions.MulDiv(VolDiagramTextHeight(), mVolDiagramScaleDr, 15000), ref pi, ref follow_out);
            }
        }
    }
}
