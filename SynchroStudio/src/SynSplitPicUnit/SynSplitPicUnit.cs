/*
 * Draws the small picture for one phase of a timing plan. It collects the phase's protected and
 * permitted lane groups, settles on one node, and draws a node-colored background with one
 * movement arrow per lane group. When no lane group matches, it can draw a pedestrian hold icon
 * instead. DrawPhasePic copies bitmaps through the main form. GetPhasePicGeometries and
 * DrawPhasePicGeometries share DoForEachPhasePic, which hands brush and geometry pairs to a
 * callback: the first builds Path shapes and the second draws directly. The static constructor
 * loads icons, brushes and the typeface from XAML resource dictionaries once.
 */
using System;
using System.Windows;
using System.Windows.Media;
using SynchroStudio.Models.V12.Core;
using SynchroStudio.Common.Utilities;
using AdditionalClasses;
using System.Collections.Generic;
using GrapHelpUnit;
using System.Windows.Shapes;
using DevExpress.Map;
using PathGeometry = System.Windows.Media.PathGeometry;
using SynchroStudio.Synchro;
using System.Linq;
using DevExpress.Utils.Extensions;
using DevExpress.Export;
using SynchroStudio.Projects.Core;
using SynTimePlansUnit;

namespace SynSplitPicUnit;

public class SynSplitPicUnitUnit
{
    private static readonly PathGeometry[] MovementIcons;

    private static Brush _blackBrush;
    private static Brush _grayBrush;

    public static Typeface SplitPicTypeFace;

    public static PathGeometry SplitPicMarker;

    public static readonly int SplitPicFontSize;
    public static readonly int ArrowBackgroundStroke;
    public static readonly double ArrowBackgroundLightPercent;

    public static Brush SynchroRedColor;

    static SynSplitPicUnitUnit()
    {
        // MovementIcons is indexed by the number from BmpNumbOrSVG, plus fixed indices for
        // pedestrian icons.
        MovementIcons = (PathGeometry[])new ResourceDictionary() { Source = new Uri("/SynchroStudio;component/Images/SVGPathIcons.xaml", UriKind.Relative) }["MovementIcons"];
        SplitPicFontSize = 11;
        ArrowBackgroundStroke = 2;
        ArrowBackgroundLightPercent = 0.9;
        ResourceDictionary colorRsrcs = new ResourceDictionary() { Source = new Uri("/SynchroStudio;component/Common/UI/Styles/SynchroStyle.xaml", UriKind.Relative) };
        _blackBrush = (Brush)colorRsrcs["PrimaryTextColor"];
        _grayBrush = (Brush)colorRsrcs["SplitPicGrayColor"];
        SynchroRedColor = (Brush)colorRsrcs["SynchroRedColor"];

        SplitPicTypeFace = new Typeface((FontFamily)colorRsrcs["LatoFont"], FontStyles.Normal, FontWeights.Normal, FontStretches.Normal);

        SplitPicMarker = (PathGeometry)new ResourceDictionary() { Source = new Uri("/SynchroStudio;component/Images/SVGPathIcons.xaml", UriKind.Relative) }["SplitPicMarker"];
    }

