/*
 * Draws lane-group icons into a WPF DrawingContext by one of two routes. The bitmap route crops
 * 16-pixel-high strips from a sprite image using the ldStart/ldWidth tables and lays the icons out
 * right to left. The SVG route draws PathGeometry icons from LanesAndSharingPaths and lays them
 * out left to right. In both routes, a per-direction method picks one icon per lane from the lane
 * count and the shared-left (bLt) and shared-right (bRt) flags, then calls a per-icon method that
 * moves x by ref so successive icons line up. Above a lane-count threshold, a single combined icon
 * stands in for the plain middle lanes.
 */
using System;
using System.Linq;
using System.Windows.Media;
using SynchroStudioCore.Common.SupportClasses;
using System.Windows;
using System.Windows.Media.Imaging;
using System.Windows.Media.Media3D;

namespace SynchroStudio.Common.SupportClasses
{
    public static class LaneGroupDrawHelper
    {

        /// <summary>
        /// Pixel width of each icon in the sprite, indexed by (int)eLaneDirs. ldStart must use the
        /// same index.
        /// </summary>
        public static readonly int[] ldWidth = [8,
                                         8,
                                         8,
                                         10,
                                         10,
                                         14,
                                         5,
                                         4,
                                         5,
                                         14,
                                         8,
                                         8,
                                         8,
                                         14,
                                         15,
                                         15,
                                         10,
                                         9,
                                         10]; // like in AddWidth

        /// <summary>
        /// Left x of each icon in the sprite. Each entry equals the previous start plus the
        /// previous width: 0+8=8, 44+14=58, 58+5=63, 164+9=173.
        /// </summary>
        public static readonly int[] ldStart = [0,
                                          8,
                                          16,
                                          24,
                                          34,
                                          44,
                                          58,
                                          63,
                                          67,
                                          72,
                                          86,
                                          94,
                                          102,
                                          110,
                                          124,
                                          139,
                                          154,
                                          164,
                                          173];

        /// <summary>
        /// The SVG path icon for the network editor in the lane group
        /// </summary>
        public static readonly PathGeometry[] MapLaneIcons =
           ((PathGeometry[])(new ResourceDictionary { Source = new Uri("/SynchroStudio;component/Images/SVGPathIcons.xaml", UriKind.Relative) }["MapLaneIcons"]));



        /// <summary>
        /// The SVG path Lanes and Sharing icons, these are used on both the network editor and the form editor
        /// </summary>
        public static readonly PathGeometry[] LanesAndSharingPaths = 
              ((PathGeometry[])(new ResourceDictionary { Source = new Uri("/SynchroStudio;component/Images/SVGPathIcons.xaml", UriKind.Relative) }["LanesAndSharingIcons"]));


        /// <summary>
        /// The SVG path Movement icons, these are used on the turning volumes
        /// </summary>
        public static readonly PathGeometry[] MovementPaths =
           ((PathGeometry[])(new ResourceDictionary { Source = new Uri("/SynchroStudio;component/Images/SVGPathIcons.xaml", UriKind.Relative) }["MovementIcons"]));


