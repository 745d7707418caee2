/*
 * Renders the phase pictures for a timing plan: a square tinted with a node's colour, carrying the
 * movement arrows served by one phase. A static constructor loads the arrow geometries, brushes,
 * typeface and marker from XAML resource dictionaries once, before any member is used.
 * DrawPhasePic stamps bitmap pictures through the main form at a fixed size of 36.
 * GetPhasePicGeometries and DrawPhasePicGeometries take glyphs from
 * SynPhasesModel.TryGetPhaseGlyphs and paint CombinationMovementIcons, black for protected and
 * gray for permitted. The size, stroke and scale helpers pick per-mode values, and
 * GetArrowBackgroundColor lightens the node colour for the background.
 */
using SynchroStudio.Synchro.Views;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using SynchroStudio.Common.SupportClasses;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro;
using SynchroStudioCore.Synchro.Models;
using Path = System.Windows.Shapes.Path;

namespace SynchroStudio.Synchro.Models
{
    public class SynSplitPicModel
    {
        /// <summary>
        /// Indexed by PhaseGlyph.GlyphId; a glyph ID outside the array throws
        /// IndexOutOfRangeException.
        /// </summary>
        private static readonly PathGeometry[] CombinationMovementIcons;
        public static Typeface SplitPicTypeFace;

        private static readonly Brush _blackBrush;
        private static readonly Brush _grayBrush;

        public static PathGeometry SplitPicMarker;

        public static Brush SynchroRedColor;

        /// <summary>
        /// Minimum HSL lightness of the arrow background: a border colour with L 0.40 gives a
        /// background with L 0.90, while one at 0.95 keeps 0.95.
        /// </summary>
        public const double ArrowBackgroundLightPercent = 0.90;

        public const int BitmapArrowSize = 36;
        public const int ArrowsMargin = 6;

        // Phase settings page and Split page use non-scaled arrows
        public const int PhaseSettingsArrowSize = 33;
        public const int PhaseSettingsArrowBackgroundStroke = 2;
        public const int PhaseSettingsBackgroundSize = 35;

        // Unscaled Split Circles
        public const int SplitPicArrowSize = 33;
        public const int SplitPicFontSize = 13;
        /// <summary>
        /// In large mode, the background square drawn by DrawPhasePicGeometries is 33 − 2×2 = 29
        /// units wide. That is exactly what the 29/33 scale below turns a 33-unit icon into, so the
        /// arrows fill the square.
        /// </summary>
        public const int SplitPicArrowBackgroundStroke = 2;

        // Scaled Split Circles
        public const double SplitPicArrowScale = 29.0 / 33.0;

        // Small Split Circles (aka Small Mode)
        public const int SplitPicArrowSizeSmall = 27;
        public const int SplitPicArrowBackgroundStrokeSmall = 1;
        /// <summary>
        /// Small mode: 27 − 2×1 = 25 units of background, matching this 25/33 factor.
        /// </summary>
        public const double SplitPicArrowScaleSmall = 25.0 / 33.0;

        // Report Split Circles
        public const int SplitPicArrowSizeReport = 17;
        public const int SplitPicFontSizeReport = 8;
        public const int ArrowsMarginReport = 3;
        public const int SplitPicArrowBackgroundStrokeReport = 1;
        /// <summary>
        /// Report mode: 17 − 2×1 = 15 units, matching 15/33.
        /// </summary>
        public const double SplitPicArrowScaleReport = 15.0 / 33.0;

        static SynSplitPicModel()
        {
            // Relative pack URIs into this assembly. The as casts below yield null when a key is
            // missing or of another type, leaving a null field rather than throwing here.
            var d = new ResourceDictionary { Source = new Uri("/SynchroStudio;component/Images/SVGPathIcons.xaml", UriKind.Relative) };
            CombinationMovementIcons = d["CombinationMovementIcons"] as PathGeometry[];

            var d2 = new ResourceDictionary { Source = new Uri("/SynchroStudio;component/Common/UI/Styles/SynchroStyle.xaml", UriKind.Relative) };
            _blackBrush = d2["PrimaryTextColor"] as Brush;
            _grayBrush = d2["SplitPicGrayColor"] as Brush;
            SynchroRedColor = d2["SynchroRedColor"] as Brush;

            SplitPicTypeFace = new Typeface(d2["LatoFont"] as FontFamily, FontStyles.Normal, FontWeights.Normal, FontStretches.Normal);

            SplitPicMarker = d["SplitPicMarker"] as PathGeometry;
        }