    public static bool DrawPhasePic(TSTimePlan tp, int nde, int p, DrawingContext canv, int X, int Y, int w, bool bDrawPed)
    {
        // Returns whether anything phase-specific was drawn. Lane groups are fetched before the
        // phase check, but phase 0 still returns false with nothing drawn.
        bool result = false;
        int MvmBmpnum = 0;
        Rect Rect = default;
        Brush BorderBackgroundBrush;
        TCLaneGroup LaneGrp;
        int i = 0;
        int j = 0;
        bool Found = false;
        List<object>[] LgList = new List<object>[2];

        LgList[0] = new List<object>();
        LgList[1] = new List<object>();

        tp.GetLGList(p, LgList[0], new SetOf<sPhaseTypeEnum> { sPhaseTypeEnum.lglProt });
        tp.GetLGList(p, LgList[1], new SetOf<sPhaseTypeEnum> { sPhaseTypeEnum.lglPerm });
        Found = false;
        result = false;
        if (p == 0)
        {
            return result;
        }

        /* Search for NDE number */
        for (j = 0; j <= 1; j++)
        {
            for (i = 0; i <= (LgList[j].Count - 1); i++)
            {
                LaneGrp = (TCLaneGroup)LgList[j][i];
                if ((LaneGrp.mLaneGroupNodeId == nde) || (nde == 0))
                {
                    Found = true;
                    nde = LaneGrp.mLaneGroupNodeId;
                }
            }
        }

        Rect.Y = Y + 1;
        Rect.Height = SynMainFrm.SynMainFrmUnit.SPLIT_PIC_HEIGHT;
        Rect.X = X;
        // A positive w centers the picture in a cell of that width. For a cell 60 wide and a
        // picture 40 wide, the picture starts 10 to the right of X.
        if (w > 0)
        {
            Rect.X = ((w - SynMainFrm.SynMainFrmUnit.SPLIT_PIC_WIDTH) / 2) + X;
        }
        Rect.Width = SynMainFrm.SynMainFrmUnit.SPLIT_PIC_WIDTH;
        if (Found)
        {
            BorderBackgroundBrush = new SolidColorBrush(((TCNetwork)tp.mTimePlanNet).NetNode(nde).reprColor);
            canv.DrawRectangle(BorderBackgroundBrush, null, Rect);
            // Permitted arrows are copied in gray after the protected ones, so where they overlap
            // the permitted arrows end up on top.
            for (j = 0; j <= 1; j++)            // Draw all protected first, then permitted
            {
                for (i = 0; i <= (LgList[j].Count - 1); i++)
                {
                    LaneGrp = (TCLaneGroup)LgList[j][i];
                    if (LaneGrp.mLaneGroupNodeId == nde)
                    {
                        MvmBmpnum = GrapHelpUnitUnit.BmpNumbOr(LaneGrp.mLaneGroupApproachId, LaneGrp.mDestinationApproachId);
                        if (j == 1)
                        {
                            SynMainFrm.SynMainFrmUnit.frmSynchroMain.DoCopyPicColored(Rect, canv, MvmBmpnum, false, Colors.Gray, TCopyMode.MODE_COPY);
                        }
                        else
                        {
                            SynMainFrm.SynMainFrmUnit.frmSynchroMain.DoCopyPic(Rect, canv, MvmBmpnum, false, TCopyMode.MODE_COPY);
                        }
                    }
                }
            }
        }
        else if (bDrawPed)
        {
            // Pedestrian rows 0 and 1 of the plan's hold phases select bitmaps 5 and 15, drawn in
            // foreground mode with no background rectangle. If neither row holds the phase,
            // nothing is drawn and false is returned.
            if (ApproachUnitUnit.BlockHasPhase(p, tp.timePlanScenario.mTimePlanPedHoldPhases.GetRow(0)))
            {
                SynMainFrm.SynMainFrmUnit.frmSynchroMain.DoCopyPic(Rect, canv, 5, false, TCopyMode.MODE_FORE);
                Found = true;
            }
            else if (ApproachUnitUnit.BlockHasPhase(p, tp.timePlanScenario.mTimePlanPedHoldPhases.GetRow(1)))
            {
                SynMainFrm.SynMainFrmUnit.frmSynchroMain.DoCopyPic(Rect, canv, 15, false, TCopyMode.MODE_FORE);
                Found = true;
            }
        }
        else
        {
            // When there is no match and pedestrians are not requested, the area is blanked white
            // and the result stays false.
            BorderBackgroundBrush = Brushes.White;
            canv.DrawRectangle(BorderBackgroundBrush, null, Rect);
        }
        result = Found;
        LgList[0] = null;
        LgList[1] = null;
        return result;
    }

    public static bool GetPhasePicGeometries(TSTimePlan tp, int nde, int p, IList<Shape> geometries, bool bDrawPed)
    {
        if (geometries == null)
        {
            // The caller's list is cleared before filling, so it ends up holding only this phase's
            // shapes, or none.
            throw new ArgumentNullException("Geometries list can't be null");
        }

        geometries.Clear();
        return DoForEachPhasePic(tp, nde, p, bDrawPed, (Brush fill, Geometry geometry) =>
        {
            // Only the background arrives as a RectangleGeometry, always with a SolidColorBrush in
            // the node's color, so the cast holds. It gets a lightened fill, a node-colored
            // border, and a 1/SPLIT_PIC_SCALE transform. Arrows stay unscaled, which keeps the
            // same proportions as DrawPhasePicGeometries.
            if (geometry is RectangleGeometry)
            {
                geometries.Add(new System.Windows.Shapes.Path()
                {
                    Fill = new SolidColorBrush(GetArrowBackgroundColor(((SolidColorBrush)fill).Color, ArrowBackgroundLightPercent)),
                    Data = geometry,
                    Stroke = fill,
                    StrokeThickness = ArrowBackgroundStroke,
                    LayoutTransform = new ScaleTransform(1 / SynMainFrm.SynMainFrmUnit.SPLIT_PIC_SCALE, 1 / SynMainFrm.SynMainFrmUnit.SPLIT_PIC_SCALE)
                });
            }
            else
            {
                geometries.Add(new System.Windows.Shapes.Path()
                {
                    Fill = fill,
                    Data = geometry
                });
            }
        });
    }