        /// <summary>
        /// Lanes go from index lanes_number-1 down to 0. LaneCopyPic moves x left after each icon,
        /// so x starts as the right edge of the cell. Lane 0 carries the shared-left flag and the
        /// last lane carries the shared-right flag. x and y are passed by value, so the caller
        /// never sees the final x. A direction not listed, or a lane count of 0 or less, draws
        /// nothing.
        /// </summary>
        public static void DrawLGLanesCell(int x, int y, BitmapSource source_image, DrawingContext ACanvas, bool bSel, DirectionEnum lgrp, int lanes_number, bool bRt, bool bLt)
        {
            bool biglanes = false;
            var ld = eLaneDirs.ldT;
            int i = 0;
            switch (lgrp)
            {
                default:
                    {
                        break;
                    }
                case DirectionEnum.LN_LEFT_TURN:
                    {
                        for (i = lanes_number - 1; i >= 0; i += -1)
                        {
                            LaneCopyPic(ref x, ref y, eLaneDirs.ldL, source_image, ACanvas, bSel);
                        }
                        break;
                    }
                case DirectionEnum.LN_THRU:
                case DirectionEnum.LN_RIGHT_TURN_2:
                    {
                        for (i = lanes_number - 1; i >= 0; i += -1)
                        {
                            // Lane 0 with a shared left turn draws left-thru. If it is also the
                            // last lane and bRt is set (a single lane), it draws left-thru-right
                            // instead.
                            if (i == 0 && bLt)
                            {
                                if (i == (lanes_number - 1) && bRt)
                                {
                                    LaneCopyPic(ref x, ref y, eLaneDirs.ldLTR, source_image, ACanvas, bSel);
                                }
                                else
                                {
                                    LaneCopyPic(ref x, ref y, eLaneDirs.ldLT, source_image, ACanvas, bSel);
                                }
                            }
                            else if (i == (lanes_number - 1) && bRt)
                            {
                                LaneCopyPic(ref x, ref y, eLaneDirs.ldTR, source_image, ACanvas, bSel);
                            }
                            else if (lanes_number <= 3)
                            {
                                LaneCopyPic(ref x, ref y, eLaneDirs.ldT, source_image, ACanvas, bSel);
                            }
                            else if (lanes_number <= 5)
                            {
                                LaneCopyPic(ref x, ref y, eLaneDirs.ldTS, source_image, ACanvas, bSel);
                            }
                            else if (!biglanes)
                            {
                                LaneCopyPic(ref x, ref y, (eLaneDirs)((int)eLaneDirs.ld6 + lanes_number - 6), source_image, ACanvas, bSel);
                                biglanes = true;
                            }
                        }
                        break;
                    }
                case DirectionEnum.LN_RIGHT_TURN:
                    {
                        for (i = lanes_number - 1; i >= 0; i += -1)
                        {
                            // ld is reset on every pass, so a shared-end choice never carries over
                            // to the next lane.
                            ld = eLaneDirs.ldR;
                            if (lanes_number > 3)
                            {
                                ld = eLaneDirs.ldRS;
                            }
                            if (i == 0 && bLt)
                            {
                                ld = eLaneDirs.ldTR;
                                if (i == (lanes_number - 1) && bRt)
                                {
                                    ld = eLaneDirs.ldLTR;
                                }
                            }
                            else if (i == (lanes_number - 1) && bRt)
                            {
                                ld = eLaneDirs.ldRR;
                            }
                            // With more than 5 lanes, the plain right-turn lanes share one
                            // combined icon. continue skips the rest without calling LaneCopyPic,
                            // so x does not move for them.
                            if (ld == eLaneDirs.ldRS && lanes_number > 5)
                            {
                                if (biglanes)
                                {
                                    continue;
                                }
                                ld = (eLaneDirs)((int)eLaneDirs.ld6 + lanes_number - 6);
                                biglanes = true;
                            }
                            LaneCopyPic(ref x, ref y, ld, source_image, ACanvas, bSel);
                        }
                        break;
                    }
                case DirectionEnum.LN_LEFT_TURN_2:
                case DirectionEnum.LN_U_TURN:
                    {
                        for (i = lanes_number - 1; i >= 0; i += -1)
                        {
                            // The shared ends use ldRU, or ldRRU when a single lane shares both
                            // ways. Middle lanes use ldLS above 3 lanes and ldU otherwise.
                            if (i == 0 && bLt)
                            {
                                if (i == (lanes_number - 1) && bRt)
                                {
                                    ld = eLaneDirs.ldRRU;
                                }
                                else
                                {
                                    ld = eLaneDirs.ldRU;
                                }
                            }
                            else if (i == (lanes_number - 1) && bRt)
                            {
                                ld = eLaneDirs.ldRU;
                            }
                            else if (lanes_number > 3)
                            {
                                ld = eLaneDirs.ldLS;
                            }
                            else
                            {
                                ld = eLaneDirs.ldU;
                            }
                            // As in the right-turn case, more than 5 lanes collapse the ldLS lanes
                            // into one combined icon.
                            if (ld == eLaneDirs.ldLS && lanes_number > 5)
                            {
                                if (biglanes)
                                {
                                    continue;
                                }
                                ld = (eLaneDirs)((int)eLaneDirs.ld6 + lanes_number - 6);
                                biglanes = true;
                            }
                            LaneCopyPic(ref x, ref y, ld, source_image, ACanvas, bSel);
                        }
                        break;
                    }
            }
        }

