/*
 * Builds a scene of text labels over a traffic network map. Link labels are placed along each
 * approach and show values such as exit-minus-entry volume, length, speed, travel time and
 * mApproachCoordFactor. Node labels sit at node points and show values such as id, zone, lock
 * state, ICU, delay or LOS under several HCM editions, and cycle. MakeDiagramScene resets state
 * and calls GridInfo, which walks node ids and direction slots, runs the network calculations it
 * needs and hands text to AddLinkDiagramText or AddNodeDiagramText. Link labels also store their
 * bounds for IsPointOnLinkDiagram, while IsPointOnDiagram tests volume diagrams held by the global
 * net manager.
 */
using SynchroStudio.Common.SupportClasses;
using SynchroStudio.Common.Structs;
using SynchroStudio.Graphics;
using SynchroStudio.Synchro.Structs;
using SynchroStudio.Synchro.Models;
using SynchroStudioCore.Common;
using SynchroStudioCore.Common.Constants;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro;
using SynchroStudioCore.Synchro.Constants;
using SynchroStudioCore.Synchro.Helpers;
using SynchroStudioCore.Synchro.Models;
using SynchroStudioCore.Synchro.Models.HCM;
using SynchroStudioCore.Synchro.Models.HCM.HCM2010;
using SynchroStudioCore.Synchro.Models.HCM.HCM2010.Pointers;
using SynchroStudioCore.Synchro.Models.HCM.HCM6th;
using SynchroStudioCore.Synchro.Models.HCM.HCM7th;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SynchroStudio.Synchro
{
    /// <summary>
    /// Holds one scene and the hit-test list built with it. MakeDiagramScene rebuilds both
    /// together, but Clear drops only the scene, so IsPointOnLinkDiagram can still match items from
    /// the last build after a Clear.
    /// </summary>
    public class NetworkVolDiagram
    {
        /// <summary>
        /// One entry per link label piece added by AddLinkDiagramText, in drawing order.
        /// IsPointOnLinkDiagram returns the first match, so this order decides which item wins
        /// where bounds overlap. Node labels add no entries.
        /// </summary>
        private List<LinkDiagramHitTestInfo> _hitTestItems = new List<LinkDiagramHitTestInfo>();

        /// <summary>
        /// Null until MakeDiagramScene runs and null again after Clear; Paint reads it without
        /// checking.
        /// </summary>
        private Scene _diagramScene;

        /// <summary>
        /// True from MakeDiagramScene until the next Clear; callers can test it before calling
        /// Paint.
        /// </summary>
        public bool IsDiagramCreated
        {
            get
            {
                return _diagramScene != null;
            }
        }

        /// <summary>
        /// Places one label along approach d of node int0 and records where its text lands for hit
        /// testing. With ThirdPt false the label sits on the link line at half its length. With
        /// ThirdPt true it sits at 40 percent, pushed sideways by half the label width plus 5, and
        /// the width can shrink on short links. The text pieces are joined with no separator, and
        /// an all-empty label draws nothing and adds no hit-test item.
        /// </summary>
        private void AddLinkDiagramText(SynNetwork net, Scene img, ListNode Lay, ListNode Sty, CoreNode int0, int d, bool ThirdPt, eGridInfo linkInfoType, params string[] text)
        {
            int length = 0;
            // The slot is cast to SynApproach because GetPointOnLink reads its node points and
            // curve data.
            SynApproach approach = (SynApproach)int0.mApproachs[d];
            int angle = 0;
            PointInfo pt = default;
            // The label width starts at the network's name height and is multiplied by 10 later,
            // like the coordinates.
            int LnWidth = net.htNames;
            if (ThirdPt)
            {
                // This first call only measures: it fills length with the straight distance
                // between the two end nodes, which sizes the label before the real position is
                // taken.
                GetPointOnLink(approach, 40, 0, ref pt, ref angle, ref length);
                if (length < LnWidth * 12)
                {
                    //Limit the number of Chars to 12 or the height/2.5 
                    LnWidth = length / 12;
                }
                // This is a floor on the shrink: the width never drops below htNames / 2.5,
                // rounded half to even. Example: htNames 50 and a link length of 300 give 300 <
                // 600, so the width becomes 25; the floor is 20, so 25 stays.
                if (LnWidth < net.htNames / 2.5)
                {
                    LnWidth = (int)System.Math.Round(net.htNames / 2.5, MidpointRounding.ToEven);
                }
                // The second call gives the drawing point at the same 40 percent station, offset
                // by minus half the width minus 5 using integer division. Continuing the example,
                // -25 / 2 is -12 in C#, so the offset is -17.
                GetPointOnLink(approach, 40, -LnWidth / 2 - 5, ref pt, ref angle, ref length);
            }
            else
            {
                // Unrotated labels sit at mid-length on the link centre line with no sideways
                // offset.
                GetPointOnLink(approach, 50, 0, ref pt, ref angle, ref length);
            }
            // Turns the link heading returned by GetPointOnLink into a text rotation, then wraps
            // it with ModulateToBottom.
            angle = 90 - angle;
            angle = GrapHelpUnitUnit.ModulateToBottom(angle, 360);
            // Rotations in (100, 280] are turned by 180 degrees so the text does not read upside
            // down; for example 150 becomes 330, while 90 and 280 stay as they are.
            if (angle > 100 && angle <= 280)
            {
                angle += 180;
            }
            // Scene text uses coordinates ten times the node-point units, and IsPointOnDiagram
            // scales its query point the same way.
            pt.x *= 10;
            pt.y *= 10;
            // The pieces are joined only to test for emptiness and to draw as one string;
            // MeasureTextBounds still gets them separately.
            var txtBox = string.Join(string.Empty, text);
            if (txtBox != string.Empty)
            {
                // Bounds are measured with the same point, width, style, 33 and angle that AddText
                // receives below, so the hit boxes come from the same inputs as the drawn text.
                var txtBounds = DText.MeasureTextBounds(pt, text, LnWidth * 10, (DTextStyle)Sty, 33, angle);
                // A DST label has three pieces, which GridInfo passes as distance, speed and
                // travel time. Bounds 0, 1 and 2 are filed under length, speed and DST in that
                // order, so each piece can be hit separately. Every other type files only the
                // first bound, under its own type.
                if (linkInfoType == eGridInfo.giDST)
                {
                    _hitTestItems.Add(new LinkDiagramHitTestInfo() 
                    { 
                        NodeId = int0.mNodeId,
                        ApproachId = d,
                        DiagramItemType = eGridInfo.giLinkLength,
                        ItemBounds = txtBounds[0],
                    });
                    _hitTestItems.Add(new LinkDiagramHitTestInfo()
                    {
                        NodeId = int0.mNodeId,
                        ApproachId = d,
                        DiagramItemType = eGridInfo.giLinkSpeed,
                        ItemBounds = txtBounds[1],
                    });
                    _hitTestItems.Add(new LinkDiagramHitTestInfo()
                    {
                        NodeId = int0.mNodeId,
                        ApproachId = d,
                        DiagramItemType = eGridInfo.giDST,
                        ItemBounds = txtBounds[2],
                    });
                }
                else
                {
                    _hitTestItems.Add(new LinkDiagramHitTestInfo()
                    {
                        NodeId = int0.mNodeId,
                        ApproachId = d,
                        DiagramItemType = linkInfoType,
                        ItemBounds = txtBounds.First(),
                    });
                }
                // Drawn on a white background; -2 and 33 are passed as they are, the same as in
                // the measure call.
                img.AddText(Lay, Sty, -2, pt, angle, txtBox, LnWidth * 10, 33, SynchroColor.White);
            }
        }

        /// <summary>
        /// Draws a node label centred on the node point with no rotation. It adds no hit-test item,
        /// so IsPointOnLinkDiagram cannot find node labels.
        /// </summary>
        private void AddNodeDiagramText(SynNetwork net, Scene img, ListNode Lay, ListNode Sty, CoreNode int0, string text)
        {
            PointInfo pi = int0.mCNodePoint;
            int angle = 0;
            // Every node other than a CoreSignal, CoreUnsig nodes included, gets the unsignalized
            // background colour.
            SynchroColor color = SynchroColor.FromIntBGR(CommonConstants.INFO_LABEL_UNSIG_BACKGROUND_COLOR);
            int LnWidth = net.htNames;
            if (int0 is CoreSignal)
            {
                color = SynchroColor.FromIntBGR(CommonConstants.INFO_LABEL_SIGNALIZED_BACKGROUND_COLOR);
            }
            // Scaled by 10 like the link labels, so both kinds share the same scene coordinates.
            pi.x *= 10; pi.y *= 10;
            img.AddText(Lay, Sty, -2, pi, angle, text, LnWidth * 10, 33, color);
        }

        /// <summary>
        /// Finds the point that lies sta percent of the way from the approach's own node toward its
        /// source node, moved sideways by off, plus the heading there. length always comes back as
        /// the straight distance between the two node points, even for a curved link. Example: a
        /// straight link 400 long with sta 40 gives station 160.
        /// </summary>
        public void GetPointOnLink(SynApproach approach, int sta, int off, ref PointInfo pi, ref int nAng, ref int length)
        {
            PointInfo[] pp = new PointInfo[4];
            int lastBezierLength = 0;
            StationInfo si = default;
            LineInfo li = default;
            // Station 0 is at the approach's own node and 100 percent is at the source node.
            li.p1 = approach.mApproachNode.mCNodePoint;
            li.p2 = approach.GetNetA().NetNode(approach.mAppSourceNodeId).mCNodePoint;
            // CalcLineInfo fills the derived fields of li, including length, from the two end
            // points.
            linecalc6Unit.CalcLineInfo(ref li);
            // length is set here from the chord and is not changed later, even on the curved path.
            length = li.length;
            // Curved links use a cubic Bezier through the two nodes and the two stored control
            // points. The station is then a share of the curve length, not of the straight length.
            if (approach.mApproachIsCurved)
            {
                pp[0] = approach.mApproachNode.mCNodePoint;
                pp[1] = approach.mBezierPoint1;
                pp[2] = approach.mBezierPoint2;
                pp[3] = approach.GetNetA().NetNode(approach.mAppSourceNodeId).mCNodePoint;
                lastBezierLength = linecalc6Unit.BezierLength(pp);
                // sta is a percentage, so the station is MulDiv(curveLength, sta, 100).
                si.station = DelphiFunctions.MulDiv(lastBezierLength, sta, 100);
                si.offset = off;
                linecalc6Unit.BezierStationOffsetToPoint(pp, si, ref pi);
                li.p1 = pi;
                // A second point at the same station but 1000 further out gives a line across the
                // curve at pi. That line's angle minus 90 is the heading along the curve, then
                // wrapped with ModulateToBottom.
                si.offset = off + 1000;
                linecalc6Unit.BezierStationOffsetToPoint(pp, si, ref li.p2);
                linecalc6Unit.CalcLineInfo(ref li);
                nAng = linecalc6Unit.LineAngle(li) - 90;
                nAng = GrapHelpUnitUnit.ModulateToBottom(nAng, 360);
            }
            else
            {
                // Straight links use the same percentage of the chord length.
                si.station = DelphiFunctions.MulDiv(li.length, sta, 100);
                si.offset = off;
                linecalc6Unit.StationOffsetToPoint(li, si, ref pi);
                // The heading comes from the approach as a whole, so on straight links it does not
                // depend on sta or off.
                nAng = approach.LineAngle();
            }
        }

        /// <summary>
        /// Classifies a node for the HCM6th and HCM7th node labels. Checks run in a fixed order and
        /// the first match wins: SynSignal first, then, for a CoreIntersection, a circle
        /// controller, HCM6th all-way, HCM6th two-way, HCM7th all-way and HCM7th two-way. Any node
        /// that passes none of these stays NON_COMPLIANT.
        /// </summary>
        public HcmTypeCode GetHCMType(CoreNode aNode)
        {
            HcmTypeCode lHCMType = HcmTypeCode.NON_COMPLIANT;

            // A SynSignal returns SIGNAL without reaching the intersection tests below.
            if (aNode is SynSignal)
            {
                lHCMType = HcmTypeCode.SIGNAL;
            }
            else if (aNode is CoreIntersection)
            {
                // The circle controller test on the node scenario comes before any stop-control
                // test, so a roundabout is never classified as AWSC or TWSC.
                if (aNode.nodeScenario.mUnsigNodeType == ControlTypeEnum.CIRCLE_CONTROLLER_TYPE)
                {
                    lHCMType = HcmTypeCode.ROUND_ABOUT;
                }
                else if (HCM6th_AWSCSupport.IsCurrentIntersectionAllWayStop((CoreIntersection)aNode))
                {
                    lHCMType = HcmTypeCode.AWSC;
                }
                else if (HCM6th_TWSCSupport.IsCurrentIntersectionTwoWayStop((CoreIntersection)aNode) == string.Empty)
                {
                    // The two-way checks return text rather than a flag. An empty string means the
                    // node qualifies; any other string passes the node on to the next test.
                    lHCMType = HcmTypeCode.TWSC;
                }
                else if (HCM7th_AWSCSupport.IsCurrentIntersectionAllWayStop((CoreIntersection)aNode))
                {
                    // Reached only when both HCM6th tests failed, so a node that either HCM6th
                    // test accepts never reaches the HCM7th tests.
                    lHCMType = HcmTypeCode.AWSC;
                }
                else if (HCM7th_TWSCSupport.IsCurrentIntersectionTwoWayStop((CoreIntersection)aNode) == string.Empty)
                {
                    lHCMType = HcmTypeCode.TWSC;
                }
            }
            return lHCMType;
        }

        /// <summary>
        /// Builds every label for the current map in two halves. The first half uses the link info
        /// type and draws along approaches; the second uses the node info type and draws at nodes,
        /// so one scene can hold both kinds. Node ids run from 1 to mMaxNodeId with null slots
        /// skipped, and directions run from 1 to 9. Several branches run network-wide calculations
        /// first, so building the scene also runs those calculations.
        /// </summary>
        private void GridInfo(SynNetwork net, Scene img, ListNode Lay, ListNode Sty)
        {
            // These are shared scratch variables: ProtI, ProtH, ProtJ2, Txt1 and L are reused
            // across branches, and L serves first as the CF countdown and later as a cycle value.
            string EntVHV = "";
            double ProtC = 0;
            eGridInfo infoType;
            eGridInfo InfoType = 0;
            int ProtI = 0;
            int ProtK = 0;
            int k = 0;
            int x = 0;
            int ProtT = 0;
            int L = 0;
            string Txt1 = string.Empty;
            CoreNode ProtJ = null;
            CoreNode ProtJ2 = null;
            int ProtH = 0;
            // Set per node by FillHCM2010Data or GetHCMType in the HCM node cases.
            HcmTypeCode loHCMType = HcmTypeCode.NON_COMPLIANT;
            HCM2010_AWSC_TWSC_DataPtrs aHCM2010;
            HCM2010_Roundabout Rndbt2010;
            HCM6th_Roundabout Rndbt6th;
            HCM7th_Roundabout Rndbt7th;

            // The two info types differ only in letter case: infoType drives the link labels and
            // InfoType drives the node labels.
            infoType = net.mMapLinkInfoType;
            InfoType = net.mMapNodeInfoType;
            // For Score labels, a transaction on the network is opened and closed before any
            // calculation.
            if (InfoType == eGridInfo.giScore)
            {
                net.BeginTrans(true);
                net.EndTrans(default);
            }
            L = 0;
            // VolBal and VolBalByType labels are drawn only for directions whose next intersection
            // is itself an intersection, using the ThirdPt placement.
            if (infoType == eGridInfo.giVolBal || infoType == eGridInfo.giVolBalByType)
            {
                k = 1;
                while (k <= net.mMaxNodeId)
                {
                    // NetNode gives null for unused ids, and those ids are skipped.
                    ProtJ = net.NetNode(k);
                    if (ProtJ is not null && ProtJ.IsIntersection())
                    {
                        x = 1;
                        while (x <= 9)
                        {
                            // Gives the id of the next intersection reached in direction x, or 0
                            // when there is none; ProtT is filled as a side output.
                            ProtH = ProtJ.FindNextIntersection(x, ref ProtT, true);
                            if (ProtH != 0)
                            {
                                ProtJ2 = net.NetNode(ProtH);
                                if (ProtJ2.IsIntersection())
                                {
                                    if (infoType == eGridInfo.giVolBal)
                                    {
                                        // The exit volume is cut by the PercMidBlock share before
                                        // the comparison. Example: exit 500 with PercMidBlock 10
                                        // gives MulDiv(500, 90, 100) = 450, and with entry 400 the
                                        // label is +50. A plus sign is added only for a positive
                                        // difference, so zero shows with no sign.
                                        ProtI = DelphiFunctions.MulDiv(ProtJ.mApproachs[x].ApproachExitVolume(false), 100 - ProtJ.mApproachs[x].approachScenario.PercMidBlock, 100);
                                        ProtK = ProtJ.mApproachs[x].ApproachEntryVolume(false);
                                        EntVHV = (ProtI > ProtK ? "+" : "") + GrapHelpUnitUnit.dStr(ProtI - ProtK);
                                    }
                                    else
                                    {
                                        (int Exit, int ExitH) = ProtJ.mApproachs[x].ApproachExitVolumeByCarType(false);
                                        (Exit, ExitH) = (DelphiFunctions.MulDiv(Exit, 100 - ProtJ.mApproachs[x].approachScenario.PercMidBlock, 100), DelphiFunctions.MulDiv(ExitH, 100 - ProtJ.mApproachs[x].approachScenario.PercMidBlock, 100));
                                        (int Entry, int EntryH) = ProtJ.mApproachs[x].ApproachEntryVolumeByCarType(false);
                                        // The by-type form applies the same PercMidBlock cut to
                                        // both values of the exit pair and shows two differences,
                                        // V for the first value and HV for the second, each with
                                        // its own sign rule.
                                        EntVHV = "V:" + (Exit > Entry ? "+" : "") + GrapHelpUnitUnit.dStr(Exit - Entry) + ", " +
                                                 "HV:" + (ExitH > EntryH ? "+" : "") + GrapHelpUnitUnit.dStr(ExitH - EntryH);
                                    }
                                    // infoType is passed through, so the hit item is filed under
                                    // VolBal or VolBalByType.
                                    AddLinkDiagramText(net, img, Lay, Sty, ProtJ, x, true, infoType, EntVHV);
                                }
                            }
                            x += 1;
                        }
                    }
                    k += 1;
                }
            }
            else
            {
                switch (infoType)
                {
                    case eGridInfo.giLinkSpeed:
                    case eGridInfo.giLinkLength:
                    case eGridInfo.giDST:
                        {
                            // Both network-wide calculations run before any of these three label
                            // types is read.
                            net.CalcNetMOEs(CommonConstants.ALL_NODES);
                            net.CalcNatCycs(CommonConstants.ALL_NODES);
                            // Speed and DST labels use the offset placement at 40 percent, while
                            // length labels sit at the link midpoint.
                            bool linkLabelRotate = infoType == eGridInfo.giLinkSpeed || infoType == eGridInfo.giDST;
                            k = 1;
                            while (k <= net.mMaxNodeId)
                            {
                                ProtJ = net.NetNode(k);
                                if (ProtJ is not null)
                                {
                                    // Every non-null approach slot gets a label here, unlike the
                                    // VolBal and CF branches, which need a neighbouring
                                    // intersection.
                                    for (x = 1; x <= 9; x++)
                                    {
                                        if (ProtJ.mApproachs[x] is not null)
                                        {
                                            string EntSPD = string.Empty;
                                            string EntDIST = string.Empty;
                                            if (infoType == eGridInfo.giLinkLength || infoType == eGridInfo.giDST)
                                            {
                                                // The overridable distance is reduced to an int
                                                // before it is formatted.
                                                ProtI = GrapHelpUnitUnit.OverridableToInt(ProtJ.mApproachs[x].mInputApproachLinkDistance);
                                                if (net.mIsMetric)
                                                {
                                                    // A metric distance is divided by 10 and given an m
                                                    // suffix, so 1234 becomes 123.4 followed by m, with
                                                    // the decimal mark set by the current culture;
                                                    // otherwise the value is shown as it is with a foot
                                                    // mark.
                                                    EntDIST = System.Convert.ToString(ProtI / 10d) + "m";
                                                }
                                                else
                                                {
                                                    EntDIST = GrapHelpUnitUnit.dStr(ProtI) + "'";
                                                }
                                                // A plain length label is drawn here and the loop
                                                // moves to the next direction; the DST path falls
                                                // through to add speed and time.
                                                if (infoType == eGridInfo.giLinkLength)
                                                {
                                                    AddLinkDiagramText(net, img, Lay, Sty, ProtJ, x, linkLabelRotate, infoType, EntDIST);
                                                    continue;
                                                }
                                            }
                                            if (infoType == eGridInfo.giLinkSpeed || infoType == eGridInfo.giDST)
                                            {
                                                ProtI = ProtJ.mApproachs[x].approachScenario.mApproachSpeed;
                                                if (infoType == eGridInfo.giLinkSpeed)
                                                {
                                                    EntSPD = GrapHelpUnitUnit.dStr(ProtI);
                                                    // The speed label is done, and continue skips the
                                                    // DST assembly below.
                                                    AddLinkDiagramText(net, img, Lay, Sty, ProtJ, x, linkLabelRotate, infoType, EntSPD);
                                                    continue;
                                                }
                                                // Inside a DST label the speed piece starts with a
                                                // comma and space, so the joined text reads
                                                // distance, speed, time.
                                                EntSPD = ", " + GrapHelpUnitUnit.dStr(ProtI);
                                            }
                                            if (infoType == eGridInfo.giDST)
                                            {
                                                // Travel time is reduced to an int, passed through
                                                // formatDec10 and given an s suffix. The three
                                                // pieces go to AddLinkDiagramText separately, so
                                                // each one gets its own hit box.
                                                string EntTT = ", " + GrapHelpUnitUnit.formatDec10(GrapHelpUnitUnit.OverridableToInt(ProtJ.mApproachs[x].approachScenario.FTravelTime)) + "s";
                                                AddLinkDiagramText(net, img, Lay, Sty, ProtJ, x, linkLabelRotate, infoType, EntDIST, EntSPD, EntTT);
                                            }
                                        }
                                    }
                                }
                                k += 1;
                            }
                        }
                        break;
                    /* 'LinkCF: Begin --------------------------------------------------------------------------------- */
                    case eGridInfo.giCFCurrent:
                    // CF labels need both network calculations and then two passes over the signal
                    // nodes. The first pass only counts the links to label for the progress text;
                    // the second pass computes the values and draws them.
                    case eGridInfo.giCFNatural:
                        {
                            net.CalcNetMOEs(CommonConstants.ALL_NODES);
                            net.CalcNatCycs(CommonConstants.ALL_NODES);
                            k = 1;
                            while (k <= net.mMaxNodeId)
                            {
                                ProtJ = net.NetNode(k);
                                if (ProtJ is not null)
                                {
                                    if (ProtJ is CoreSignal)
                                    {
                                        x = 1;
                                        while (x <= 9)
                                        {
                                            // The second pass makes the same call with the same
                                            // arguments, so both passes select the same links.
                                            ProtH = ProtJ.FindNextIntersection(x, ref ProtT, false);
                                            if (ProtH != 0)
                                            {
                                                ProtJ2 = net.NetNode(ProtH);
                                                if (ProtJ2 is CoreSignal)
                                                {
                                                    // The directly adjacent node decides whether a link
                                                    // counts. A link between two adjacent signals is
                                                    // taken only from the lower-numbered signal, so each
                                                    // such pair counts once. Example: adjacent signals 3
                                                    // and 7 are counted from 3 (7 > 3) and skipped from
                                                    // 7 (3 < 7 and 3 is a signal). If the adjacent node
                                                    // is not a signal, the link is always taken.
                                                    ProtH = ProtJ.GetAdjacentNodeId(x);
                                                    ProtJ2 = net.NetNode(ProtH);
                                                    if (ProtH > k || ProtJ2 is not CoreSignal)
                                                    {
                                                        L += 1;
                                                    }
                                                }
                                            }
                                            x += 1;
                                        }
                                    }
                                }
                                k += 1;
                            }
                            // The second pass applies the same filter, so L counts down to zero
                            // over the pass.
                            k = 1;
                            while (k <= net.mMaxNodeId)
                            {
                                ProtJ = net.NetNode(k);
                                if (ProtJ is not null)
                                {
                                    if (ProtJ is CoreSignal)
                                    {
                                        x = 1;
                                        while (x <= 9)
                                        {
                                            ProtH = ProtJ.FindNextIntersection(x, ref ProtT, false);
                                            if (ProtH != 0)
                                            {
                                                ProtJ2 = net.NetNode(ProtH);
                                                if (ProtJ2 is not null)
                                                {
                                                    if (ProtJ2 is CoreSignal)
                                                    {
                                                        ProtH = ProtJ.GetAdjacentNodeId(x);
                                                        ProtJ2 = net.NetNode(ProtH);
                                                        if (ProtH > k || ProtJ2 is not CoreSignal)
                                                        {
                                                            // The progress text is shown only when a main view
                                                            // exists, and before L is decremented, so the first
                                                            // message shows the full count.
                                                            if (CommonInterfacesInit.MainView is not null)
                                                            {
                                                                CommonInterfacesInit.MainView.SetStatus("Calculating CFs," + GrapHelpUnitUnit.dStr(L) + " Left", 0);
                                                            }
                                                            L -= 1;
                                                            if (infoType == eGridInfo.giCFCurrent)
                                                            {
                                                                // For Current, the update runs with an empty option
                                                                // set, and mApproachCoordFactor is read back after
                                                                // it.
                                                                net.UpdateApproachCoordFactor(k, x, default(SetOf<sHereOrThereEnum>));
                                                                ProtI = ((SynApproach)ProtJ.mApproachs[x]).mApproachCoordFactor;
                                                            }
                                                            else
                                                            {
                                                                // For Natural, the update runs with both
                                                                // SIM_USE_THIS_NODE and SIM_USE_NEXT_NODE set, and
                                                                // then the same field is read back.
                                                                net.UpdateApproachCoordFactor(k, x, new SetOf<sHereOrThereEnum> { sHereOrThereEnum.SIM_USE_THIS_NODE, sHereOrThereEnum.SIM_USE_NEXT_NODE });
                                                                ProtI = ((SynApproach)ProtJ.mApproachs[x]).mApproachCoordFactor;
                                                            }
                                                            // CF labels sit unrotated at the link midpoint.
                                                            AddLinkDiagramText(net, img, Lay, Sty, ProtJ, x, false, infoType, GrapHelpUnitUnit.dStr(ProtI));
                                                        }
                                                    }
                                                }
                                            }
                                            x += 1;
                                        }
                                    }
                                }
                                k += 1;
                            }
                            break;
                        }
                    /* 'LinkCF: End ------------------------------------------------------------------------------------ */
                    default:
                        break;
                } // eof-select
            }
            // Network-wide preparation for node labels: NatCycles needs CalcNatCycs, and IntDelay,
            // LOS and Score need CalcNetMOEs. The ICU and HCM node cases compute per node instead.
            if (InfoType == eGridInfo.giNatCycles)
            {
                net.CalcNatCycs(CommonConstants.ALL_NODES);
            }
            else
            {
                if (InfoType == eGridInfo.giIntDelay ||
                  InfoType == eGridInfo.giLOS ||
                  InfoType == eGridInfo.giScore)
                {
                    net.CalcNetMOEs(CommonConstants.ALL_NODES);
                }
            }
            k = 1;
            while (k <= net.mMaxNodeId)
            {
                ProtJ = net.NetNode(k);
                if (ProtJ is not null)
                {
                    switch (InfoType)
                    {
                        // Node number labels show the loop index k, which is the id used with
                        // NetNode.
                        case eGridInfo.giNodeNumber:
                        {
                            Txt1 = GrapHelpUnitUnit.dStr(k);
                            AddNodeDiagramText(net, img, Lay, Sty, ProtJ, Txt1);
                            break;
                        }
                        case eGridInfo.giZones:
                        {
                            Txt1 = ProtJ.mNodeZone;
                        AddNodeDiagramText(net, img, Lay, Sty, ProtJ, Txt1);
                        break;
                    }
                        // Only signals get a lock label; it reads Lk when the time plan is locked
                        // and Un otherwise.
                        case eGridInfo.giLocks:
                    {
                        if (ProtJ is CoreSignal)
                        {
                            if (ProtJ.GetTimePlan().timePlanScenario.mTimePlanIsLocked)
                            {
                                AddNodeDiagramText(net, img, Lay, Sty, ProtJ, "Lk");
                            }
                            else
                            {
                                AddNodeDiagramText(net, img, Lay, Sty, ProtJ, "Un");
                            }
                        }
                        break;
                    }
                        case eGridInfo.giICU:
                    {
                        if (ProtJ is CoreIntersection only)
                        {
                            // ICU is recomputed for each intersection before ICUTotal is read. It
                            // is shown as a percentage with one decimal, so 0.853 becomes 85.3
                            // followed by %.
                            SynNodeSModel.PerformICUCalc(only);
                            Txt1 = GrapHelpUnitUnit.FormatFloatE(only.ICUTotal * 100.0, 1) + "%";
                            AddNodeDiagramText(net, img, Lay, Sty, ProtJ, Txt1);
                        }

                        break;
                    }
                        case eGridInfo.giIntDelay:
                        case eGridInfo.giLOS:
                        case eGridInfo.giScore:
                        {
                        // CoreUnsig nodes are handled first and leave the case through their own
                        // break. Signals are handled after that, and other node types get no
                        // label.
                        if (ProtJ is CoreUnsig)
                        {
                            SynUnsignalCalcHelper.PerformHCMCalc((CoreUnsig)ProtJ);
                            // Only types up to uAllWay in the eUnsigType order get a delay or LOS;
                            // later types show U.
                            if (((CoreUnsig)ProtJ).UNS_IntType <= eUnsigType.uAllWay)
                            {
                                ProtC = ((CoreUnsig)ProtJ).mNodeDelay;
                                // For Score, an unsignalized node shows its delay, the same as for
                                // IntDelay. A delay of exactly 9999 is shown as Err instead of a
                                // number.
                                if (InfoType == eGridInfo.giLOS)
                                {
                                    Txt1 = SynConstants.DoHCMUnsLos(((CoreUnsig)ProtJ).mNodeDelay);
                                }
                                else
                                {
                                    if (ProtC != 9999)
                                    {
                                        Txt1 = GrapHelpUnitUnit.FormatFloatE(ProtC, 1);
                                    }
                                    else
                                    {
                                        Txt1 = "Err";
                                    }
                                }
                            }
                            else
                            {
                                Txt1 = "U";
                            }
                            AddNodeDiagramText(net, img, Lay, Sty, ProtJ, Txt1);
                            break;
                        }

                        if (ProtJ is CoreSignal)
                        {
                            {
                                // GetIntLOS returns the LOS text and writes the delay into ProtC;
                                // the IntDelay branch calls it only to get that delay.
                                if (InfoType == eGridInfo.giLOS)
                                {
                                    Txt1 = ((SynSignal)ProtJ).GetIntLOS(ref ProtC);
                                }
                                else if (InfoType == eGridInfo.giIntDelay)
                                {
                                    ((SynSignal)ProtJ).GetIntLOS(ref ProtC);
                                    // As in the unsignalized branch, a delay of 9999 is shown as
                                    // Err.
                                    if (ProtC != 9999)
                                    {
                                        Txt1 = GrapHelpUnitUnit.FormatFloatE(ProtC, 1);
                                    }
                                    else
                                    {
                                        Txt1 = "Err";
                                    }
                                }
                                else
                                {
                                    // For Score, a signal whose plan is not actuated shows
                                    // CalcSignalNodeDelay as a whole number. An actuated plan gets
                                    // an empty string, which is still passed to
                                    // AddNodeDiagramText.
                                    if (!ProtJ.GetTimePlan().TimePlanControlTypeIsActuated())
                                    {
                                        Txt1 = GrapHelpUnitUnit.dStr(((SynSignal)ProtJ).CalcSignalNodeDelay());
                                    }
                                    else
                                    {
                                        Txt1 = string.Empty;
                                    }
                                }

                                AddNodeDiagramText(net, img, Lay, Sty, ProtJ, Txt1);
                                break;
                            }
                        }

                        break;
                    }
                        // For HCM2010 labels, FillHCM2010Data returns the pointer set and also
                        // sets loHCMType, which picks the branch. Every outcome, including
                        // NON_COMPLIANT and a failed roundabout setup, ends in AddNodeDiagramText,
                        // with an empty string when no value was found.
                        case eGridInfo.giHCM2010IntDelay:
                        case eGridInfo.giHCM2010LOSNode:
                    {
                        aHCM2010 = GraphicsConstants.FillHCM2010Data(ProtJ, ref loHCMType);
                        Txt1 = string.Empty;
                        if (InfoType == eGridInfo.giHCM2010LOSNode)
                        {
                            switch (loHCMType)
                            {
                                case HcmTypeCode.SIGNAL:
                                {
                                    // Signal LOS comes from the node delay of the mHCM2010 object
                                    // through LOSByDelay.
                                    Txt1 = ((SynSignal)ProtJ).mHCM2010.LOSByDelay(((SynSignal)ProtJ).mHCM2010.NodeDelay());
                                    break;
                                }

                                case HcmTypeCode.AWSC:
                                {
                                    // The AWSC intersection LOS field is turned into a single
                                    // character with Convert.ToChar.
                                    Txt1 = System.Convert.ToChar(aHCM2010.PointerAWSC.Value.IntersectionInformation.levelOfService_intersection).ToString();
                                    
                                    break;
                                }

                                case HcmTypeCode.TWSC:
                                {
                                    // Two-way stop nodes get no node LOS here; their delay is
                                    // shown only in the delay branch.
                                    Txt1 = string.Empty;
                                    
                                    break;
                                }

                                case HcmTypeCode.ROUND_ABOUT:
                                {
                                    // A new roundabout object is built for each node. If
                                    // SetRoundaboutNode fails, break leaves the case with Txt1
                                    // still empty, and the finally block runs on that path too.
                                    try
                                    {
                                            Rndbt2010 = new HCM2010_Roundabout(net);
                                            if (!Rndbt2010.SetRoundaboutNode(net, ProtJ.mNodeId))
                                                break;
                                            {
                                                Rndbt2010.CalculateLegs();
                                                Txt1 = Rndbt2010.mRoundaboutLOS;
                                            }
                                    }
                                    finally
                                    {
                                            Rndbt2010 = null;
                                    }

                                    break;
                                }
                            }
                        }
                        else
                        {
                            // In the delay branch, each value is formatted with one decimal.
                            switch (loHCMType)
                            {
                                case HcmTypeCode.SIGNAL:
                                {
                                    Txt1 = GrapHelpUnitUnit.FormatFloatE(((SynSignal)ProtJ).mHCM2010.NodeDelay(), 1);
                                    break;
                                }

                                case HcmTypeCode.AWSC:
                                {
                                    Txt1 = GrapHelpUnitUnit.FormatFloatE(aHCM2010.PointerAWSC.Value.IntersectionInformation.controlDelay_intersection, 1);
                                    break;
                                }

                                case HcmTypeCode.TWSC:
                                {
                                    Txt1 = GrapHelpUnitUnit.FormatFloatE(aHCM2010.PointerTWSC.Value.IntersectionInformation.controlDelay_intersection, 1);
                                    break;
                                }

                                case HcmTypeCode.ROUND_ABOUT:
                                {
                                    try
                                    {
                                            Rndbt2010 = new HCM2010_Roundabout(net);
                                            if (!Rndbt2010.SetRoundaboutNode(net, ProtJ.mNodeId))
                                                break;
                                            {
                                                Rndbt2010.CalculateLegs();
                                                Txt1 = GrapHelpUnitUnit.FormatFloatE(Rndbt2010.mRoundaboutDelay, 1);
                                            }
                                    }
                                    finally
                                    {
                                            Rndbt2010 = null;
                                    }

                                    break;
                                }
                            }
                        }

                        AddNodeDiagramText(net, img, Lay, Sty, ProtJ, Txt1);
                        break;
                    }
                        // HCM6th labels classify the node with GetHCMType instead of
                        // FillHCM2010Data and run the signal computation per node.
                        case eGridInfo.giHCM6thIntDelay:
                        case eGridInfo.giHCM6thLOSNode:
                    {
                        Txt1 = string.Empty;
                        loHCMType = GetHCMType(ProtJ);
                        if (InfoType == eGridInfo.giHCM6thLOSNode)
                        {
                            switch (loHCMType)
                            {
                                case HcmTypeCode.SIGNAL:
                                {
                                    var ProtU1 = (SynSignal)ProtJ;
                                    // The signal is passed by ref through a local variable. The
                                    // LOS is read only when PerformHCM6thComputation returns null
                                    // or empty; any other result leaves the label empty.
                                    if (string.IsNullOrEmpty(HCMSignalizedComputation.PerformHCM6thComputation(ref ProtU1, true)))
                                    {
                                        Txt1 = ProtU1.mHCM6th.LOSByDelay(ProtU1.mHCM6th.NodeDelay());
                                    }

                                    break;
                                }

                                case HcmTypeCode.AWSC:
                                {
                                    // AWSC data come from FillHCM6thData, which writes loHCMType
                                    // again; the switch has already picked this case, so that
                                    // write does not change the branch.
                                    var aHCM6th = GraphicsConstants.FillHCM6thData(ProtJ, ref loHCMType);
                                    Txt1 = System.Convert.ToChar(aHCM6th.PointerAWSC.Value.IntersectionInformation.levelOfService_intersection).ToString();
                                    

                                    break;
                                }

                                case HcmTypeCode.TWSC:
                                {
                                    Txt1 = string.Empty;
                                   
                                    break;
                                }

                                case HcmTypeCode.ROUND_ABOUT:
                                {
                                    try
                                    {
                                            GraphicsConstants.FillHCM6thData(ProtJ, ref loHCMType);
                                            Rndbt6th = new HCM6th_Roundabout(net);
                                            if (!Rndbt6th.SetRoundaboutNode(net, ProtJ.mNodeId))
                                                break;
                                            {
                                                Rndbt6th.CalculateLegs();
                                                Txt1 = Rndbt6th.mRoundaboutLOS;
                                            }
                                    }
                                    finally
                                    {
                                            Rndbt6th = null;
                                    }

                                    break;
                                }
                            }
                        }
                        else
                        {
                            switch (loHCMType)
                            {
                                case HcmTypeCode.SIGNAL:
                                {
                                    var ProtU2 = (SynSignal)ProtJ;
                                    if (string.IsNullOrEmpty(HCMSignalizedComputation.PerformHCM6thComputation(ref ProtU2, true)))
                                    {
                                            Txt1 = GrapHelpUnitUnit.FormatFloatE(ProtU2.mHCM6th.NodeDelay(), 1);
                                    }

                                    break;
                                }

                                case HcmTypeCode.AWSC:
                                {
                                    // The AWSC and TWSC delays read controlDelay_intersection from
                                    // a new FillHCM6thData call for each node.
                                    Txt1 = GrapHelpUnitUnit.FormatFloatE(GraphicsConstants.FillHCM6thData(ProtJ, ref loHCMType).PointerAWSC.Value.IntersectionInformation.controlDelay_intersection, 1);
                                    break;
                                }

                                case HcmTypeCode.TWSC:
                                {
                                    Txt1 = GrapHelpUnitUnit.FormatFloatE(GraphicsConstants.FillHCM6thData(ProtJ, ref loHCMType).PointerTWSC.Value.IntersectionInformation.controlDelay_intersection, 1);
                                    break;
                                }

                                case HcmTypeCode.ROUND_ABOUT:
                                {
                                    try
                                    {
                                            GraphicsConstants.FillHCM6thData(ProtJ, ref loHCMType);
                                            Rndbt6th = new HCM6th_Roundabout(net);
                                            if (!Rndbt6th.SetRoundaboutNode(net, ProtJ.mNodeId))
                                                break;
                                            {
                                                Rndbt6th.CalculateLegs();
                                                Txt1 = GrapHelpUnitUnit.FormatFloatE(Rndbt6th.mRoundaboutDelay, 1);
                                            }
                                    }
                                    finally
                                    {
                                            Rndbt6th = null;
                                    }

                                    break;
                                }
                            }
                        }

                        AddNodeDiagramText(net, img, Lay, Sty, ProtJ, Txt1);
                        break;
                        }
                        // HCM7th labels follow the HCM6th steps one for one, using
                        // PerformHCM7thComputation, FillHCM7thData and HCM7th_Roundabout.
                        case eGridInfo.giHCM7thIntDelay:
                    case eGridInfo.giHCM7thLOSNode:
                        {
                            Txt1 = string.Empty;
                            loHCMType = GetHCMType(ProtJ);
                            if (InfoType == eGridInfo.giHCM7thLOSNode)
                            {
                                switch (loHCMType)
                                {
                                    case HcmTypeCode.SIGNAL:
                                        {
                                            var ProtU3 = (SynSignal)ProtJ;
                                            if (string.IsNullOrEmpty(HCMSignalizedComputation.PerformHCM7thComputation(ref ProtU3, true)))
                                            {
                                                Txt1 = ProtU3.mHCM7th.LOSByDelay(ProtU3.mHCM7th.NodeDelay());
                                            }

                                            break;
                                        }

                                    case HcmTypeCode.AWSC:
                                        {
                                            var aHCM7th = GraphicsConstants.FillHCM7thData(ProtJ, ref loHCMType);
                                            Txt1 = System.Convert.ToChar(aHCM7th.PointerAWSC.Value.IntersectionInformation.levelOfService_intersection).ToString();


                                            break;
                                        }

                                    case HcmTypeCode.TWSC:
                                        {
                                            Txt1 = string.Empty;

                                            break;
                                        }

                                    case HcmTypeCode.ROUND_ABOUT:
                                        {
                                            try
                                            {
                                                GraphicsConstants.FillHCM7thData(ProtJ, ref loHCMType);
                                                Rndbt7th = new HCM7th_Roundabout(net);
                                                if (!Rndbt7th.SetRoundaboutNode(net, ProtJ.mNodeId))
                                                    break;
                                                {
                                                    Rndbt7th.CalculateLegs();
                                                    Txt1 = Rndbt7th.mRoundaboutLOS;
                                                }
                                            }
                                            finally
                                            {
                                                Rndbt7th = null;
                                            }

                                            break;
                                        }
                                }
                            }
                            else
                            {
                                switch (loHCMType)
                                {
                                    case HcmTypeCode.SIGNAL:
                                        {
                                            var ProtU4 = (SynSignal)ProtJ;
                                            if (string.IsNullOrEmpty(HCMSignalizedComputation.PerformHCM7thComputation(ref ProtU4, true)))
                                            {
                                                Txt1 = GrapHelpUnitUnit.FormatFloatE(ProtU4.mHCM7th.NodeDelay(), 1);
                                            }

                                            break;
                                        }

                                    case HcmTypeCode.AWSC:
                                        {
                                            Txt1 = GrapHelpUnitUnit.FormatFloatE(GraphicsConstants.FillHCM7thData(ProtJ, ref loHCMType).PointerAWSC.Value.IntersectionInformation.controlDelay_intersection, 1);
                                            break;
                                        }

                                    case HcmTypeCode.TWSC:
                                        {
                                            Txt1 = GrapHelpUnitUnit.FormatFloatE(GraphicsConstants.FillHCM7thData(ProtJ, ref loHCMType).PointerTWSC.Value.IntersectionInformation.controlDelay_intersection, 1);
                                            break;
                                        }

                                    case HcmTypeCode.ROUND_ABOUT:
                                        {
                                            try
                                            {
                                                GraphicsConstants.FillHCM7thData(ProtJ, ref loHCMType);
                                                Rndbt7th = new HCM7th_Roundabout(net);
                                                if (!Rndbt7th.SetRoundaboutNode(net, ProtJ.mNodeId))
                                                    break;
                                                {
                                                    Rndbt7th.CalculateLegs();
                                                    Txt1 = GrapHelpUnitUnit.FormatFloatE(Rndbt7th.mRoundaboutDelay, 1);
                                                }
                                            }
                                            finally
                                            {
                                                Rndbt7th = null;
                                            }

                                            break;
                                        }
                                }
                            }

                            // Drawn even when Txt1 is still empty, for example for NON_COMPLIANT
                            // nodes.
                            AddNodeDiagramText(net, img, Lay, Sty, ProtJ, Txt1);
                            break;
                        }
                        // Cycle labels: CoreUnsig intersections show U. Other intersections show
                        // the time plan cycle through formatDec10, followed by A for an actuated
                        // plan or by * when mFirstNodeIsMaster is set, never both.
                        // Non-intersections get no label.
                        case eGridInfo.giCycles:
                        {
                            if (ProtJ is CoreIntersection)
                            {
                                if (ProtJ is CoreUnsig)
                                {
                                    Txt1 = "U";
                                }
                                else
                                {
                                    // L is reused here; the CF countdown has already finished by
                                    // this point.
                                    L = ProtJ.GetTimePlan().timePlanScenario.mTimePlanCycle;
                                    Txt1 = GrapHelpUnitUnit.formatDec10(L);
                                    if (ProtJ.GetTimePlan().TimePlanControlTypeIsActuated())
                                    {
                                        Txt1 += "A";
                                    }
                                    else if (ProtJ.GetTimePlan().mFirstNodeIsMaster)
                                    {
                                        Txt1 += "*";
                                    }
                                }

                                AddNodeDiagramText(net, img, Lay, Sty, ProtJ, Txt1);
                            }
                                break;
                        }
                        case eGridInfo.giNatCycles:
                        {
                            if (ProtJ is CoreIntersection)
                            {
                                if (ProtJ is CoreUnsig)
                                {
                                    Txt1 = "U";
                                }
                                else
                                {
                                    // The natural cycle is cast to int before formatDec10, which
                                    // drops any fractional part.
                                    Txt1 = GrapHelpUnitUnit.formatDec10((int)ProtJ.GetTimePlan().timePlanScenario.mNaturalCycle);
                                }

                                AddNodeDiagramText(net, img, Lay, Sty, ProtJ, Txt1);
                            }

                            break;
                        }
                    } // eof-select
                } // eof-if
                k += 1;
            }
        }

        /// <summary>
        /// Drops the scene, so IsDiagramCreated becomes false; _hitTestItems stays as it is until
        /// the next MakeDiagramScene.
        /// </summary>
        public void Clear()
        {
            _diagramScene = null;
        }

        /// <summary>
        /// Tests the point against the volume diagrams held on the global net manager's links, not
        /// against this scene. The outputs are reset first, so on false volDiag is null and f is
        /// LN_NONE. Nodes are searched in id order and directions 1 to 9 within each node, and the
        /// first diagram whose HitTest succeeds is returned with the direction it reported in f.
        /// </summary>
        public bool IsPointOnDiagram(SynNetwork net, PointInfo pt, ref TVolDiagram volDiag, ref DirectionEnum f)
        {
            bool tMOE = false;
            int j = 0;
            int k = 0;
            tMOE = false;
            f = DirectionEnum.LN_NONE;
            volDiag = null;
            // Scaled by 10 into the units the scene text uses.
            pt.x *= 10;
            pt.y *= 10;
            // Returns false when the manager or the network is missing, and also, below, when the
            // map diagram type is ttNone.
            if (NetManagerHelper.gNetManager is null || net is null)
                return false;
            if (net.mMapDiagramType != eTextType.ttNone)
            {
                k = 1;
                while (k <= net.mMaxNodeId)
                {
                    if (net.NetNode(k) is not null)
                    {
                        j = 1;
                        while (j <= 9)
                        {
                            if (net.NetNode(k).mApproachs[j] is not null)
                            {
                                // The manager's node slot and its link j can each be missing; the
                                // null-conditional chain then gives null and the slot is skipped.
                                var diagram = NetManagerHelper.gNetManager.mNodes[k]?.GetLink(j)?.VolDiagram;
                                if (diagram is not null)
                                {
                                    tMOE = diagram.HitTest(pt, ref f);
                                    if (tMOE)
                                    {
                                        volDiag = diagram;
                                        return tMOE;
                                    }
                                }
                            }
                            j += 1;
                        }
                    }
                    k += 1;
                }
            }
            return tMOE;
        }

        /// <summary>
        /// Searches the labels stored by the last MakeDiagramScene in the order they were added,
        /// and sets hitInfo to null when nothing matches. For a DST label, the length piece is
        /// checked before speed and DST.
        /// </summary>
        public bool IsPointOnLinkDiagram(PointInfo point, out LinkDiagramHitTestInfo hitInfo)
        {
            foreach (var hitTestItem in _hitTestItems)
            {
                if (hitTestItem.HitTest(point))
                {
                    hitInfo = hitTestItem;
                    return true;
                }
            }
            hitInfo = null;
            return false;
        }

        /// <summary>
        /// Rebuilds the whole overlay: a new scene, an empty hit-test list, one layer and one text
        /// style, then all labels through GridInfo. It needs NetManagerHelper.gNetManager to be
        /// set, because its terrain colour table supplies the layer colour.
        /// </summary>
        public void MakeDiagramScene(SynNetwork net)
        {
            _diagramScene = new Scene();
            // Cleared before GridInfo refills it, so hit results come only from this build.
            _hitTestItems.Clear();
            if (CommonInterfacesInit.MainView is not null)
            {
                CommonInterfacesInit.MainView.SetStatus("Generating Info Image", 0);
            }
            var layer = _diagramScene.CreateAddLayer("Name", NetManagerHelper.gNetManager.mNetTerrainItemsColors[0, 14]);
            var style = _diagramScene.CreateAddStyle("Names", 0, "Arial Narrow", false, false);
            // When both info types are off, the scene stays empty, but IsDiagramCreated still
            // becomes true.
            if (net.mMapLinkInfoType != eGridInfo.giLinkNone || net.mMapNodeInfoType != eGridInfo.giNone)
            {
                GridInfo(net, _diagramScene, layer, style);
            }
        }

        /// <summary>
        /// Draws the scene built by MakeDiagramScene. Call it only while IsDiagramCreated is true,
        /// since _diagramScene is used without a check.
        /// </summary>
        public void Paint(WorldInfo wi, Direct2DImage tcan, int rop, System.Windows.Media.Color bkErase)
        {
            _diagramScene.PaintScene(wi, tcan, rop, bkErase);
        }
    }
}