        /// <summary>
        /// Stamps the picture for phase p at node nde into canv, centred horizontally in width w
        /// when w is positive; nde 0 picks the node of the first matching lane group. Returns true
        /// when lane groups or a pedestrian picture were drawn; phase 0 returns false and draws
        /// nothing.
        /// </summary>
        public static bool DrawPhasePic(SynTimePlan tp, int nde, int p, DrawingContext canv, int X, int Y, int w, bool bDrawPed)
        {
            var resultPlan = default(bool);
            var i = 0;
            var rect = default(Rect);
            Brush brsh;
            CoreLaneGroup lg;
            var g = 0;
            var j = 0;
            var drewIt = false;
            var LGs = new List<CoreLaneGroup>[2];
            LGs[0] = new List<CoreLaneGroup>();
            LGs[1] = new List<CoreLaneGroup>();
            // Index 0 holds protected and index 1 permitted lane groups; the j loops below rely on
            // that order to choose black or gray.
            tp.GetLGList(p, LGs[0], new SetOf<sPhaseTypeEnum> { sPhaseTypeEnum.lglProt });
            tp.GetLGList(p, LGs[1], new SetOf<sPhaseTypeEnum> { sPhaseTypeEnum.lglPerm });
            drewIt = false;
            resultPlan = false;
            if (p == 0)
            {
                return resultPlan;
            }

            for (j = 0; j <= 1; j++)
            {
                for (g = 0; g <= LGs[j].Count - 1; g++)
                {
                    lg = LGs[j][g];
                    // Once a lane group matches, nde is set to its node. So with nde 0, the first
                    // lane group fixes the node and later ones must match it.
                    if (lg.mLaneGroupNodeId == nde || nde == 0)
                    {
                        drewIt = true;
                        nde = lg.mLaneGroupNodeId;
                    }
                }
            }

            rect.Y = Y;
            rect.Height = BitmapArrowSize;
            rect.X = X;
            if (w > 0)
            {
                // Integer division centres the square: w = 50, X = 10 gives (50 − 36) / 2 + 10 =
                // 17, and w = 51 also gives 17.
                rect.X = (w - BitmapArrowSize) / 2 + X;
            }

            rect.Width = BitmapArrowSize;

            if (drewIt)
            {
                // The background is the node's representative colour. Each matching lane group
                // then adds its arrow picture, chosen by BmpNumbOr from approach and destination,
                // in gray for permitted groups.
                brsh = new SolidColorBrush(((CoreNetwork)tp.mTimePlanNet).NetNode(nde).reprColor.ToWindowsMediaColor());
                canv.DrawRectangle(brsh, null, rect);
                for (j = 0; j <= 1; j++)
                {
                    for (g = 0; g <= LGs[j].Count - 1; g++)
                    {
                        lg = LGs[j][g];
                        if (lg.mLaneGroupNodeId == nde)
                        {
                            i = GrapHelpUnitUnit.BmpNumbOr(lg.mLaneGroupApproachId, lg.mDestinationApproachId);
                            if (j == 1)
                            {
                                SynMainFrmModel.frmSynchroMain.DoCopyPicColored(rect, canv, i, false, Colors.Gray, TCopyMode.BlackRectOnly);
                            }
                            else
                            {
                                SynMainFrmModel.frmSynchroMain.DoCopyPic(rect, canv, i,false, TCopyMode.BlackRectOnly);
                            }
                        }
                    }
                }
            }
            else
            {
                // No lane group at this node. With bDrawPed, a phase found in pedestrian hold row
                // 0, or else row 1, draws a pedestrian picture and counts as drawn. Without
                // bDrawPed, a white square is drawn but the result stays false.
                if (bDrawPed)
                {
                    if (SynchroStudioCore.Models.V12.Core.ApproachUnitUnit.BlockHasPhase(p, tp.timePlanScenario.mTimePlanPedHoldPhases.GetRow(0)))
                    {
                        SynMainFrmModel.frmSynchroMain.DoCopyPic(rect, canv, 5, false, TCopyMode.WhiteRectOnly);
                        drewIt = true;
                    }
                    else if (SynchroStudioCore.Models.V12.Core.ApproachUnitUnit.BlockHasPhase(p, tp.timePlanScenario.mTimePlanPedHoldPhases.GetRow(1)))
                    {
                        SynMainFrmModel.frmSynchroMain.DoCopyPic(rect, canv, 15, false, TCopyMode.WhiteRectOnly);
                        drewIt = true;
                    }
                }
                else
                {
                    brsh = Brushes.White;
                    canv.DrawRectangle(brsh, null, rect);
                }
            }

            resultPlan = drewIt;
            LGs[0] = null;
            LGs[1] = null;
            return resultPlan;
        }