        /// <summary>
        /// using SVG on the map instead of the png files from the map editor
        /// </summary>
        public static void MeasureAndDrawLGLanesCellSvgPath(ref int x, ref int y, DrawingContext ACanvas, DirectionEnum lgrp, int lanes_number, bool bRt, bool bLt, Brush foregroundBrush)
        {
            // Lanes go from index 0 upward, and each icon moves x right. x and y are by ref, so
            // the caller gets back the total width, and y ends as the largest icon height plus 1.
            // ld starts at 0 and is assigned before each use.
            bool biglanes = false;
            eLaneDirsSVG ld = 0;

            switch (lgrp)
            {
                default:
                    {
                        break;
                    }
                case DirectionEnum.LN_LEFT_TURN://also dirShrdLT in the `AddWidthAndLeft()`method, same design for private left lane
                    {
                        // Fewer than 4 left-turn lanes draw one ldL each. 4 or more lanes draw a
                        // single icon at ld4+(lanes_number-4), so 5 lanes gives ld4+1. The sharing
                        // flags are not used here.
                        if (lanes_number < 4)
                        {
                            for (int i = 0; i < lanes_number; i++)
                            {
                                LaneMeasureAndCopyPicSvgPath(ref x, ref y, eLaneDirsSVG.ldL, ACanvas, foregroundBrush);
                            }
                        }
                        else
                        {
                            LaneMeasureAndCopyPicSvgPath(ref x, ref y, (eLaneDirsSVG)((int)eLaneDirsSVG.ld4 + lanes_number - 4), ACanvas, foregroundBrush);
                        }
                        break;
                    }
                case DirectionEnum.LN_THRU:
                case DirectionEnum.LN_RIGHT_TURN_2://also dirShrdTR in the `AddWidthAndLeft()`method, same design for private thru lane
                    {
                        for (int i = 0; i < lanes_number; i++)
                        {
                            if (i == 0 && bLt)
                            {
                                if (i == (lanes_number - 1) && bRt)
                                {
                                    LaneMeasureAndCopyPicSvgPath(ref x, ref y, eLaneDirsSVG.ldLTR, ACanvas, foregroundBrush);
                                }
                                else
                                {
                                    LaneMeasureAndCopyPicSvgPath(ref x, ref y, eLaneDirsSVG.ldLT, ACanvas, foregroundBrush);
                                }
                            }
                            else if (i == (lanes_number - 1) && bRt)
                            {
                                LaneMeasureAndCopyPicSvgPath(ref x, ref y, eLaneDirsSVG.ldTR, ACanvas, foregroundBrush);
                            }
                            else if (lanes_number <= 3)
                            {
                                LaneMeasureAndCopyPicSvgPath(ref x, ref y, eLaneDirsSVG.ldT, ACanvas, foregroundBrush);
                            }
                            else if (lanes_number <= 4 && !biglanes)
                            {
                                if (bLt && bRt)
                                {
                                    LaneMeasureAndCopyPicSvgPath(ref x, ref y, (eLaneDirsSVG)((int)eLaneDirsSVG.ld5 + lanes_number - 5), ACanvas, foregroundBrush);
                                    biglanes = true;
                                }
                                else
                                {
                                    LaneMeasureAndCopyPicSvgPath(ref x, ref y, eLaneDirsSVG.ldTS, ACanvas, foregroundBrush);
                                }
                            }
                            else if (!biglanes)
                            {
                                LaneMeasureAndCopyPicSvgPath(ref x, ref y, (eLaneDirsSVG)((int)eLaneDirsSVG.ld5 + lanes_number - 5), ACanvas, foregroundBrush);
                                biglanes = true;
                            }
                        }
                        break;
                    }
                case DirectionEnum.LN_RIGHT_TURN: //also dirLEFT, dirShrdRT in the `AddWidthAndLeft()`method, same design for private right lane
                    {
                        for (int i = 0; i < lanes_number; i++)
                        {
                            ld = eLaneDirsSVG.ldR;  //eLaneDirsSVG.ldT can also be a natural option here, as this icon is not popular in US

                            // More than 3 lanes switch the plain right-turn icon to ldRS.
                            if (lanes_number > 3)
                            {

                                ld = eLaneDirsSVG.ldRS;
                            }

                            if (i == 0 && bLt)
                            {
                                ld = eLaneDirsSVG.ldTR;
                                if (i == (lanes_number - 1) && bRt)
                                {
                                    ld = eLaneDirsSVG.ldLTR;
                                }
                            }
                            else if (i == (lanes_number - 1) && bRt)
                            {
                                ld = eLaneDirsSVG.ldRR;
                            }
                            // Since && binds tighter than ||, lanes collapse in two cases: ldRS
                            // lanes when there are more than 4 lanes, or interior lanes of a
                            // 4-lane group with both flags set. The first such lane draws
                            // ld4+(lanes_number-4) and later ones are skipped. Trace for 4 lanes
                            // with both flags: ldTR, ld4, skipped, ldRR.
                            if (ld == eLaneDirsSVG.ldRS && lanes_number > 4 || ((i != 0 && i != (lanes_number - 1) && lanes_number == 4) && (bLt && bRt)))
                            {
                                if (biglanes)
                                {
                                    continue;
                                }
                                ld = (eLaneDirsSVG)((int)eLaneDirsSVG.ld4 + lanes_number - 4);
                                biglanes = true;
                            }
                            LaneMeasureAndCopyPicSvgPath(ref x, ref y, ld, ACanvas, foregroundBrush);
                        }
                        break;//also dirShrdTL in the `AddWidthAndLeft()`m, same design for private left-thru lane
                    }         //also dirShrdLU in the `AddWidthAndLeft()`m, same design for private left-U-Turn lane
                case DirectionEnum.LN_LEFT_TURN_2:
                case DirectionEnum.LN_U_TURN:
                    {
                        for (int i = 0; i < lanes_number; i++)
                        {
                            // Shared ends use ldRU, or ldRRU for a single lane with both flags.
                            // Middle lanes use ldLS above 3 lanes and ldU otherwise.
                            if (i == 0 && bLt)
                            {
                                if (i == (lanes_number - 1) && bRt)
                                {
                                    ld = eLaneDirsSVG.ldRRU;
                                }
                                else
                                {
                                    ld = eLaneDirsSVG.ldRU;
                                }
                            }
                            else if (i == (lanes_number - 1) && bRt)
                            {
                                ld = eLaneDirsSVG.ldRU;
                            }
                            else if (lanes_number > 3)
                            {
                                ld = eLaneDirsSVG.ldLS;
                            }
                            else
                            {
                                ld = eLaneDirsSVG.ldU;
                            }
                            // This uses the same collapse rule as the right-turn case. 6 lanes
                            // give one ld4+2 icon in place of the ldLS lanes.
                            if (ld == eLaneDirsSVG.ldLS && lanes_number > 4 || ((i != 0 && i != (lanes_number - 1) && lanes_number == 4) && (bLt && bRt)))
                            {
                                if (biglanes)
                                {
                                    continue;
                                }
                                ld = (eLaneDirsSVG)((int)eLaneDirsSVG.ld4 + lanes_number - 4);
                                biglanes = true;
                            }
                            LaneMeasureAndCopyPicSvgPath(ref x, ref y, ld, ACanvas, foregroundBrush);
                        }
                        break;
                    }
            }
        }