    public static bool DrawPhasePicGeometries(TSTimePlan tp, int nde, int p, DrawingContext drawingContext, int x, int y, bool bDrawPed)
    {
        // Every PushTransform needs a matching Pop. Each arrow's scale is popped inside the
        // callback, and the final Pop removes this translation.
        drawingContext.PushTransform(new TranslateTransform(x, y));
        ScaleTransform scale = new ScaleTransform(SynMainFrm.SynMainFrmUnit.SPLIT_PIC_SCALE, SynMainFrm.SynMainFrmUnit.SPLIT_PIC_SCALE);
        bool result = DoForEachPhasePic(tp, nde, p, bDrawPed, (Brush fill, Geometry geometry) =>
        {
            if (geometry is RectangleGeometry)
            {
                // The background is drawn unscaled with the lightened fill and a pen in the node
                // color. Arrows are scaled up by SPLIT_PIC_SCALE.
                drawingContext.DrawGeometry(new SolidColorBrush(GetArrowBackgroundColor(((SolidColorBrush)fill).Color, ArrowBackgroundLightPercent)), new Pen(fill, ArrowBackgroundStroke), geometry);
            }
            else
            {
                drawingContext.PushTransform(scale);
                drawingContext.DrawGeometry(fill, null, geometry);
                drawingContext.Pop();
            }
        });
        drawingContext.Pop();
        return result;
    }

    public static Color GetArrowBackgroundColor(Color borderColor, double lightPercent)
    {
        // Hue and saturation are kept and lightness is only raised to at least lightPercent. With
        // 0.9, a border at lightness 0.4 yields a background at 0.9, while one already at 0.95 is
        // unchanged.
        HSLColor backHSL = ColorHSLConverter.ColorToHSL(borderColor);
        backHSL.L = Math.Max(backHSL.L, lightPercent);
        return ColorHSLConverter.HSLToColor(backHSL);
    }

    /// <summary>
    /// Chooses the node in the same way as DrawPhasePic and reports each shape in paint order
    /// through the action. No shape is reported for phase 0 or when nothing matches.
    /// </summary>
    private static bool DoForEachPhasePic(TSTimePlan tp, int nde, int p, bool bDrawPed, Action<Brush, Geometry> action)
    {
        bool result = false;
        int MvmBmpnum = 0;
        TCNode node;
        TCLaneGroup LaneGrp;
        int i = 0;
        int j = 0;
        bool Found = false;
        List<object>[] LgList = new List<object>[2];

        LgList[0] = new List<object>();
        LgList[1] = new List<object>();

        tp.GetLGList(p, LgList[0], new SetOf<sPhaseTypeEnum> { sPhaseTypeEnum.lglProt });
        tp.GetLGList(p, LgList[1], new SetOf<sPhaseTypeEnum> { sPhaseTypeEnum.lglPerm });
        Found = false;
        result = false;
        if (p == 0)
        {
            return result;
        }

        /* Search for NDE number */
        for (j = 0; j <= 1; j++)
        {
            for (i = 0; i <= (LgList[j].Count - 1); i++)
            {
                LaneGrp = (TCLaneGroup)LgList[j][i];
                if ((LaneGrp.mLaneGroupNodeId == nde) || (nde == 0))
                {
                    Found = true;
                    nde = LaneGrp.mLaneGroupNodeId;
                }
            }
        }

        if (Found)
        {
            node = ((TCNetwork)tp.mTimePlanNet).NetNode(nde);
            // The background rectangle comes first, offset by -2 with corner radius 2, so the
            // arrows that follow paint over it.
            action.Invoke(new SolidColorBrush(node.reprColor), new RectangleGeometry(new Rect(-2, -2, SynMainFrm.SynMainFrmUnit.SPLIT_PIC_WIDTH, SynMainFrm.SynMainFrmUnit.SPLIT_PIC_HEIGHT), 2, 2));
            // The order is the reverse of DrawPhasePic: gray permitted arrows come first, so black
            // protected arrows are painted over them.
            for (j = 1; j >= 0; j--)            // Draw all permitted first, then protected
            {
                for (i = 0; i <= (LgList[j].Count - 1); i++)
                {
                    LaneGrp = (TCLaneGroup)LgList[j][i];
                    if (LaneGrp.mLaneGroupNodeId == nde)
                    {
                        MvmBmpnum = GrapHelpUnitUnit.BmpNumbOrSVG(LaneGrp.mLaneGroupApproachId, LaneGrp.mDestinationApproachId);
                        if (j == 1)
                        {
                            action.Invoke(_grayBrush, MovementIcons[MvmBmpnum]);
                        }
                        else
                        {
                            action.Invoke(_blackBrush, MovementIcons[MvmBmpnum]);
                        }
                    }
                }
            }
        }
        else if (bDrawPed)
        {
            // The pedestrian icons here are MovementIcons entries 4 and 13, with no background
            // rectangle. Unlike DrawPhasePic, no white blank is produced when nothing matches.
            if (ApproachUnitUnit.BlockHasPhase(p, tp.timePlanScenario.mTimePlanPedHoldPhases.GetRow(0)))
            {
                action.Invoke(_blackBrush, MovementIcons[4]);
                Found = true;
            }
            else if (ApproachUnitUnit.BlockHasPhase(p, tp.timePlanScenario.mTimePlanPedHoldPhases.GetRow(1)))
            {
                action.Invoke(_blackBrush, MovementIcons[13]);
                Found = true;
            }
        }
        result = Found;
        LgList[0] = null;
        LgList[1] = null;
        return result;
    }
}
