/*
 * Draws one info-box row that describes a single simulated vehicle as a table of two columns by
 * six rows of label and value pairs. DrawBox looks the vehicle up in the global scheduler by id
 * and copies its state into a TVehStat snapshot. It turns each field into a display string, using
 * feet or metres according to the network's metric flag, then lays out the twelve cells. Labels
 * are drawn only when a full redraw is requested, while values are drawn on every call. IsChild
 * matches the row to its vehicle, and GetHeight makes the row taller than the default.
 */
using System;
using System.Windows;
using System.Windows.Media;
using SynchroStudio.Graphics;
using SynchroStudio.SimTraffic.Models;
using SynchroStudioCore.Common.Constants;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;

namespace SynchroStudioCore.SimTraffic
{
    public class TVehInfoBox : TInfoBoxRow
    {

        /// <summary>
        /// Read only for its mIsMetric flag, which picks the label set and the unit scaling.
        /// </summary>
        internal CoreNetwork net;

        internal int vehID;

        /// <summary>
        /// Formatted once in the constructor because the id never changes afterwards.
        /// </summary>
        internal string vehIDLbl = string.Empty;

        public TVehInfoBox(int id, CoreNetwork a_net)
        {
            net = a_net;
            vehID = id;
            vehIDLbl = GrapHelpUnitUnit.dStr(vehID);
        }