        /// <summary>
        /// Draws one sprite strip so that it ends at x, then moves x left by the width plus a
        /// 1-pixel gap. Example: ld index 3 has start 24 and width 10; with x=100 the strip fills
        /// 90..100 and x becomes 89. y is not changed.
        /// </summary>
        public static void LaneCopyPic(ref int x, ref int y, eLaneDirs ld, BitmapSource source_image, DrawingContext ACanvas, bool bSel)
        {
            System.Windows.Rect LaneRect = new();
            System.Windows.Int32Rect SrcRect = new();

            // ld must index both ldStart and ldWidth. A value outside their 19 entries throws
            // IndexOutOfRangeException.
            int index = ldStart[(int)ld];
            LaneRect.Y = y;
            LaneRect.Height = 16;
            LaneRect.X = x - ldWidth[(int)ld];
            LaneRect.Width = ldWidth[(int)ld];

            SrcRect.Y = 0;
            // The sprite has two 16-pixel rows: row 0 holds normal icons and row 16 holds selected
            // ones.
            if (bSel)
                SrcRect.Y = 16;

            SrcRect.X = index;
            SrcRect.Width = ldWidth[(int)ld];
            SrcRect.Height = 16;  // if not =16 it will be cut off.

            var croppedBitmap = new CroppedBitmap(source_image, SrcRect);
            ACanvas.DrawImage(croppedBitmap, LaneRect);

            x = x - (ldWidth[(int)ld] + 1);
        }


        /// <summary>
        /// Using SVG paths to substitute for lane images
        /// </summary>
        /// <param name="x">The start x position</param>
        /// <param name="y">The start y position</param>
        /// <param name="ld">The corresponding eLaneDirsSVG to the lane type</param>
        /// <param name="ACanvas">The drawing canvas</param>
        /// <param name="foregroundBrush">By default it's white for lane colors, except for 'left-thru-right' and 'left-thru-left' during turns volumes movement selection</param>
        public static void LaneMeasureAndCopyPicSvgPath(ref int x, ref int y, eLaneDirsSVG ld, DrawingContext ACanvas, Brush foregroundBrush)
        {
            // The icon is looked up even when ACanvas is null, so its bounds can still be
            // measured.
            PathGeometry svgPath = LanesAndSharingPaths[(int)ld];
            Brush defaultBrush;
            defaultBrush = foregroundBrush;
            // A null canvas means measure only. x and y are still updated, so a caller can compute
            // the cell size before drawing.
            if (ACanvas != null)
            {

                // Start by translating the context x distance first, copy over the pic, pop that translate off!
                ACanvas.PushTransform(new TranslateTransform(x, 0));
                // Only the x offset is applied, so every icon is drawn at the geometry's own y and
                // y plays no part in placement.
                ACanvas.DrawGeometry(defaultBrush, null, svgPath);
                ACanvas.Pop();
            }



            // x advances by the truncated icon width plus 1, so a width of 12.6 adds 13. y keeps
            // the largest height+1 seen across the calls, which makes it a running height, not a
            // position.
            x = x + (int)(svgPath.Bounds.Width + 1);
            y = Math.Max(y, (int)(svgPath.Bounds.Height + 1));


        }
    }
}
