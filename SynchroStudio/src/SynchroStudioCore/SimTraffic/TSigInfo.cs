/*
 * Draws one signalized node's live controller status into an info-box row and sizes that row. It
 * reads the node's time plan to choose between a small layout (phases 1 to 8, rings 1 and 2) and a
 * large one, and GetHeight and the drawing code both follow that choice. DrawBox fetches a status
 * snapshot from the scheduler's node. A node whose controller is a TActuatedCI gets a grid of
 * coloured phase tiles. Any other node gets a header, cycle line, call strings and a table with up
 * to four ring rows under eight column headings. A field remembers the controller kind drawn last
 * so the box is fully repainted when it changes.
 */
using System;
using System.Windows;
using System.Windows.Media;
using SynchroStudioCore.Common.Constants;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudio.Graphics;

namespace SynchroStudioCore.SimTraffic
{
    /// <summary>
    /// Info-box row bound to one signal node by nodeID; IsChild lets the owner match it to that
    /// node's object type and id.
    /// </summary>
    public class TSigInfo : TInfoBoxRow
    {
        /// <summary>
        /// Highest phase number that still fits the small layout; a present phase above this makes
        /// IsLargeListItem return true.
        /// </summary>
        public const int SMALL_ITEM_MAX_PHASE = 8;
        /// <summary>
        /// Index into the scheduler's mNodes; the methods cast that entry to TSignalized, so it
        /// must name a signalized node.
        /// </summary>
        internal int nodeID;

        /// <summary>
        /// Holds whether the last DrawBox call saw a TActuatedCI controller, so a change of
        /// controller kind forces the background and header to be redrawn.
        /// </summary>
        internal bool wasControllerInterface = false;
        public TSigInfo()
        { }