        public override void DrawBox(DrawingContext canv, Rect rect, int w, bool bRedraw, ref Brush canvasBrush, ref Pen canvasPen, ref Brush canvasFontBrush)
        {
            // The arrays are sized one larger than their limits because the code reads turns from
            // index 1 onward, with turns_array[1] as the next turn and turns_array[2] as the one
            // after.
            TVehStat veh = new TVehStat() { bApproved = new bool[GraphicsConstants.MAX_ROUTE_STEPS_TO_APROVE + 1], mVehFlags = 0, turns_array = new DirectionEnum[CommonConstants.MAX_VEH_ROUTE_STEP + 1] };

            TVehicle NW_veh;
            string typeStr = string.Empty;
            string driverStr = string.Empty;
            string nodeStr = string.Empty;
            string upNodeStr = string.Empty;
            string nextTurnStr = string.Empty;
            string nextTurn2Str = string.Empty;
            string speedStr = string.Empty;
            string accelStr = string.Empty;
            string distStr = string.Empty;
            string laneStr = string.Empty;
            string destLaneStr = string.Empty;
            string tmpStr = string.Empty;
            string lbl = string.Empty;
            int col = 0;
            int row = 0;
            int ix = 0;
            int ixe = 0;
            int iy = 0;
            int iy_1 = 0;
            int ch = 0;
            int ch_1 = 0;
            Rect rt = default(Rect);
            int i_Metric = 0;
            int lengthOffset = 0;
            // Row 0 holds the imperial labels and row 1 the metric ones; each label is picked by
            // col*6+row, so its order must match the case numbers in the value switch below.
            string[,] lblStr = new[,]
            {
              {
                "Vehicle ID#:",
                "Vehicle Type:",
                "Driver Type:",
                "Node:",
                "Upstream Node:",
                "Dist to SBar (ft):",
                "Next Turn:",
                "2nd Turn:",
                "Speed (ft/s):",
                "Accel (ft/s2):",
                "Current Lane:",
                "Dest Lane:"
              },
              {
                "Vehicle ID#:",
                "Vehicle Type:",
                "Driver Type:",
                "Node:",
                "Upstream Node:",
                "Dist to SBar (m):",
                "Next Turn:",
                "2nd Turn:",
                "Speed (m/s):",
                "Accel (m/s2):",
                "Current Lane:",
                "Dest Lane:"
              }
            };
            NW_veh = SimSchedulerModel.gScheduler.GetNetworkVehicle(vehID);
            i_Metric = 0;
            // Speed is divided by lengthOffset*10 and acceleration by lengthOffset, so a stored
            // speed of 4500 shows as 450 in ft/s or 45 in m/s.
            lengthOffset = 1;
            if (net.mIsMetric)
            {
                i_Metric = 1;
                lengthOffset = 10;
            }

            tmpStr = string.Empty;
            // A vehicle that is missing, not on a node (id 0), or in a negative lane shows "NA" as
            // its type and leaves all other values blank.
            if (NW_veh == null || NW_veh.mCurNodeId == 0 || NW_veh.mCurLaneId < 0)
            {
                typeStr = "NA";
                driverStr = string.Empty;
                nodeStr = string.Empty;
                upNodeStr = string.Empty;
                nextTurnStr = string.Empty;
                nextTurn2Str = string.Empty;
                speedStr = string.Empty;
                accelStr = string.Empty;
                distStr = string.Empty;
                laneStr = string.Empty;
                destLaneStr = string.Empty;
                tmpStr = string.Empty;
            }
            else
            {
                NW_veh.GetVehStat(ref veh);
                typeStr = GraphicsConstants.gVehTypes.GetName(veh.vehType);
                driverStr = GrapHelpUnitUnit.dStr(veh.driverType);
                nodeStr = GrapHelpUnitUnit.dStr(veh.node);
                upNodeStr = GrapHelpUnitUnit.dStr(veh.upNode);
                // The turn code is cast through byte and reduced by one to index turnStr, so a
                // code of 1 selects the first entry.
                nextTurnStr = SimConstants.turnStr[(int)(byte)veh.turns_array[1] - 1];
                nextTurn2Str = SimConstants.turnStr[(int)(byte)veh.turns_array[2] - 1];
                speedStr = GrapHelpUnitUnit.FormatFloatE(veh.mVehSpeed / (lengthOffset * 10), 1);
                accelStr = GrapHelpUnitUnit.FormatFloatE(veh.mVehAccel / lengthOffset, 1);
                // The distance is rounded half to even before formatting, so 12.5 becomes 12 and
                // 13.5 becomes 14.
                distStr = GrapHelpUnitUnit.formatDecL((int)Math.Round(Convert.ToDouble(veh.dist), MidpointRounding.ToEven), i_Metric);
                // Lanes are stored zero-based and shown one-based.
                laneStr = GrapHelpUnitUnit.dStr(veh.lane + 1);
                // Bit 4096 is tested before bit 8192, so if both are set the first wins. With
                // stored lane 2 (shown as 3), the destination reads "*2" for bit 4096 or "*4" for
                // bit 8192, with the star marking the neighbouring lane.
                if (((int)veh.mVehFlags & 4096) == 4096)
                {
                    destLaneStr = "*" + GrapHelpUnitUnit.dStr(veh.lane);
                }
                else if (((int)veh.mVehFlags & 8192) == 8192)
                {
                    destLaneStr = "*" + GrapHelpUnitUnit.dStr(veh.lane + 2);
                }
                else
                {
                    destLaneStr = GrapHelpUnitUnit.dStr(veh.mDestLane + 1);
                }
            }

            // The full row height is split into six equal row bands of ch/6 each.
            ch = (int)(rect.Bottom - rect.Top);

            Typeface baseTypeface = new Typeface(FontFamily, FontStyle, FontWeight, FontStretch);
            var dpiScaleState = VisualTreeHelper.GetDpi(this);
            var scaleFactor = dpiScaleState.PixelsPerDip;

            for (col = 0; col <= 1; col++)
            {
                for (row = 0; row <= 5; row++)
                {
                    // Each column takes half the width. The label area ends at ixe, 101/277 of the
                    // width past the column start, so with w = 277 the boundary sits 101 pixels
                    // in.
                    ix = (int)(col * (w / 2) + rect.Left);
                    iy = (int)(row * (ch / 6) + rect.Top);
                    ixe = ix + DelphiFunctions.MulDiv(w, 101, 277);
                    rt.Y = iy + 1;
                    ch_1 = iy + (int)((long)ch / 6L) - 1;
                    rt.Height = ch_1 - rt.Y;
                    rt.X = ix;
                    rt.Width = ixe - rt.X;
                    if (col == 1 && row == 1)
                    {
                        rt.X = ix + DelphiFunctions.MulDiv(w, 32, 277);
                    }

                    // Labels are static, so they are drawn only on a full redraw; the values below
                    // are drawn on every call.
                    if (bRedraw)
                    {
                        lbl = lblStr[i_Metric, col * 6 + row];
                        var formattedErrorMessage = new FormattedText(
                                lbl,
                                System.Globalization.CultureInfo.CurrentCulture,
                                FlowDirection.LeftToRight,
                                baseTypeface,
                                this.FontSize,
                                canvasFontBrush,
                                scaleFactor);
                        // With right alignment, the x passed to DrawText is the text's right edge,
                        // so labels end at the label/value boundary ixe.
                        formattedErrorMessage.TextAlignment = TextAlignment.Right;

                        canv.DrawText(formattedErrorMessage, new System.Windows.Point(ixe, rt.Y));
                    }

                    rt.X = ixe;
                    // Despite its name, iy_1 is an x coordinate: the column's right edge minus 2,
                    // where the right-aligned values end.
                    iy_1 = ix + (int)(w / 2L) - 2;
                    rt.Width = iy_1 - rt.X;
                    // This uses the same col*6+row index as the labels, so each value lands beside
                    // its own label.
                    switch (col * 6 + row)
                    {
                        case 0:
                            tmpStr = vehIDLbl;
                            break;
                        case 1:
                            tmpStr = typeStr;
                            // The vehicle type is drawn left-aligned starting at ixe, and continue
                            // skips the right-aligned draw below, so long type names run rightward
                            // instead of ending at iy_1.
                            rt.Width = rt.Right - ix + DelphiFunctions.MulDiv(w, 170, 277) + rt.Width;

                            var formattedErrorMessage1 = new FormattedText(
                            tmpStr,
                            System.Globalization.CultureInfo.CurrentCulture,
                            FlowDirection.LeftToRight,
                            baseTypeface,
                            this.FontSize,
                            canvasFontBrush,
                            scaleFactor);
                            formattedErrorMessage1.TextAlignment = TextAlignment.Left;

                            canv.DrawText(formattedErrorMessage1, new System.Windows.Point(rt.X, iy));
                            continue;
                        case 2:
                            tmpStr = driverStr;
                            break;
                        case 3:
                            tmpStr = nodeStr;
                            break;
                        case 4:
                            tmpStr = upNodeStr;
                            break;
                        case 5:
                            tmpStr = distStr;
                            break;
                        case 6:
                            tmpStr = nextTurnStr;
                            break;
                        case 7:
                            tmpStr = nextTurn2Str;
                            break;
                        case 8:
                            tmpStr = speedStr;
                            break;
                        case 9:
                            tmpStr = accelStr;
                            break;
                        case 10:
                            tmpStr = laneStr;
                            break;
                        case 11:
                            tmpStr = destLaneStr;
                            break;
                    }

                    var formattedErrorMessage2 = new FormattedText(
                            tmpStr,
                            System.Globalization.CultureInfo.CurrentCulture,
                            FlowDirection.LeftToRight,
                            baseTypeface,
                            this.FontSize,
                            canvasFontBrush,
                            scaleFactor);
                    formattedErrorMessage2.TextAlignment = TextAlignment.Right;

                    // Every value except the vehicle type is drawn ending at iy_1.
                    canv.DrawText(formattedErrorMessage2, new System.Windows.Point(iy_1, iy));
                }
            }
        }

        public override int GetHeight(int def)
        {
            // Scales the default height by 1.15 and rounds half to even, so a default of 40 gives
            // 46.
            return (int)Math.Round(Convert.ToDouble(def * 1.15), MidpointRounding.ToEven);
        }

        public override bool IsChild(eObType ot, int id)
        {
            bool isChild = false;
            isChild = false;
            // Only an object of the vehicle type with this row's id counts as a child.
            if (ot == eObType.otVeh && id == vehID)
            {
                isChild = true;
            }
            return isChild;
        }
    }

}
