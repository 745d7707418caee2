/*
 * Draws one link of the time-space diagram: the vehicle paths, blocking rectangles and text labels
 * in the vertical gap between an upper row r1 and a lower row r2. VSlope turns the row positions
 * into a pixel span, finds the two nodes and the approaches that face each other on the link, then
 * runs two passes. Pass 0 draws travel toward the upper node and pass 1 travel toward the lower
 * node; each pass swaps the endpoints so paths always run from dx toward dy. Each Render call on
 * the shared pathlist comes right after the CreatePaths or CreateBandwidthPaths call that fills
 * it. The network's TSShowOptions set decides what is drawn, and SynGreenFlowPattern bandwidth
 * results feed the closing labels.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro;
using SynchroStudioCore.Synchro.Models;

namespace SynchroStudio.Synchro.Views
{
    public partial class SynTimeSpaceFrm
    {
        /// <summary>
        /// r1 and r2 index mTSRowInfoArray, and a negative value means there is no row on that
        /// side. Callers must pass at least one non-negative index, because the fallback for a
        /// missing row indexes the array with the other one. vscrl is the vertical scroll offset
        /// subtracted from every row Y, and bPrinter turns off offscreen composition.
        /// </summary>
        private void VSlope(DrawingContext canv, int r1, int r2, bool bPrinter, Rect frmRct, int vscrl)
        {
            CoreNetwork network = (CoreNetwork)GetNet();
            // An empty set; comparing an intersection against it tests whether any of the given
            // options is switched on.
            SetOf<sTSSetOptsEnum> noOptions = default(SetOf<sTSSetOptsEnum>);

            // Builds a one-element option set so that a single flag can be intersected with
            // TSShowOptions.
            SetOf<sTSSetOptsEnum> OptionSet(sTSSetOptsEnum option)
            {
                SetOf<sTSSetOptsEnum> set = default(SetOf<sTSSetOptsEnum>);
                set.Add(option);
                return set;
            }

            // Maps a colour slot to a WPF colour. The calls below use slots 0 to 5, with 0 to 2
            // for pass 0 and 3 to 5 for pass 1.
            Color FlowColor(int colorIdx)
            {
                return SynchroStudio.Common.SupportClasses.ColorExtensions.IntToColor(network.crTSFlow[colorIdx].ToInt());
            }

            // dx is the top-left and dy the bottom-right corner; the X span stays the frame width,
            // while both Y values are recomputed below.
            Point dx = frmRct.TopLeft;
            Point dy = frmRct.BottomRight;

            // The top edge is the bottom of r1's cycle strip. For example, with r1 at Y=120 and
            // vscrl=20, the top is 100 plus CycleHeight. With no r1, the top is distUp above r2
            // instead.
            if (r1 >= 0)
            {
                dx.Y = Math.Round(Convert.ToDouble(mTSRowInfoArray[r1].Y - vscrl), MidpointRounding.ToEven) + SynchroStudioCore.Synchro.Constants.SynConstants.CycleHeight;
            }
            else
            {
                dx.Y = Math.Round(Convert.ToDouble(mTSRowInfoArray[r2].Y - vscrl), MidpointRounding.ToEven) - mTSRowInfoArray[r2].distUp;
            }

            // The bottom edge is the top of r2's row. For example, with r2 at Y=300 and vscrl=20,
            // the bottom is 280.
            if (r2 >= 0)
            {
                dy.Y = Math.Round(Convert.ToDouble(mTSRowInfoArray[r2].Y - vscrl), MidpointRounding.ToEven);
            }
            else
            {
                // path below the bottom row
                dy.Y = Math.Round(Convert.ToDouble(mTSRowInfoArray[r1].Y - vscrl), MidpointRounding.ToEven) + SynchroStudioCore.Synchro.Constants.SynConstants.CycleHeight + mTSRowInfoArray[r1].distDn;
            }

            // Rect.Top equals Rect.Y, so both edges shift by the frame's vertical origin; when it
            // is zero, the shift has no effect.
            if (frmRct.Y != 0d)
            {
                dx.Y = dx.Y + frmRct.Y;
                dy.Y = dy.Y + frmRct.Top;
            }

            dx.Y += SynchroStudio.Graphics.GraphicsConstants.TimeSpaceNameBoxPadding;
            dy.Y += SynchroStudio.Graphics.GraphicsConstants.TimeSpaceNameBoxPadding;

            // A span that starts below the frame or ends above it cannot be seen, so nothing is
            // drawn.
            if (dx.Y >= frmRct.Bottom)
            {
                return;
            }
            if (dy.Y <= frmRct.Y)
            {
                return;
            }

            int upIdx;
            int upNodeId;
            int downNodeId;
            int downIdx;
            // Resolves the link from whichever row exists. The known row gives a node and its
            // approach toward the other side, and the network gives the neighbouring node and the
            // approach that faces back.
            if (r1 >= 0)
            {
                // from the selected up row to the down node
                upIdx = mTSRowInfoArray[r1].DDn;
                upNodeId = mTSRowInfoArray[r1].I;
                downNodeId = network.NetNode(upNodeId).GetAdjacentNodeId(upIdx);
                downIdx = network.NetNode(upNodeId).GetReverseApproachId(upIdx);
                // A reverse approach id of 0 means the neighbour has no approach back along this
                // link, so nothing is drawn.
                if (downIdx == 0)
                {
                    return;
                }
            }
            else if (r2 >= 0)
            {
                // from the up node to the selected down row
                downIdx = mTSRowInfoArray[r2].DUp;
                downNodeId = mTSRowInfoArray[r2].I;
                upNodeId = network.NetNode(downNodeId).GetAdjacentNodeId(downIdx);
                upIdx = network.NetNode(downNodeId).GetReverseApproachId(downIdx);
                if (upIdx == 0)
                {
                    return;
                }
            }
            else
            {
                return;
            }

            int pathOffsetMode = 0;
            // Converts the frame width into the horizontal time scale passed to the path builders,
            // computed as width × (mTimeSpaceHorzScale × 10) / pixelInch.
            int pixTimeScale = DelphiFunctions.MulDiv((int)(dy.X - dx.X), network.mTimeSpaceHorzScale * 10, TPathList.SynVehPathsUnitUnit.pixelInch);

            CoreNode upNode = null;
            CoreNode downNode = null;
            DrawingVisual visual = null;
            DrawingContext offscreen = null;

            // Each pass swaps the Y edges, the approach ids and the node ids. Pass 0 therefore
            // treats the upper node as the arrival node, with paths drawn from the bottom edge up;
            // pass 1 restores the original lower node and top-to-bottom direction. The Y values
            // are truncated to int on each swap.
            for (int pass = 0; pass <= 1; pass++)
            {
                int topY = (int)dx.Y;
                int bottomY = (int)dy.Y;
                GrapHelpUnitUnit.SwapI(ref topY, ref bottomY);
                dx.Y = topY;
                dy.Y = bottomY;
                GrapHelpUnitUnit.SwapI(ref upIdx, ref downIdx);
                GrapHelpUnitUnit.SwapI(ref upNodeId, ref downNodeId);
                downNode = network.NetNode(downNodeId);

                // On screen, each pass renders into its own DrawingVisual, shifted so the frame
                // origin maps to zero and clipped to the frame. For a printer, offscreen stays
                // null and Render receives drawOffscreen false.
                bool drawOffscreen = !bPrinter;
                if (drawOffscreen)
                {
                    visual = new DrawingVisual();
                    offscreen = visual.RenderOpen();
                    offscreen.PushTransform(new TranslateTransform(-frmRct.X, -frmRct.Y));
                    offscreen.PushClip(new RectangleGeometry(frmRct));
                }

                // Band mode draws green bandwidth paths instead of lane-group paths, and only when
                // both rows exist.
                if (network.TSShowOptions.Contains(sTSSetOptsEnum.ShowBand))
                {
                    // show both up and down bandwidths with their own colors
                    if (r1 >= 0 && r2 >= 0)
                    {
                        // Band 0 is the arterial band (ShowUp/ShowDown) and band 1 the link band
                        // (showLinksUp/showLinksDown); the pass picks the up or down flag.
                        for (int band = 0; band <= 1; band++)
                        {
                            sTSSetOptsEnum option;
                            if (band == 1)
                            {
                                option = pass == 1 ? sTSSetOptsEnum.showLinksDown : sTSSetOptsEnum.showLinksUp;
                            }
                            else
                            {
                                option = pass == 1 ? sTSSetOptsEnum.ShowDown : sTSSetOptsEnum.ShowUp;
                            }
                            if (OptionSet(option) * network.TSShowOptions == noOptions)
                            {
                                continue;
                            }

                            // The slot is pass × 3 + 2 × band, so pass 0 uses slots 0 and 2, and
                            // pass 1 uses slots 3 and 5.
                            int colorIdx = pass * 3 + 2 * band;
                            bool priorityArterial = band == 0;
                            // Only the arterial band passes true for priorityArterial.
                            pathlist.CreateBandwidthPaths(downNodeId, downIdx, pixTimeScale, priorityArterial, LocalArt, LocalZne);
                            pathlist.Render(canv, dx, dy, 0, FlowColor(colorIdx), bPrinter, drawOffscreen, offscreen);
                        }
                    }
                }
                else
                {
                    // show the up and down paths separately
                    SetOf<sTSSetOptsEnum> arterialFlags;
                    SetOf<sTSSetOptsEnum> offsetFlags;
                    // In path mode, each pass pairs a through-traffic flag with a left-turn
                    // ("Lefts") flag for its direction.
                    if (pass == 1)
                    {
                        arterialFlags = OptionSet(sTSSetOptsEnum.ShowDown);
                        offsetFlags = OptionSet(sTSSetOptsEnum.ShowLeftsDown);
                    }
                    else
                    {
                        arterialFlags = OptionSet(sTSSetOptsEnum.ShowUp);
                        offsetFlags = OptionSet(sTSSetOptsEnum.ShowLeftsUp);
                    }

                    // Intersections get per-lane-group paths; any other node gets a single through
                    // path for the approach.
                    if (downNode is CoreIntersection)
                    {
                        // When both flags of a pass are on, the offset mode becomes 1.
                        // pathOffsetMode lives outside the pass loop, so once it is raised it
                        // stays raised for pass 1 as well.
                        if ((arterialFlags + offsetFlags) * network.TSShowOptions == arterialFlags + offsetFlags)
                        {
                            pathOffsetMode = 1;
                        }

                        // Band 0 draws the main lane group; band 1 reuses the loop with the Lefts
                        // flag swapped in as arterialFlags.
                        for (int band = 0; band <= 1; band++)
                        {
                            if (band == 1)
                            {
                                arterialFlags = offsetFlags;
                            }
                            if (arterialFlags * network.TSShowOptions == noOptions)
                            {
                                continue;
                            }

                            // Band 0 tries up to three turning directions: the one leading to the
                            // classic through approach, then the one before it, then the one after
                            // it. The first lane group with volume wins.
                            for (int dirIdx = 0; dirIdx <= 2; dirIdx++)
                            {
                                DirectionEnum dir;
                                if (band == 0)
                                {
                                    int thruApproachId = downNode.FindClassicThruApproachId(downIdx);
                                    dir = DirectionEnum.LN_NONE;
                                    if (thruApproachId > 0)
                                    {
                                        dir = downNode.mApproachs[downIdx].FindDirectionToApproach(thruApproachId);
                                    }
                                    if (dir == DirectionEnum.LN_NONE)
                                    {
                                        dir = DirectionEnum.LN_THRU;
                                    }
                                    // For example, if the through approach is reached by direction
                                    // d, then dirIdx 0, 1 and 2 try d, d−1 and d+1 in that order.
                                    if (dirIdx != 0)
                                    {
                                        if (dirIdx == 1)
                                        {
                                            dir = dir - 1;
                                        }
                                        else
                                        {
                                            dir = dir + 1;
                                        }
                                    }
                                }
                                else
                                {
                                    // Band 1 only looks at the LN_THRU lane group, so it stops
                                    // after the first candidate.
                                    dir = DirectionEnum.LN_THRU;
                                    if (dirIdx > 0)
                                    {
                                        break;
                                    }
                                }

                                // When the Lefts option is on, band 0 skips any candidate that is
                                // LN_THRU, so the through group is drawn only by band 1.
                                if (band == 0 && dir == DirectionEnum.LN_THRU && offsetFlags * network.TSShowOptions != noOptions)
                                {
                                    continue;
                                }

                                // Lane groups that are missing or carry no total volume are
                                // skipped, and the next candidate direction is tried.
                                SynLaneGroup laneGroup = (SynLaneGroup)downNode.GetLG(downIdx, dir);
                                if (laneGroup != null && laneGroup.laneGroupScenario.mLGTotalVolume != 0)
                                {
                                    // Through traffic takes the slot after the pass base: pass 0
                                    // uses 0 or 1, and pass 1 uses 3 or 4.
                                    int colorIdx = pass * 3;
                                    if (dir == DirectionEnum.LN_THRU)
                                    {
                                        colorIdx++;
                                    }
                                    pathlist.CreatePaths(laneGroup.SLaneGroupSApproach(), dir, pixTimeScale);
                                    // Paths drawn by the Lefts band use offset mode 2 whenever the
                                    // offset mode is active.
                                    if (pathOffsetMode > 0 && band == 1)
                                    {
                                        pathOffsetMode = 2;
                                    }
                                    pathlist.Render(canv, dx, dy, pathOffsetMode, FlowColor(colorIdx), bPrinter, drawOffscreen, offscreen);
                                    // Only one lane group is drawn per band.
                                    break;
                                }
                            }
                        }
                    }
                    else
                    {
                        // approach
                        if (arterialFlags * network.TSShowOptions != noOptions)
                        {
                            // A node that is not an intersection is drawn with the approach's
                            // through paths in the base colour of the pass and with no offset.
                            pathlist.CreatePaths((SynApproach)downNode.GetApproach(downIdx), DirectionEnum.LN_THRU, pixTimeScale);
                            int colorIdx = pass * 3;
                            pathlist.Render(canv, dx, dy, 0, FlowColor(colorIdx), bPrinter, drawOffscreen, offscreen);
                        }
                    }
                }

                // Closes the offscreen visual and copies it to canv as a bitmap of the frame size
                // at the control's DPI. For example, a 400×300 frame at 1.5 scale becomes a
                // 600×450 bitmap drawn back into the 400×300 rectangle.
                if (drawOffscreen)
                {
                    offscreen.Close();
                    DpiScale dpi = VisualTreeHelper.GetDpi(this);
                    RenderTargetBitmap bitmap = new RenderTargetBitmap((int)(frmRct.Width * dpi.DpiScaleX), (int)(frmRct.Height * dpi.DpiScaleY), dpi.PixelsPerInchX, dpi.PixelsPerInchY, PixelFormats.Pbgra32);
                    bitmap.Render(visual);
                    canv.DrawImage(bitmap, frmRct);
                    offscreen = null;
                }
            }

            // draw the blocking rects in both directions
            for (int pass = 0; pass <= 1; pass++)
            {
                // The same double swap repeats for the blocking rectangles. After both passes, the
                // nodes, approaches and Y edges are back in their original top-to-bottom
                // orientation, which the label code below relies on.
                int topY = (int)dx.Y;
                int bottomY = (int)dy.Y;
                GrapHelpUnitUnit.SwapI(ref topY, ref bottomY);
                dx.Y = topY;
                dy.Y = bottomY;
                GrapHelpUnitUnit.SwapI(ref upIdx, ref downIdx);
                GrapHelpUnitUnit.SwapI(ref upNodeId, ref downNodeId);
                downNode = network.NetNode(downNodeId);
                upNode = network.NetNode(upNodeId);
                if (network.TSShowOptions.Contains(sTSSetOptsEnum.ShowBlock))
                {
                    DoBlockingRects(downNodeId, downIdx, canv, dx, dy, bPrinter);
                }
            }

            using (TInpFlow inpFlow = new TInpFlow(net))
            {
                SynGreenFlowPattern greenFlow = new SynGreenFlowPattern(SynchroStudio.Common.SupportClasses.SynchroDesktopSession.ProjectModel);
                bool differentCycles = false;
                // Labels are drawn only when both ends are intersections or bends.
                if (!upNode.IsIntersectionOrBend() || !downNode.IsIntersectionOrBend())
                {
                    return;
                }

                Typeface typeface = null;
                Brush textBrush = null;
                double fontSize = 0d;
                // Text settings are made only when a signal is involved, and every label below is
                // produced inside a signal branch.
                if (upNode is CoreSignal || downNode is CoreSignal)
                {
                    typeface = new Typeface(new FontFamily("Arial"), FontStyle, FontWeights.Bold, FontStretch);
                    textBrush = Brushes.Black;
                    fontSize = 13d;
                }

                FormattedText MakeText(string text)
                {
                    return new FormattedText(text, CultureInfo.CurrentCulture, FlowDirection.LeftToRight, typeface, fontSize, textBrush, VisualTreeHelper.GetDpi(this).PixelsPerDip);
                }

                // Builds a band label prefixed by the approach's point label (approach ids are
                // 1-based, hence the −1). If the flow cycle is more than twice the plan cycle, it
                // shows a cycle error instead of the total. BandLabel reads greenFlow, so each
                // call follows the CalcBandwidth call for the same band.
                string BandLabel(int approachIdx, SynTimePlan plan, string bandName)
                {
                    if (greenFlow.mFlowCycle > plan.timePlanScenario.mTimePlanCycle * 2)
                    {
                        return string.Concat(GrapHelpUnitUnit.APPROACH_WORLD_POINT_LABELS[approachIdx - 1], " 1/4 Cycle Err");
                    }
                    return string.Concat(GrapHelpUnitUnit.APPROACH_WORLD_POINT_LABELS[approachIdx - 1], bandName, GrapHelpUnitUnit.dStr(greenFlow.FindFlowPatternTotalVolume() / 10), " s");
                }

                // The network's percent setting selects the actuated percentile used by every
                // bandwidth calculation.
                SIM_ActuatedPercentile percentile = NetworkUnitUnit.TC_PERCENT_TO_PERCENTILE[(int)network.TSPercent];
                string label;
                FormattedText formattedLabel;
                int textX;
                int textY;
                int nextApproachId = 0;

                // Labels for the upper node are placed just below the top edge of the span.
                if (upNode is CoreSignal)
                {
                    bool actuated = upNode.GetTimePlan().TimePlanControlTypeIsActuated();
                    bool showActuated = actuated;
                    int firstNodeId = upNode.GetTimePlan().FNodeIDs[0];
                    // Finds the next intersection along the upper node's approach toward the link;
                    // nextApproachId receives its approach.
                    int nextNodeId = upNode.FindNextIntersection(upIdx, ref nextApproachId, false);
                    CoreNode nextNode = network.NetNode(nextNodeId);
                    if (nextNodeId != 0 && nextNode is CoreSignal)
                    {
                        SynTimePlan nextPlan = (SynTimePlan)nextNode.GetTimePlan();
                        // Band labels need both signals to share the same control type. Actuated
                        // pairs must also share the first node id of their time plans, while
                        // pretimed pairs must have compatible cycle lengths. Only these matching
                        // pairs suppress the "Actuated" tag.
                        if (nextPlan.TimePlanControlTypeIsActuated() == actuated)
                        {
                            if (!actuated || nextPlan.FNodeIDs[0] == firstNodeId)
                            {
                                showActuated = false;
                                if (actuated || nextPlan.IsIntCompatCycle((int)upNode.GetTimePlan().timePlanScenario.mTimePlanCycle))
                                {
                                    if (network.TSShowOptions.Contains(sTSSetOptsEnum.ShowBand))
                                    {
                                        if (network.TSShowOptions.Contains(sTSSetOptsEnum.showLinksUp))
                                        {
                                            // The false call gives the link band and the true call
                                            // gives the arterial band, placed at one quarter and
                                            // three quarters of the width respectively.
                                            greenFlow.CalcBandwidth(artlist, upNodeId, upIdx, percentile, false, LocalArt, LocalZne);
                                            label = BandLabel(upIdx, nextPlan, " Link Band ");
                                            formattedLabel = MakeText(label);
                                            // The label is centred on the quarter point. For
                                            // example, with dx.X=100, dy.X=500 and a label 80
                                            // wide, the centre is 200 and the text starts at 160.
                                            textX = (int)(dx.X + (dy.X - dx.X) / 4d - formattedLabel.Width / 2d);
                                            textY = (int)(dx.Y + 1d);
                                            canv.DrawText(formattedLabel, new Point(textX, textY));
                                        }
                                        if (network.TSShowOptions.Contains(sTSSetOptsEnum.ShowUp))
                                        {
                                            greenFlow.CalcBandwidth(artlist, upNodeId, upIdx, percentile, true, LocalArt, LocalZne);
                                            label = BandLabel(upIdx, nextPlan, " Arterial Band ");
                                            formattedLabel = MakeText(label);
                                            textX = (int)(dx.X + 3d * (dy.X - dx.X) / 4d - formattedLabel.Width / 2d);
                                            textY = (int)(dx.Y + 1d);
                                            canv.DrawText(formattedLabel, new Point(textX, textY));
                                        }
                                    }
                                }
                                else if (!actuated)
                                {
                                    // Pretimed signals whose cycles are not compatible get the
                                    // shared "Different Cycle Lengths" label instead of
                                    // bandwidths.
                                    differentCycles = true;
                                }
                            }
                        }
                        if (showActuated)
                        {
                            label = "Actuated";
                            formattedLabel = MakeText(label);
                            // The label is centred between dx.X and dy.X. For example, (100 + 500
                            // − 80) / 2 places an 80-wide label at 260.
                            textX = (int)(dx.X + dy.X - formattedLabel.Width) / 2;
                            textY = (int)(dx.Y + ht / 2);
                            TextOutOpaque(canv, textX, textY, label, ht);
                        }
                    }
                }

                // Mirrors the upper-node logic for the lower node, using the down flags and
                // placing text just above the bottom edge.
                if (downNode is CoreSignal)
                {
                    bool actuated = downNode.GetTimePlan().TimePlanControlTypeIsActuated();
                    bool showActuated = actuated;
                    int firstNodeId = downNode.GetTimePlan().FNodeIDs[0];
                    int nextNodeId = downNode.FindNextIntersection(downIdx, ref nextApproachId, false);
                    CoreNode nextNode = network.NetNode(nextNodeId);
                    if (nextNodeId != 0 && nextNode is CoreSignal)
                    {
                        SynTimePlan nextPlan = (SynTimePlan)nextNode.GetTimePlan();
                        if (nextPlan.TimePlanControlTypeIsActuated() == actuated)
                        {
                            if (!actuated || nextPlan.FNodeIDs[0] == firstNodeId)
                            {
                                showActuated = false;
                                if (actuated || nextPlan.IsIntCompatCycle((int)downNode.GetTimePlan().timePlanScenario.mTimePlanCycle))
                                {
                                    if (network.TSShowOptions.Contains(sTSSetOptsEnum.ShowBand))
                                    {
                                        if (network.TSShowOptions.Contains(sTSSetOptsEnum.showLinksDown))
                                        {
                                            greenFlow.CalcBandwidth(artlist, downNodeId, downIdx, percentile, false, LocalArt, LocalZne);
                                            label = BandLabel(downIdx, nextPlan, " Link Band ");
                                            formattedLabel = MakeText(label);
                                            textX = (int)(dx.X + (dy.X - dx.X) / 4d - formattedLabel.Width / 2d);
                                            // The text sits one text height plus one pixel above
                                            // the bottom edge.
                                            textY = (int)(dy.Y - ht - 1d);
                                            canv.DrawText(formattedLabel, new Point(textX, textY));
                                        }
                                        if (network.TSShowOptions.Contains(sTSSetOptsEnum.ShowDown))
                                        {
                                            greenFlow.CalcBandwidth(artlist, downNodeId, downIdx, percentile, true, LocalArt, LocalZne);
                                            label = BandLabel(downIdx, nextPlan, " Arterial Band ");
                                            formattedLabel = MakeText(label);
                                            textX = (int)(dx.X + 3d * (dy.X - dx.X) / 4d - formattedLabel.Width / 2d);
                                            textY = (int)(dy.Y - ht - 1d);
                                            canv.DrawText(formattedLabel, new Point(textX, textY));
                                        }
                                    }
                                }
                                else
                                {
                                    // Unlike the upper branch, this sets the flag for any
                                    // incompatible pair that reaches here.
                                    differentCycles = true;
                                }
                            }
                        }
                        if (showActuated)
                        {
                            label = "Actuated";
                            formattedLabel = MakeText(label);
                            textX = (int)(dx.X + dy.X - formattedLabel.Width) / 2;
                            textY = (int)(dy.Y - 3 * ht / 2);
                            TextOutOpaque(canv, textX, textY, label, ht);
                        }
                    }
                }

                // The warning is centred both horizontally and vertically in the span.
                if (differentCycles)
                {
                    label = "Different Cycle Lengths";
                    formattedLabel = MakeText(label);
                    textX = (int)(dx.X + dy.X - formattedLabel.Width) / 2;
                    textY = (int)((dx.Y + dy.Y - ht) / 2d);
                    // In band mode the text is drawn transparently over the bands; otherwise
                    // TextOutOpaque draws it opaquely.
                    if (network.TSShowOptions.Contains(sTSSetOptsEnum.ShowBand))
                    {
                        canv.DrawText(formattedLabel, new Point(textX, textY));
                    }
                    else
                    {
                        TextOutOpaque(canv, textX, textY, label, ht);
                    }
                }
            }
        }
    }
}