        /// <summary>
        /// Fills geometries with shapes for the phase picture: a rounded background square, then
        /// one arrow path per glyph. The list is cleared first, so on a false return it is empty; a
        /// null list throws ArgumentNullException.
        /// </summary>
        public static bool GetPhasePicGeometries(SynTimePlan tp, int nde, int p, IList<System.Windows.Shapes.Shape> geometries, bool bDrawPed)
        {
            if (geometries == null)
            {
                throw new ArgumentNullException("Geometries list can't be null");
            }

            geometries.Clear();
            if (SynPhasesModel.TryGetPhaseGlyphs(tp, nde, p, bDrawPed, out List<PhaseGlyph> glyphs, out int nodeId))
            {
                var br1 = new SolidColorBrush(((CoreNetwork)tp.mTimePlanNet).NetNode(nodeId).reprColor.ToWindowsMediaColor());
                // The square runs from −1 to 34 on each axis (35 units wide), with a 2-unit border
                // in the node colour and the lightened fill.
                geometries.Add(new Path
                {
                    Fill = new SolidColorBrush(GetArrowBackgroundColor(br1.Color, ArrowBackgroundLightPercent)),
                    Data = new RectangleGeometry(new Rect(-1, -1, BitmapArrowSize - 1, BitmapArrowSize - 1), 2, 2),
                    Stroke = br1,
                    StrokeThickness = PhaseSettingsArrowBackgroundStroke,
                });

                foreach (var g in glyphs)
                {
                    if (g.Permitted)
                    {
                        geometries.Add(new Path
                        {
                            Fill = _grayBrush,
                            Data = CombinationMovementIcons[g.GlyphId],
                        });
                    }
                    else
                    {
                        geometries.Add(new Path
                        {
                            Fill = _blackBrush,
                            Data = CombinationMovementIcons[g.GlyphId],
                        });
                    }
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Draws the same picture straight into drawingContext at (x, y) using per-mode sizes. The
        /// outer translate is pushed first and popped before either return, so the caller's
        /// transform stack ends as it began.
        /// </summary>
        public static bool DrawPhasePicGeometries(SynTimePlan tp, int nde, int p, DrawingContext drawingContext, int x, int y, bool bDrawPed, SplitPicDrawMode drawMode)
        {
            drawingContext.PushTransform(new TranslateTransform(x, y));
            var splitPicScale = GetArrowScale(drawMode);
            var splitPicScaleTransform = new ScaleTransform(splitPicScale, splitPicScale);
            var resultPlan = false;
            if (SynPhasesModel.TryGetPhaseGlyphs(tp, nde, p, bDrawPed, out List<PhaseGlyph> glyphs, out int nodeId))
            {
                var originalArrowSize = GetArrowSize(drawMode);
                var arrowBackgroundStroke = GetArrowStroke(drawMode);

                var borderBrush = new SolidColorBrush(((CoreNetwork)tp.mTimePlanNet).NetNode(nodeId).reprColor.ToWindowsMediaColor());
                // The border pen is 1 unit wide and dashed when the time plan is locked. The
                // square is shrunk by twice the mode stroke, e.g. 27 − 2 = 25 in small mode.
                drawingContext.DrawGeometry(new SolidColorBrush(GetArrowBackgroundColor(borderBrush.Color, ArrowBackgroundLightPercent)), new Pen(borderBrush, 1)
                {
                    DashCap = PenLineCap.Round,
                    DashStyle = ((CoreTimePlan)tp).timePlanScenario.mTimePlanIsLocked ? DashStyles.Dash : DashStyles.Solid,
                }, new RectangleGeometry(new Rect(0, 0, originalArrowSize - (arrowBackgroundStroke * 2), originalArrowSize - (arrowBackgroundStroke * 2)), 2, 2));

                foreach (var g in glyphs)
                {
                    // Scale is pushed and popped per glyph, so each icon is scaled about the
                    // translated origin and the stack stays balanced.
                    drawingContext.PushTransform(splitPicScaleTransform);
                    if (g.Permitted)
                    {
                        drawingContext.DrawGeometry(_grayBrush, null, CombinationMovementIcons[g.GlyphId]);
                    }
                    else
                    {
                        drawingContext.DrawGeometry(_blackBrush, null, CombinationMovementIcons[g.GlyphId]);
                    }

                    drawingContext.Pop();
                }

                resultPlan = true;
            }

            drawingContext.Pop();
            return resultPlan;
        }

        /// <summary>
        /// Converts to HSL and raises only the lightness to at least lightPercent. Dark node
        /// colours become pale tints, while lighter ones keep their lightness.
        /// </summary>
        public static System.Windows.Media.Color GetArrowBackgroundColor(System.Windows.Media.Color borderColor, double lightPercent)
        {
            var hslColor = ColorHSLConverter.ColorToHSL(borderColor);
            hslColor.L = Math.Max(hslColor.L, lightPercent);
            return ColorHSLConverter.HSLToColor(hslColor);
        }

        /// <summary>
        /// LargeArrows uses PhaseSettingsArrowSize (33). Any other enum value throws
        /// NotImplementedException, as in the two helpers below.
        /// </summary>
        public static int GetArrowSize(SplitPicDrawMode drawMode)
        {
            switch (drawMode)
            {
                case SplitPicDrawMode.LargeArrows:
                    return PhaseSettingsArrowSize;
                case SplitPicDrawMode.SmallArrows:
                    return SplitPicArrowSizeSmall;
                case SplitPicDrawMode.Report:
                    return SplitPicArrowSizeReport;
                default:
                    throw new NotImplementedException($"SplitPicDrawMode {drawMode} not supported");
            }
        }

        public static int GetArrowStroke(SplitPicDrawMode drawMode)
        {
            switch (drawMode)
            {
                case SplitPicDrawMode.LargeArrows:
                    return SplitPicArrowBackgroundStroke;
                case SplitPicDrawMode.SmallArrows:
                    return SplitPicArrowBackgroundStrokeSmall;
                case SplitPicDrawMode.Report:
                    return SplitPicArrowBackgroundStrokeReport;
                default:
                    throw new NotImplementedException($"SplitPicDrawMode {drawMode} not supported");
            }
        }

        public static double GetArrowScale(SplitPicDrawMode drawMode)
        {
            switch (drawMode)
            {
                case SplitPicDrawMode.LargeArrows:
                    return SplitPicArrowScale;
                case SplitPicDrawMode.SmallArrows:
                    return SplitPicArrowScaleSmall;
                case SplitPicDrawMode.Report:
                    return SplitPicArrowScaleReport;
                default:
                    throw new NotImplementedException($"SplitPicDrawMode {drawMode} not supported");
            }
        }
    }
}