        /// <summary>
        /// Scans phases 1 to 32 of the node's current time plan and returns true at the first
        /// present phase that is numbered above 8 or sits in a ring above 2. For example, phases 1
        /// to 8 in rings 1 and 2 give false, while a present phase 9 gives true.
        /// </summary>
        private bool IsLargeListItem()
        {
            // phases above 8 or more than two rings need the large list item
            int p = 0;

            var plan = ((SynchroStudio.Graphics.TSignalized)SynchroStudio.SimTraffic.Models.SimSchedulerModel.gScheduler.mNodes[nodeID]).mCoreNode.GetTimePlan();

            for (p = 1; p <= 32; p++)
            {
                if (plan.timePlanScenario.mTimePlanPhases[p] != null)
                {
                    if (p > SMALL_ITEM_MAX_PHASE)
                    {
                        return true;
                    }
                    if (plan.timePlanScenario.mTimePlanRings[p] > 2)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        public TSigInfo(int id)
        {
            nodeID = id;
        }

        /// <summary>
        /// Returns the base height h unchanged for the small layout and h + 70 for the large one.
        /// The large layout has the extra ring rows and call rows that DrawBox moves down by 28.
        /// </summary>
        public override int GetHeight(int h)
        {
            int heightResult = 0;
            heightResult = h;
            if (IsLargeListItem())
            {
                heightResult = h + 70;
            }
            return heightResult;
        }


        /// <summary>
        /// True only for a signal object whose id equals this row's nodeID; any other type or id
        /// gives false.
        /// </summary>
        public override bool IsChild(eObType ot, int id)
        {
            bool result = false;
            result = false;
            if (ot == eObType.otSig && id == nodeID)
            {
                result = true;
            }

            return result;
        }


        /// <summary>
        /// Paints the row inside rect. canvasBrush and canvasPen are passed by ref and reassigned
        /// here, so the caller is left holding the last brush and pen set. The static parts are
        /// drawn only when bRedraw is set or the controller kind has changed; the live values are
        /// drawn on every call.
        /// </summary>
        public override void DrawBox(DrawingContext canv, Rect rect, int w, bool bRedraw, ref Brush canvasBrush, ref Pen canvasPen, ref Brush canvasFontBrush)
        {
            // Each row holds X offset, Y offset, width and height relative to rect, read through
            // SetLabelRect. Rows 0 to 7 follow the column order of fieldNames, so column h uses
            // row h.
            int[,] lblDims = {
                {6,16,14,14},     // phaseOffset
                {21, 16, 37, 14}, // dirOffset
                {61, 16, 32, 14}, // timeOffset
                {96, 16, 26, 14}, // minOffset
                {123, 16, 26, 14}, // maxOffset
                {148, 16, 31, 14}, // recallOffset
                {188, 16, 31, 14}, // gapOffset
                {226, 16, 28, 14}, // pedOffset
                {6, 1, 147, 14}, // splitsDesc
                {158, 1, 95, 14}, // cycleDesc
                {6, 58, 111, 14}, // callsDesc
                {118, 58, 135, 14} // pedCallsDesc
                };

            Rect r = new Rect();
            string tmpStr = String.Empty;
            int i = 0;
            int j = 0;
            int k = 0;
            int h = 0;
            bool isLargeListItem = false;
            string[] fieldNames = { "Ph", "Dir", "Time", "Mn", "Mx", "Rcl", "Gap", "Ped" };

            bool isDetector;

            SetRect setRect = null;

            // The delegate wraps the local SetLabelRect, which reads isLargeListItem and rect from
            // this method. isLargeListItem is assigned further down, before the first setRect
            // call.
            setRect = new SetRect(SetLabelRect);
            // The five-slot arrays are read at indexes 1 to 4, one per ring row, and ciState at
            // phases 1 to 32; GetSigStat fills the snapshot through the ref argument.
            SynchroStudio.Common.SupportClasses.TActStat signalStatus = new SynchroStudio.Common.SupportClasses.TActStat
            {
                activePhases = new int[5],
                ciState = new int[33],
                dirs = new string[5],
                forceOffs = new int[5],
                gap10s = new int[5],
                ind = new int[5],
                maxGreens = new int[5],
                minGreens = new int[5],
                nElapsedTime10 = new int[5],
                pedItvl = new int[5],
                pedTime10 = new int[5],
                recalls = new SIM_RecallTypeEnum[5],
            };
            SynchroStudio.Graphics.TSignalized signal = (SynchroStudio.Graphics.TSignalized)SynchroStudio.SimTraffic.Models.SimSchedulerModel.gScheduler.mNodes[nodeID];
            signal.GetSigStat(ref signalStatus);
            // A TActuatedCI controller switches the drawing to the phase-tile grid and ends the
            // method early.
            isDetector = (signal.mSignalController is SynchroStudio.SimTraffic.Models.VirtualController.TActuatedCI);

            // Must be set before any setRect call, because SetLabelRect shifts rows 10 and 11 when
            // it is true.
            isLargeListItem = this.IsLargeListItem();

            Typeface font = new Typeface(FontFamily, FontStyle, FontWeight, FontStretch);
            double pixelsPerDip = VisualTreeHelper.GetDpi(this).PixelsPerDip;

            FormattedText boxHeader;

            // The first condition covers an explicit repaint; the second covers a node whose
            // controller kind differs from the last draw, where stale content of the other layout
            // would otherwise remain.
            if ((bRedraw || isDetector != wasControllerInterface))
            {
                setRect(8, ref r);
                canv.DrawRectangle(canvasBrush, null, rect);
                tmpStr = "Int:" + SynchroStudioCore.Common.SupportClasses.GrapHelpUnitUnit.dStr(signal.mCoreNode.mNodeId) + "  " + signal.mCoreNode.GetIntName(false);
                boxHeader = new FormattedText(tmpStr, System.Globalization.CultureInfo.CurrentCulture, FlowDirection.LeftToRight, font, FontSize, canvasFontBrush, pixelsPerDip);
                canv.DrawText(boxHeader, new Point(r.X, r.Y));

                if (isDetector)
                {
                    boxHeader = new FormattedText("Phases: ", System.Globalization.CultureInfo.CurrentCulture, FlowDirection.LeftToRight, font, FontSize, canvasFontBrush, pixelsPerDip);
                    canv.DrawText(boxHeader, new Point(r.X, r.Y + boxHeader.Height));
                }
                wasControllerInterface = isDetector;
            }
            setRect(9, ref r);
            tmpStr = string.Empty;
            // The cycle line is drawn only for non-CI controllers. Coordinated signals show cycle
            // length, a " T" marker while in transition, and the clock. Uncoordinated ones show
            // "CL: T" only when in transition, and otherwise an empty string.
            if (!isDetector)
            {
                if (signalStatus.bCoordinated)
                {
                    tmpStr = "CL:" + SynchroStudioCore.Common.SupportClasses.GrapHelpUnitUnit.formatDec10(signalStatus.cycle);
                    if (signalStatus.bTrans) tmpStr += " T";
                    tmpStr += " Clk:" + SynchroStudioCore.Common.SupportClasses.GrapHelpUnitUnit.formatDecL(signalStatus.clk10, 1);
                } else
                {
                    if (signalStatus.bTrans)
                    {
                        tmpStr = "CL: T";
                    }
                }
                boxHeader = new FormattedText(tmpStr, System.Globalization.CultureInfo.CurrentCulture, FlowDirection.LeftToRight, font, FontSize, canvasFontBrush, pixelsPerDip);
                SynchroStudio.Common.SupportClasses.DrawingHelper.TextOut(
                    new RectangleGeometry(r),
                    canv,
                    System.Windows.Media.Brushes.White,
                    boxHeader,
                    new Point(r.X, r.Y));
            }
            // Bit j of calls stands for phase j + 1, and each row shows eight bits. The small
            // layout draws only the first row, bits 0 to 7. For example, calls = 5 (bits 0 and 2)
            // gives "Calls:1_3_____".
            if (signalStatus.bActuated)
            {
                setRect(10, ref r);
                for (i = 0; i <= 3; i++)
                {
                    tmpStr = "Calls:";
                    for (j = (i * 8); j <= ((i * 8) + 7); j++)
                    {
                        if ((signalStatus.calls & (1 << j)) != 0)
                        {
                            // Phases 1 to 9 print as the digits '1' to '9'; phase 10 onward prints
                            // as letters starting at 'A'. Row 0 stops at bit 7, so letters appear
                            // only in the extra rows of the large layout.
                            if (j <= 8)
                            {
                                tmpStr += (Convert.ToChar(48 + j + 1)).ToString();
                            }
                            else
                            {
                                tmpStr += (Convert.ToChar(65 + (j + 1 - 10))).ToString();
                            }
                        }
                        else
                        {
                            tmpStr += "_";
                        }
                    }
                    boxHeader = new FormattedText(tmpStr, System.Globalization.CultureInfo.CurrentCulture, FlowDirection.LeftToRight, font, FontSize, canvasFontBrush, pixelsPerDip);
                    canv.DrawText(boxHeader, new Point(r.X, r.Y));
                    // The small layout has room for a single calls row.
                    if (!isLargeListItem)
                    {
                        break; // exit i loop
                    }
                    // Each further row of eight phases goes one label height lower.
                    r.Y += r.Height;
                }
                setRect(11, ref r); 
                tmpStr = "Ped Calls:";
                // Only bits 0 to 7 are shown, as phase numbers 1 to 8 or '_' when no ped call is
                // set.
                for (j = 0; j <= 7; j++)
                {
                    if ((signalStatus.pedCalls & (1 << j)) != 0)
                    {
                        tmpStr += SynchroStudioCore.Common.SupportClasses.GrapHelpUnitUnit.dStr(j + 1);
                    }
                    else
                    {
                        tmpStr += "_";
                    }
                }
                boxHeader = new FormattedText(tmpStr, System.Globalization.CultureInfo.CurrentCulture, FlowDirection.LeftToRight, font, FontSize, canvasFontBrush, pixelsPerDip);
                canv.DrawText(boxHeader, new Point(r.X, r.Y));
            }

            // The tile grid puts 16 phases per row, in up to two rows; the small layout draws only
            // phases 1 to 8.
            if (isDetector)
            {
                int phaseCount = isLargeListItem ? 32 : 8;
                for (int ph = 1; ph <= phaseCount; ph++)
                {
                    // Phases 1 to 16 sit in the first row at rect.Y + 30 and phases 17 to 32 in
                    // the second at rect.Y + 50. X steps 16 per phase and restarts at phase 17, so
                    // phase 1 and phase 17 both start at rect.X + 7 and phase 16 at rect.X + 247.
                    r.Y = rect.Y + ((ph / 17 + 1) * 20) + 10;
                    r.Height = 16;
                    r.X = rect.X + (((ph - 1) % 16) * 16) + 7;
                    r.Width = 16;
                    tmpStr = SynchroStudioCore.Common.SupportClasses.GrapHelpUnitUnit.dStr(ph);
                    // A state that is not green, yellow or red leaves the brush from the previous
                    // tile, or the caller's brush for the first tile.
                    switch (signalStatus.ciState[ph])
                    {
                        case (int)SIM_PhaseColor.Green:
                            canvasBrush = new SolidColorBrush(SynchroStudio.Common.SupportClasses.ColorExtensions.IntToColor(CommonConstants.SIGNAL_GREEN_COLOR));
                            break;
                        case (int)SIM_PhaseColor.Yellow:
                            canvasBrush = new SolidColorBrush(SynchroStudio.Common.SupportClasses.ColorExtensions.IntToColor(CommonConstants.SIGNAL_YELLOW_COLOR));
                            break;
                        case (int)SIM_PhaseColor.Red:
                            canvasBrush = new SolidColorBrush(SynchroStudio.Common.SupportClasses.ColorExtensions.IntToColor(CommonConstants.SIGNAL_RED_COLOR));
                            break;

                    }
                    boxHeader = new FormattedText(tmpStr, System.Globalization.CultureInfo.CurrentCulture, FlowDirection.LeftToRight, font, FontSize, canvasFontBrush, pixelsPerDip);
                    boxHeader.TextAlignment = TextAlignment.Center;
                    canv.DrawRectangle(canvasBrush, null, r);
                    // The text is centre-aligned, so its origin is placed at the horizontal middle
                    // of the 16-pixel tile.
                    canv.DrawText(boxHeader, new Point(r.Left + r.Width / 2, r.Y + 2));
                }
                // CI controllers skip the column headings and ring rows below.
                return;
            }

            // Headings are right-aligned, so each is drawn at its column's right edge.
            for (h = 0; h <= 7; h++)
            {
                setRect(h, ref r);
                tmpStr = fieldNames[h];
                // The Max column shows force-off values when coordinated and not in transition,
                // matching the case 4 cell below.
                if (h == 4 && signalStatus.bCoordinated && !signalStatus.bTrans)
                {
                    tmpStr = "FO";
                }
                boxHeader = new FormattedText(tmpStr, System.Globalization.CultureInfo.CurrentCulture, FlowDirection.LeftToRight, font, FontSize, canvasFontBrush, pixelsPerDip);
                boxHeader.TextAlignment = TextAlignment.Right;
                canv.DrawText(boxHeader, new Point(r.Right, r.Y));
            }
            // After the heading loop, r is column 7's rect. The separator therefore runs from the
            // box's left edge to the right edge of the Ped column, along the headings' bottom.
            if (bRedraw)
            {
                canvasPen = new Pen(Brushes.Black, 1);

                canv.DrawLine(canvasPen, new Point(rect.X + 1, r.Bottom), new Point(r.Right, r.Bottom));
            }
            // One row per ring slot 1 to 4 of the status arrays; the small layout stops after slot
            // 2.
            for (i = 1; i <= 4; i++)
            {
                if (!isLargeListItem)
                {
                    if (i > 2) break;
                }
                for (h = 0; h <= 7; h++)
                {
                    setRect(h, ref r);
                    k = (int)r.Height;
                    // Row i sits i heading-heights below the heading, plus one pixel. With height
                    // 14, row 1 is at rect.Y + 31 and row 2 at rect.Y + 45.
                    r.Y += (i * k) + 1;
                    // Cells default to white; the Time and Ped cases may swap in a status colour.
                    canvasBrush = Brushes.White;
                    tmpStr = string.Empty;
                    // A zero active phase leaves every cell of that ring row empty, so nothing is
                    // painted for it.
                    if (signalStatus.activePhases[i] != 0)
                    {
                        switch (h)
                        {
                            case 0:
                                tmpStr = SynchroStudioCore.Common.SupportClasses.GrapHelpUnitUnit.dStr(signalStatus.activePhases[i]);
                                break;
                            case 1:
                                tmpStr = signalStatus.dirs[i];
                                break;
                            case 2:
                                tmpStr = SynchroStudioCore.Common.SupportClasses.GrapHelpUnitUnit.formatDecL(signalStatus.nElapsedTime10[i], 1);
                                // The background colour of the Time cell shows why the phase ends:
                                // remainder green, gap-out yellow, extended gap-out and max-out
                                // red. Other indications stay white.
                                switch (signalStatus.ind[i])
                                {
                                    case (int)SIM_PhaseIndication.Remainder:
                                        canvasBrush = new SolidColorBrush(SynchroStudio.Common.SupportClasses.ColorExtensions.IntToColor(CommonConstants.SIGNAL_GREEN_COLOR));
                                        break;
                                    case (int)SIM_PhaseIndication.GapOut:
                                        canvasBrush = new SolidColorBrush(SynchroStudio.Common.SupportClasses.ColorExtensions.IntToColor(CommonConstants.SIGNAL_YELLOW_COLOR));
                                        break;
                                    case (int)SIM_PhaseIndication.ExtendedGapOut:
                                    case (int)SIM_PhaseIndication.MaxOut:
                                        canvasBrush = new SolidColorBrush(SynchroStudio.Common.SupportClasses.ColorExtensions.IntToColor(CommonConstants.SIGNAL_RED_COLOR));
                                        break;
                                }
                                break;
                            case 3:
                                tmpStr = SynchroStudioCore.Common.SupportClasses.GrapHelpUnitUnit.formatDec10(signalStatus.minGreens[i]);
                                break;
                            case 4:
                                tmpStr = SynchroStudioCore.Common.SupportClasses.GrapHelpUnitUnit.formatDec10(signalStatus.maxGreens[i]);
                                if (signalStatus.bCoordinated && !signalStatus.bTrans)
                                {
                                    tmpStr = SynchroStudioCore.Common.SupportClasses.GrapHelpUnitUnit.formatDec10(signalStatus.forceOffs[i]);
                                }
                                break;
                            case 5:
                                // The recall enum's byte value indexes the recallstr label table.
                                tmpStr = SimConstants.recallstr[(byte)signalStatus.recalls[i]];
                                break;
                            case 6:
                                // Recalls at or above COORD_RECALL leave the Gap cell blank,
                                // except PED_RECALL. A negative gap value is shown as "X".
                                if ((byte)signalStatus.recalls[i] >= (byte)SIM_RecallTypeEnum.COORD_RECALL && signalStatus.recalls[i] != SIM_RecallTypeEnum.PED_RECALL) break;
                                if (signalStatus.gap10s[i] >= 0)
                                {
                                    tmpStr = SynchroStudioCore.Common.SupportClasses.GrapHelpUnitUnit.formatDecL(signalStatus.gap10s[i], 1);
                                }
                                else
                                {
                                    tmpStr = "X";
                                }
                                break;
                            case 7:
                                tmpStr = SynchroStudioCore.Common.SupportClasses.GrapHelpUnitUnit.formatDecL(signalStatus.pedTime10[i], 1);
                                // Interval 0 blanks the cell; 1 and 2 keep the time and colour it
                                // green or red.
                                switch (signalStatus.pedItvl[i])
                                {
                                    case 0:
                                        tmpStr = string.Empty;
                                        break;
                                    case 1:
                                        canvasBrush = new SolidColorBrush(SynchroStudio.Common.SupportClasses.ColorExtensions.IntToColor(CommonConstants.SIGNAL_GREEN_COLOR));
                                        break;
                                    case 2:
                                        canvasBrush = new SolidColorBrush(SynchroStudio.Common.SupportClasses.ColorExtensions.IntToColor(CommonConstants.SIGNAL_RED_COLOR));
                                        break;
                                }
                                break;
                        }
                    }
                    // Empty cells are not painted, so the background from the last full redraw
                    // shows through.
                    if (!string.IsNullOrEmpty(tmpStr))
                    {
                        boxHeader = new FormattedText(tmpStr, System.Globalization.CultureInfo.CurrentCulture, FlowDirection.LeftToRight, font, FontSize, canvasFontBrush, pixelsPerDip);
                        boxHeader.TextAlignment = TextAlignment.Right;
                        canv.DrawRectangle(canvasBrush, null, r);
                        canv.DrawText(boxHeader, new Point(r.Right, r.Y));
                    }
                }
            }

            // Turns a lblDims row into an absolute rect within the box. Rows 10 and 11 are moved
            // down 28 in the large layout to make room for ring rows 3 and 4.
            void SetLabelRect(int setRect_x, ref Rect setRect_r)
            {
                setRect_r.X = lblDims[setRect_x, 0] + rect.Left;
                setRect_r.Y = lblDims[setRect_x, 1] + rect.Y;
                setRect_r.Width = lblDims[setRect_x, 2];
                setRect_r.Height = lblDims[setRect_x, 3];

                if ((setRect_x >= 10) & isLargeListItem)
                {
                    setRect_r.Y += 28; // 14 + 14
                }
            }
        }

        /// <summary>
        /// Matches SetLabelRect so the lookup can be passed around as setRect.
        /// </summary>
        delegate void SetRect(int setRect_x, ref Rect setRect_r);
    }
}
