/*
 * Builds, draws and stores routes between an origin and a driveway node on the network held in
 * FNet, with dmTIA supplying the movement rules and the insert and update queries. DoCreateRoute
 * asks the router for a node path, checks that each three-node movement along it is allowed, picks
 * a volume node and a PB node, then writes the route row and its ordered path rows.
 * DoFindAdjacentNodes and DoSaveManualRoute support building a route by hand: the first fills
 * FPNodes with allowed next nodes, and the second stores FRtNodes under FRtID. DoUpdateVolumes
 * walks every origin and driveway pair in both directions, and the drawing helpers render route
 * segments and highlighted nodes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using System.Data.SqlClient;
using GrapHelpUnit;
using linecalc6;
using log4net;
using Microsoft.Data.Sqlite;
using Newtonsoft.Json.Linq;
using MapPanel6;
using SynchroStudio;
using SynMainDM;
using SynNetworkSUnit;
using SynRoutingUnit;
using SynTIADevelopmentDM;
using SynTIADM;
using static SynTIADM.SynTIADMUnit;
using SynchroStudio.Models.V12.Core;

namespace SynTIAFrm
{
    /// <summary>Interaction logic for frmTIA.xaml</summary>
    public partial class TfrmTIA : Window
    {
        /// <summary>
        /// Stores a route only if the router returns at least three nodes and every movement along
        /// it passes IsMovePossible; otherwise nothing is written, not even the path rows. With
        /// RouteID below 1 a new route row is inserted; otherwise the existing row is updated in
        /// place.
        /// </summary>
        private void DoCreateRoute(long RouteID, long OriginID, long OriginNodeID, long DrivewayID, long DrivewayNodeID, bool Hide, bool Inbound)
        {
            int i = 0;
            int j = 0;
            long width = 0L;
            long height = 0L;
            int vol = 0;
            long f = 0L;
            long g = 0L;
            long h = 0L;
            long VolNodeID = 0L;
            long PBNodeID = 0L;
            long id = 0L;
            bool Success = false;
            linecalc6.RectInfo ext = new RectInfo();
            SynchroStudio.Models.V12.Core.TCNode Node;
            string Typ = string.Empty;
            bool f1 = false;
            var PNodes = new GrapHelpUnit.TIntegerValuesList();
            int[] RtNodes;
            DoCreateRoute_UpdateTIARoute UpdateTIARoute = null;
            // Overwrites the volume node, PB node and volume of an existing route row, leaving its
            // origin, driveway, flags and description unchanged.
            UpdateTIARoute = (ID, Vid, Pid, V) =>
            {
                dmTIA.qryUpdateTIARoute.Parameters.Clear();
                dmTIA.qryUpdateTIARoute.Parameters.AddWithValue("@pVNode", Vid);
                dmTIA.qryUpdateTIARoute.Parameters.AddWithValue("@pPNode", Pid);
                dmTIA.qryUpdateTIARoute.Parameters.AddWithValue("@pVol", V);
                dmTIA.qryUpdateTIARoute.Parameters.AddWithValue("@pID", ID);
                dmTIA.qryUpdateTIARoute.ExecuteNonQuery();
            };
            VolNodeID = 0L;
            PBNodeID = 0L;
            vol = 0;
            // Fills ext with the map extents; i is only a by-ref output here and is reset before
            // it is used as a loop index.
            MapPanel1.FindExts(ref ext, ref i);
            width = ext.r - ext.L;
            height = ext.t - ext.b;
            // Sets the movement penalty to twice the diagonal of the map extents, for example 300
            // wide by 400 high gives a diagonal of 500 and a penalty of 1000, presumably large
            // enough to outweigh any real path length.
            dmTIA.MovementPenalty = (long)Math.Round(Convert.ToDouble(2d * Math.Sqrt((width * width) + (height * height))), MidpointRounding.ToEven);
            id = RouteID;
            PNodes = new GrapHelpUnit.TIntegerValuesList();
            // The checked casts throw OverflowException if a node ID does not fit in an int,
            // rather than passing a wrapped ID to the router.
            RtNodes = SynRoutingUnitUnit.FindRoute2(checked((int)OriginNodeID), checked((int)DrivewayNodeID), Inbound, FCurDev.RouteTime);

            i = 0;
            while (i <= RtNodes.Length - 1)
            {
                PNodes.AddIntegerValueToList(RtNodes[i]);
                i = i + 1;
            }

            Success = true;
            // With fewer than three nodes there is no from-through-to movement to check or
            // measure, so the route is rejected.
            if (PNodes.Count < 3)
            {
                Success = false;
            }
            else
            {
                i = 0;
                // Slides a window of three node IDs along the path (width, height and g hold node
                // IDs here, not sizes) and stops at the first movement that is not allowed; a
                // five-node path checks windows starting at 0, 1 and 2.
                while (i <= checked(PNodes.Count - 3))
                {
                    width = PNodes.GetListIntegerValue(i);
                    height = PNodes.GetListIntegerValue(checked(i + 1));
                    g = PNodes.GetListIntegerValue(checked(i + 2));
                    if (!dmTIA.IsMovePossible(width, height, g))
                    {
                        Success = false;
                    }

                    if (!Success)
                    {
                        break;
                    }
                    else
                    {
                        i = i + 1;
                    }
                }
            }

            if (Success)
            {
                f1 = false;
                VolNodeID = 0L;
                // Only interior nodes (indexes 1 to Count-2) are considered, so each has
                // neighbours on both sides for GetMovementVolume. Inbound takes the first
                // non-External, non-Bend node from the start of the list, outbound the first from
                // the end; f1 keeps that first match while the loop runs to completion. If none
                // qualifies, VolNodeID and vol stay 0.
                if (Inbound)
                {
                    i = 1;
                    while (i <= checked(PNodes.Count - 2))
                    {
                        {
                            var withBlock1 = FNet;
                            Node = withBlock1.NetNode(checked((int)PNodes.GetListIntegerValue(i)));
                        }

                        Typ = TCNode.GetIntersectionType(Node);
                        if (!f1 & Typ != "External" & Typ != "Bend")
                        {
                            VolNodeID = Node.mNodeId;
                            width = PNodes.GetListIntegerValue(checked(i - 1));
                            height = PNodes.GetListIntegerValue(i);
                            g = PNodes.GetListIntegerValue(checked(i + 1));
                            vol = dmTIA.GetMovementVolume(width, height, g);
                            f1 = true;
                        }

                        i = i + 1;
                    }
                }
                else
                {
                    // Same rule as the inbound branch, scanning from the end of the list toward
                    // the start.
                    i = checked(PNodes.Count - 2);
                    while (i >= 1)
                    {
                        {
                            var withBlock2 = FNet;
                            Node = withBlock2.NetNode(checked((int)PNodes.GetListIntegerValue(i)));
                        }

                        Typ = TCNode.GetIntersectionType(Node);
                        if (!f1 & Typ != "External" & Typ != "Bend")
                        {
                            VolNodeID = Node.mNodeId;
                            width = PNodes.GetListIntegerValue(checked(i - 1));
                            height = PNodes.GetListIntegerValue(i);
                            g = PNodes.GetListIntegerValue(checked(i + 1));
                            vol = dmTIA.GetMovementVolume(width, height, g);
                            f1 = true;
                        }

                        i = i - 1;
                    }
                }
            }

            if (Success)
            {
                f1 = false;
                PBNodeID = 0L;
                // Unlike the volume scan, this one includes both end nodes. Inbound takes the last
                // qualifying node in the list and outbound the first, which is the opposite end
                // from the one the volume scan favours. PBNodeID stays 0 if no node qualifies.
                if (Inbound)
                {
                    i = checked(PNodes.Count - 1);
                    while (i >= 0)
                    {
                        {
                            var withBlock3 = FNet;
                            Node = withBlock3.NetNode(checked((int)PNodes.GetListIntegerValue(i)));
                        }

                        Typ = TCNode.GetIntersectionType(Node);
                        if (!f1 & Typ != "External" & Typ != "Bend")
                        {
                            PBNodeID = Node.mNodeId;
                            f1 = true;
                        }

                        i = i - 1;
                    }
                }
                else
                {
                    i = 0;
                    while (i <= checked(PNodes.Count - 1))
                    {
                        {
                            var withBlock4 = FNet;
                            Node = withBlock4.NetNode(checked((int)PNodes.GetListIntegerValue(i)));
                        }

                        Typ = TCNode.GetIntersectionType(Node);
                        if (!f1 & Typ != "External" & Typ != "Bend")
                        {
                            PBNodeID = Node.mNodeId;
                            f1 = true;
                        }

                        i = i + 1;
                    }
                }
            }

            if (Success)
            {
                // A new row gets its ID from GetLastID right after the insert, so the path rows
                // below can refer to it.
                if (id < 1L)
                {
                    dmTIA.qryInsTIARoute.Parameters.Clear();
                    dmTIA.qryInsTIARoute.Parameters.AddWithValue("@DevID", FCurDev.ID);
                    dmTIA.qryInsTIARoute.Parameters.AddWithValue("@TIA_ID", dmTIA.TIAID);
                    dmTIA.qryInsTIARoute.Parameters.AddWithValue("@OriginID", OriginID);
                    dmTIA.qryInsTIARoute.Parameters.AddWithValue("@DrivewayID", DrivewayID);
                    if (Hide)
                    {
                        dmTIA.qryInsTIARoute.Parameters.AddWithValue("@Hide", 1);
                    }
                    else
                    {
                        dmTIA.qryInsTIARoute.Parameters.AddWithValue("@Hide", 0);
                    }

                    dmTIA.qryInsTIARoute.Parameters.AddWithValue("@Define", 0);
                    // The description puts the start of the trip first: driveway to origin for
                    // outbound, origin to driveway for inbound.
                    if (!Inbound)
                    {
                        dmTIA.qryInsTIARoute.Parameters.AddWithValue("@Inbound", 0);
                        dmTIA.qryInsTIARoute.Parameters.AddWithValue("@Route", dmTIA.GetDrivewayDesc(DrivewayID, FCurDev.ID) + " to " + dmTIA.GetOriginDesc(OriginID, FCurDev.ID));
                    }
                    else
                    {
                        dmTIA.qryInsTIARoute.Parameters.AddWithValue("@Inbound", 1);
                        dmTIA.qryInsTIARoute.Parameters.AddWithValue("@Route", dmTIA.GetOriginDesc(OriginID, FCurDev.ID) + " to " + dmTIA.GetDrivewayDesc(DrivewayID, FCurDev.ID));
                    }

                    dmTIA.qryInsTIARoute.Parameters.AddWithValue("@VolNodeID", VolNodeID);
                    dmTIA.qryInsTIARoute.Parameters.AddWithValue("@Vol", vol);
                    dmTIA.qryInsTIARoute.Parameters.AddWithValue("@PBNodeID", PBNodeID);
                    dmTIA.qryInsTIARoute.ExecuteNonQuery();
                    id = SynMainDMUnit.dmMain.GetLastID();
                }
                else
                {
                    UpdateTIARoute(id, VolNodeID, PBNodeID, vol);
                }

                // Existing path rows are cleared before the new ones are inserted, so a rebuilt
                // route does not keep nodes from an earlier path. RtOrder starts at 1 and follows
                // the router's node order.
                DoClearRoutePath(id);
                j = 1;
                i = 0;
                while (i <= checked(PNodes.Count - 1))
                {
                    dmTIA.qryInsRoutes.Parameters.Clear();
                    dmTIA.qryInsRoutes.Parameters.AddWithValue("@DevID", FCurDev.ID);
                    dmTIA.qryInsRoutes.Parameters.AddWithValue("@TIA_ID", dmTIA.TIAID);
                    dmTIA.qryInsRoutes.Parameters.AddWithValue("@RouteID", id);
                    dmTIA.qryInsRoutes.Parameters.AddWithValue("@NodeID", PNodes.GetListIntegerValue(i));
                    dmTIA.qryInsRoutes.Parameters.AddWithValue("@RtOrder", j);
                    dmTIA.qryInsRoutes.ExecuteNonQuery();
                    j = j + 1;
                    i = i + 1;
                }
            }
        }

        /// <summary>
        /// Outlines a node with a circle in the highlight colour, its radius 1.5 times the
        /// network's intersection radius.
        /// </summary>
        private void DoDrawNodeCircle(linecalc6.WorldInfo wi, linecalc6.PointInfo pt)
        {
            System.Windows.Media.Pen p;
            int w = 0;
            linecalc6.LineInfo li = new LineInfo();
            int r = 0;
            w = 3;
            {
                var withBlock = FNet;
                // For example, an intersection radius of 20 gives r = 30, so the ellipse is
                // bounded by pt.x ± 30 and pt.y ± 30.
                r = (int)Math.Round(Convert.ToDouble(withBlock.mInrtersectionRadius * 1.5), MidpointRounding.ToEven);
            }

            p = new System.Windows.Media.Pen(new System.Windows.Media.SolidColorBrush(FHighlightColor), w);
            wi.mWorldOutputHandle.pen = p;
            li.p1.x = pt.x + r;
            li.p1.y = pt.y;
            // With no brush set, only the outline is drawn and whatever lies under the node stays
            // visible.
            wi.mWorldOutputHandle.brush = null;
            linecalc6Unit.DrawWorldEllipse(wi, new RectInfo { L = pt.x - r, r = pt.x + r, t = pt.y + r, b = pt.y - r });
        }

        /// <summary>
        /// Draws a curved route segment as a cubic Bezier from li.p1 to li.p2 with control points
        /// Bez1 and Bez2, drawn as straight pieces in the route colour.
        /// </summary>
        private void DoDrawRouteBezier(linecalc6.WorldInfo wi, linecalc6.LineInfo li, linecalc6.PointInfo Bez1, linecalc6.PointInfo Bez2, int wid)
        {
            System.Windows.Media.Pen p;
            double cx = 0d;
            double bx = 0d;
            double ax = 0d;
            double cy = 0d;
            double by = 0d;
            double ay = 0d;
            double t = 0d;
            linecalc6.LineInfo li2 = new LineInfo();
            int I = 0;
            int nseg = 0;
            linecalc6.PointInfo[] PBez;
            PBez = new linecalc6.PointInfo[0];
            // Scales the width from world units to output units and narrows it to 87.5%, with a
            // floor of 1 so the line never vanishes; width 10 with mul 1 and div 2 gives 4.375,
            // which rounds to 4.
            wid = (int)Math.Round((wid * wi.mWorldToOutputMul) / (double)wi.mWorldToOutputDiv * 0.875d, MidpointRounding.ToEven);
            if (wid < 1)
            {
                wid = 1;
            }

            p = new System.Windows.Media.Pen(new System.Windows.Media.SolidColorBrush(FRouteColor), wid)
            {
                StartLineCap = System.Windows.Media.PenLineCap.Round,
                EndLineCap = System.Windows.Media.PenLineCap.Round,
                LineJoin = System.Windows.Media.PenLineJoin.Round
            };
            wi.mWorldOutputHandle.pen = p;
            // These are the power-form Bezier coefficients: ax and ay are the linear terms
            // 3(B1-P0), bx and by the quadratic terms 3(B2-B1) minus the linear terms, and cx and
            // cy the cubic terms (P3-P0) minus both, so t=0 gives p1 and t=1 gives p2.
            ax = 3d * (Bez1.x - li.p1.x);
            bx = 3d * (Bez2.x - Bez1.x) - ax;
            cx = li.p2.x - li.p1.x - ax - bx;
            ay = 3d * (Bez1.y - li.p1.y);
            by = 3d * (Bez2.y - Bez1.y) - ay;
            cy = li.p2.y - li.p1.y - ay - by;
            // Twenty segments give 21 sample points at t = 0, 0.05, ..., 1, each rounded to whole
            // world coordinates.
            nseg = 20;
            Array.Resize(ref PBez, nseg + 1);
            I = 0;
            while (I <= nseg)
            {
                t = I / (double)nseg;
                PBez[I].x = (int)Math.Round(Convert.ToDouble((cx * Math.Pow(t, 3d)) + (bx * Math.Pow(t, 2d)) + (ax * t) + li.p1.x), MidpointRounding.ToEven);
                PBez[I].y = (int)Math.Round(Convert.ToDouble((cy * Math.Pow(t, 3d)) + (by * Math.Pow(t, 2d)) + (ay * t) + li.p1.y), MidpointRounding.ToEven);
                I = checked(I + 1);
            }

            // Joins each sample point to the one before it. z is zeroed and CalcLineInfo run on
            // each piece before it is drawn.
            I = checked(PBez.GetLowerBound(0) + 1);
            while (I <= PBez.GetUpperBound(0))
            {
                li2.p1 = PBez[I - 1];
                li2.p2 = PBez[I];
                li2.p1.z = 0;
                li2.p2.z = 0;
                linecalc6Unit.CalcLineInfo(ref li2);
                linecalc6Unit.DrawWorldLine(wi, li2);
                I = checked(I + 1);
            }
        }

        /// <summary>
        /// Draws a straight route segment in the route colour, scaling and flooring the width the
        /// same way as DoDrawRouteBezier.
        /// </summary>
        private void DoDrawRouteLine(linecalc6.WorldInfo wi, linecalc6.LineInfo li, int wid)
        {
            System.Windows.Media.Pen p;

            wid = (int)Math.Round((wid * wi.mWorldToOutputMul) / (double)wi.mWorldToOutputDiv * 0.875d, MidpointRounding.ToEven);
            if (wid < 1)
            {
                wid = 1;
            }

            p = new System.Windows.Media.Pen(new System.Windows.Media.SolidColorBrush(FRouteColor), wid)
            {
                StartLineCap = System.Windows.Media.PenLineCap.Round,
                EndLineCap = System.Windows.Media.PenLineCap.Round,
                LineJoin = System.Windows.Media.PenLineJoin.Round
            };
            wi.mWorldOutputHandle.pen = p;
            linecalc6Unit.DrawWorldLine(wi, li);
        }

        /// <summary>
        /// Rebuilds FPNodes with the nodes a route may move to next from node ID. Prev is used only
        /// for nodes other than the origin and driveway nodes. External nodes are left out unless
        /// they are the other end of the route.
        /// </summary>
        private void DoFindAdjacentNodes(long ID, long Prev)
        {
            int I = 0;
            int C = 0;
            long n = 0L;
            string T = string.Empty;
            // FPNodes is cleared first, so a node with no valid continuation leaves an empty list
            // rather than stale candidates.
            FPNodes.Clear();
            // At the origin node the candidates are the source nodes of its up to nine approach
            // slots; the driveway node is allowed even if it is External, which lets a route join
            // the two directly.
            if (ID == FOriginNodeID)
            {
                SynchroStudio.Models.V12.Core.TCNode Node;
                {
                    var withBlock = FNet;
                    Node = withBlock.NetNode(checked((int)ID));
                }

                I = 1;
                while (I <= 9)
                {
                    if (Node.mApproachs[I] != null)
                    {
                        n = Node.GetApproach(I).mAppSourceNodeId;
                        SynchroStudio.Models.V12.Core.TCNode WorkNode;
                        {
                            var withBlock1 = FNet;
                            WorkNode = withBlock1.NetNode(checked((int)n));
                        }

                        if ((TCNode.GetIntersectionType(WorkNode) != "External") || n == FDrivewayNodeID)
                        {
                            FPNodes.AddIntegerValueToList(checked((int)n));
                        }
                    }

                    I = checked(I + 1);
                }
            }
            else if (ID == FDrivewayNodeID)
            {
                SynchroStudio.Models.V12.Core.TCNode Node;
                {
                    var withBlock2 = FNet;
                    Node = withBlock2.NetNode(checked((int)ID));
                }

                I = 1;
                while (I <= 9)
                {
                    if (Node.mApproachs[I] != null)
                    {
                        n = Node.GetApproach(I).mAppSourceNodeId;
                        SynchroStudio.Models.V12.Core.TCNode WorkNode;
                        {
                            var withBlock3 = FNet;
                            WorkNode = withBlock3.NetNode(checked((int)n));
                        }

                        if ((TCNode.GetIntersectionType(WorkNode) != "External") || n == FOriginNodeID)
                        {
                            FPNodes.AddIntegerValueToList(checked((int)n));
                        }
                    }

                    I = checked(I + 1);
                }
            }
            else
            {
                // Elsewhere, candidates come from the allowed movements entering ID from Prev. An
                // External target is accepted only if it ends the route in its current direction:
                // the driveway for an inbound route, the origin for an outbound one.
                C = dmTIA.PossMove.Length;
                I = 0;
                while (I <= checked(C - 1))
                {
                    if (ID == dmTIA.PossMove[I].ThruNode & Prev == dmTIA.PossMove[I].FromNode)
                    {
                        n = dmTIA.PossMove[I].ToNode;
                        SynchroStudio.Models.V12.Core.TCNode Node;
                        {
                            var withBlock4 = FNet;
                            Node = withBlock4.NetNode(checked((int)n));
                        }

                        T = TCNode.GetIntersectionType(Node);
                        if ((T != "External") | (FInboundRoute && n == FDrivewayNodeID) | (!FInboundRoute && n == FOriginNodeID))
                        {
                            FPNodes.AddIntegerValueToList(checked((int)n));
                        }
                    }

                    I = checked(I + 1);
                }
            }
        }

        /// <summary>
        /// Reports whether the approach from FromNode into ToNode is curved and, if so, returns its
        /// Bezier control points. When it is not curved, Bez1 and Bez2 are left as passed in.
        /// </summary>
        private void DoIsApprCurved(ref bool Curved, ref linecalc6.PointInfo Bez1, ref linecalc6.PointInfo Bez2, long FromNode, long ToNode)
        {
            int I = 0;
            int j = 0;
            Curved = false;
            I = 1;
            // Searches the node array by mNodeId rather than by index, because a node's slot is
            // not assumed to equal its ID.
            while (I <= FNet.mMaxNodeId)
            {
                if (FNet.nodes[I] != null)
                {
                    if (FNet.nodes[I].mNodeId == ToNode)
                    {
                        SynchroStudio.Models.V12.Core.TCNode WN = FNet.nodes[I];
                        j = 1;
                        while (j <= 9)
                        {
                            // If more than one approach slot matches, the last match sets the
                            // control points.
                            if (WN.mApproachs[j] != null && WN.mApproachs[j].mAppSourceNodeId == FromNode && WN.mApproachs[j].mApproachIsCurved)
                            {
                                // The approach's control points are taken in reverse order, second
                                // point into Bez1 and first into Bez2.
                                Bez1 = WN.mApproachs[j].mBezierPoint2;
                                Bez2 = WN.mApproachs[j].mBezierPoint1;
                                Curved = true;
                            }

                            j = checked(j + 1);
                        }

                        // Stops after the first node with the target ID, whether or not a curved
                        // approach was found.
                        break;
                    }
                }

                I = checked(I + 1);
            }
        }

        /// <summary>
        /// Replaces the stored path of route FRtID with FRtNodes, numbering the rows from 1 in
        /// array order. An empty FRtNodes leaves the route with no path rows but still marks it
        /// saved.
        /// </summary>
        private void DoSaveManualRoute()
        {
            int I = 0;
            int O = 0;
            DoClearRoutePath(FRtID);
            O = 1;
            I = 0;
            while (I <= FRtNodes.Length - 1)
            {
                dmTIA.qryInsRoutes.Parameters.Clear();
                dmTIA.qryInsRoutes.Parameters.AddWithValue("@DevID", FCurDev.ID);
                dmTIA.qryInsRoutes.Parameters.AddWithValue("@TIA_ID", dmTIA.TIAID);
                dmTIA.qryInsRoutes.Parameters.AddWithValue("@RouteID", FRtID);
                dmTIA.qryInsRoutes.Parameters.AddWithValue("@NodeID", FRtNodes[I]);
                dmTIA.qryInsRoutes.Parameters.AddWithValue("@RtOrder", O);
                dmTIA.qryInsRoutes.ExecuteNonQuery();
                O = O + 1;
                I = I + 1;
            }

            // Records that the manually built path has been written.
            FRouteSaved = true;
        }

        /// <summary>
        /// Rebuilds routes for every pair of current origin and current driveway in both
        /// directions, passing any existing route ID and Hide flag to DoUpdVol. Routes flagged
        /// Define are skipped.
        /// </summary>
        private void DoUpdateVolumes()
        {
            var routeID = 0L;
            var b = false;
            var c = false;
            var d = 0L;
            var g = 0L;
            var o = 0L;
            var r = 0L;
            List<DoUpdateVolumes_RouteDetails> rtList = new List<DoUpdateVolumes_RouteDetails>();
            DoUpdateVolumes_GetRouteDetails bgr = null;
            // Finds the stored route for an origin, driveway and direction. With no match it
            // returns ID 0 and both flags false, so that pair is handled as a new, visible route.
            bgr = new DoUpdateVolumes_GetRouteDetails(
                (ref bool Hide, ref bool Define, long OrID, long DrID, bool Inbound, ref long RtID) =>
                {
                    RtID = 0;
                    Hide = false;
                    Define = false;
                    foreach (DoUpdateVolumes_RouteDetails item in rtList)
                    {
                        var withBlock = item;
                        if (withBlock.OriginID == OrID & withBlock.DrivewayID == DrID & withBlock.Inbound == Inbound)
                        {
                            Hide = withBlock.Hide;
                            Define = withBlock.Define;
                            RtID = withBlock.RouteID;
                            break;
                        }
                    }
                });
            SqliteDataReader rdOr = null;
            SqliteDataReader rdDr = null;
            SqliteDataReader dr2 = null;
            try
            {
                dmTIA.qryGetCurOrigins.Parameters.Clear();
                dmTIA.qryGetCurOrigins.Parameters.AddWithValue("@pID", FCurDev.ID);
                dmTIA.qryGetCurOrigins.Parameters.AddWithValue("@pTIA_ID", dmTIA.TIAID);
                rdOr = dmTIA.qryGetCurOrigins.ExecuteReader();
                dmTIA.qryGetCurDriveways.Parameters.Clear();
                dmTIA.qryGetCurDriveways.Parameters.AddWithValue("@pID", FCurDev.ID);
                dmTIA.qryGetCurDriveways.Parameters.AddWithValue("@pTIA_ID", dmTIA.TIAID);
                dmTIA.qryGetRoutesByDev.Parameters.Clear();
                dmTIA.qryGetRoutesByDev.Parameters.AddWithValue("@pID", FCurDev.ID);
                dmTIA.qryGetRoutesByDev.Parameters.AddWithValue("@pTID", dmTIA.TIAID);
                // All existing routes are loaded into rtList before the pair loop, so each lookup
                // searches memory rather than running a query.
                dr2 = dmTIA.qryGetRoutesByDev.ExecuteReader();
                rtList.Clear();
                while (dr2.Read())
                {
                    DoUpdateVolumes_RouteDetails rw;
                    rw = default;
                    rw.RouteID = Convert.ToInt64(dr2["RouteID"]);
                    rw.OriginID = Convert.ToInt64(dr2["OriginID"]);
                    rw.DrivewayID = Convert.ToInt64(dr2["DrivewayID"]);
                    rw.Hide = Convert.ToBoolean(dr2["Hide"]);
                    rw.Define = Convert.ToBoolean(dr2["Define"]);
                    rw.Inbound = Convert.ToBoolean(dr2["Inbound"]);
                    rtList.Add(rw);
                }

                while (rdOr.Read())
                {
                    // The driveway query is run again for each origin because a reader can be read
                    // only once; each driveway reader is closed before the next origin.
                    rdDr = dmTIA.qryGetCurDriveways.ExecuteReader();
                    while (rdDr.Read())
                    {
                        o = Convert.ToInt64(rdOr["OriginID"]);
                        r = Convert.ToInt64(rdDr["DrivewayID"]);
                        d = Convert.ToInt64(rdOr["NodeID"]);
                        g = Convert.ToInt64(rdDr["NodeID"]);
                        bgr(ref b, ref c, o, r, true, ref routeID);
                        // A pair is processed only if both ends have a node (ID above 0) and the
                        // route is not flagged Define; inbound and outbound are checked and
                        // handled separately.
                        if (d > 0L & g > 0L & !c)
                        {
                            DoUpdVol(routeID, o, d, r, g, b, true);
                        }

                        bgr(ref b, ref c, o, r, false, ref routeID);
                        if (d > 0L & g > 0L & !c)
                        {
                            DoUpdVol(routeID, o, d, r, g, b, false);
                        }
                    }

                    rdDr.Close();
                }
            }
            finally
            {
                // Closes any reader still open, including when an exception ends the loops early.
                if (rdOr != null && !rdOr.IsClosed)
                {
                    rdOr.Close();
                }

                if ((rdDr != null) && !rdDr.IsClosed)
                {
                    rdDr.Close();
                }

                if ((dr2 != null) && !dr2.IsClosed)
                {
                    dr2.Close();
                }
            }
        }
    }
}
