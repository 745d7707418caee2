/*
 * Draws one row of the simulation's info box for a signalized intersection, showing live
 * controller state for the node id the row was built with. Each DrawBox looks the node up in the
 * scheduler's mNodes and has it fill a TActStat snapshot. From that snapshot it paints a header,
 * cycle and clock text, call strings, then either sixteen coloured state cells for a TActuatedCI
 * controller or a phase table of up to four rows. GetHeight and DrawBox both call isBig, so the
 * reported height and the drawn layout come from the same time-plan test. The header is repainted
 * only on a full redraw or when the controller type changes, and bWasCI carries that state between
 * calls.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

using AdditionalClasses;
using CommonConstants;
using CommonEnumerations;
using GrapHelpUnit;
using SignalUnit;
using SimCIActuateUnit;
using SimSchedulerUnit;
using SimVehInfoFrm;
using CommonTypes;

using SimCLVehGenUnit;
using SimCLDwellUnit;

using SynchroStudio.Models.V12.Core;
using static GrapHelpUnit.GrapHelpUnitUnit;
using static CommonConstants.CommonConstantsUnit;



namespace SimSigInfoUnit
{
    /// <summary>
    /// nodeID must name a TSignalized entry in the scheduler's mNodes; any other node type makes
    /// the casts in isBig and DrawBox throw InvalidCastException.
    /// </summary>
    public class TSigInfo: TInfoBoxRow
    {
        /// <summary>
        /// Key into SimSchedulerUnitUnit.gScheduler.mNodes; set by the TSigInfo(Int32) constructor
        /// and also compared by IsChild.
        /// </summary>
        internal Int32 nodeID;
        /// <summary>
        /// Records whether the previous DrawBox saw a TActuatedCI controller; a change forces the
        /// background and header to be painted even without bRedraw.
        /// </summary>
        internal bool bWasCI;

        /// <summary>
        /// Fills a Rect in place from one row of lblDims; Rect is a struct, so ref lets the local
        /// rS be updated directly.
        /// </summary>
        private delegate void DrawBox_setRect(Int32 setRect_x, ref Rect setRect_r);

        public TSigInfo() : base()
        {
            ; // do nothing
        }
        /// <summary>
        /// Scans phase slots 1 to 32 of the node's current time plan. The layout is big when any
        /// defined phase has a number above 8, or has an mTimePlanRings entry above 2 at the same
        /// index. Example: phases only at 1-8, all with ring values 1 or 2, return false; adding
        /// phase 12 returns true. Once set, RetVal is never cleared.
        /// </summary>
        private Boolean isBig()
        {
            Boolean RetVal = false;
            Int32 i = 0;
            TCTimePlan iTCTimePlan = ((TSignalized)SimSchedulerUnitUnit.gScheduler.mNodes[nodeID]).mTCNode.GetTimePlan();
            RetVal = false;
            for (i = 1; i <= 32; i++)
            {
                if (iTCTimePlan.timePlanScenario.mTimePlanPhases[i] != null)
                {
                    if (i > 8)
                    {
                        RetVal = true;
                    }
                    if (iTCTimePlan.timePlanScenario.mTimePlanRings[i] > 2)
                    {
                        RetVal = true;
                    }
                }
            }
            return RetVal;
        }

        /// <summary>
        /// Chains to the parameterless constructor so base initialisation runs before the node id
        /// is stored.
        /// </summary>
        public TSigInfo(Int32 id) : this()
        {
            nodeID = id;
        }

        /// <summary>
        /// Adds 70 to the requested height for the big layout. In that layout DrawBox prints up to
        /// four call lines and moves labels 10 and 11 down 28.
        /// </summary>
        public override Int32 GetHeight(Int32 h)
        {
            Int32 RetVal = 0;
            RetVal = h;//default
            if (isBig())
            {
                RetVal = h + 70;
            }
            return RetVal;
        }

        /// <summary>
        /// Matches only objects of type otAct whose id equals nodeID; an otAct with another id, or
        /// any other type, returns false.
        /// </summary>
        public override bool IsChild(eObType ot, Int32 id)
        {
        bool RetVal = false;
        RetVal = false;//default
        if ((ot == eObType.otAct) && id == nodeID)
        {
            RetVal = true;
        }
        return RetVal;
        }

        /// <summary>
        /// canvasBrush and canvasPen are ref parameters and may be overwritten with the last colour
        /// or pen used here, so the caller sees the changed values after the call.
        /// </summary>
        public override void DrawBox(DrawingContext canv, Rect rect, Int32 w, bool bRedraw, ref Brush canvasBrush, ref Pen canvasPen, ref Brush canvasFontBrush)
        {
            Int32 i;
            Int32 j;
            // Twelve label rectangles given as x offset, y offset, width and height. Rows 0-7 are
            // the phase-table columns headed by s2, row 8 is the intersection header, row 9 the
            // cycle and clock text, row 10 the call strings and row 11 the pedestrian calls.
            Int32[,] lblDims = new Int32[12, 4] { { 6, 16, 14, 14 }, { 21, 16, 37, 14 }, { 61, 16, 32, 14 }, { 96, 16, 26, 14 }, { 123, 16, 26, 14 }, { 148, 16, 31, 14 }, { 188, 16, 31, 14 }, { 226, 16, 28, 14 }, { 6, 1, 147, 14}, {158, 1, 95, 14}, {6, 58, 111, 14},{118, 58, 135, 14}};
            Boolean bBig = false, bCI;
            // The per-phase arrays have 5 slots so indices 1-4 match the phase-table rows read
            // below. ciState has 33 slots, of which indices 1-16 are read in the CI branch.
            SignalControllerUnit.TActStat actStat = new SignalControllerUnit.TActStat() { activePhases = new int[5], ciState = new int[33], dirs = new string[5], forceOffs = new int[5], gap10s = new int[5], ind = new int[5], maxGreens = new int[5], minGreens = new int[5], nElapsedTime10 = new int[5], pedItvl = new int[5], pedTime10 = new int[5], recalls = new SIM_RecallTypeEnum[5] };
            TSignalized iTSignalized;

            Rect rS = new Rect();
            String s = String.Empty, s1;
            Int32 H;
            string[] s2 = new string[] { "Ph", "Dir", "Time", "Mn", "Mx", "Rcl", "Gap", "Ped" };
            Typeface typeface = new Typeface(
                this.FontFamily,
                this.FontStyle,
                this.FontWeight,
                this.FontStretch);
            Double pixelsPerDip = VisualTreeHelper.GetDpi(this).PixelsPerDip;

            //setting up the rectangles for the parameters to be output
            DrawBox_setRect set_Rect = delegate (Int32 setRect_x, ref Rect setRect_r)
            {
                // Offsets are relative to rect, and in the big layout rows 10 and 11 move down 28.
                // Example: row 10 with rect at (0,100) gives X 6 and Y 158, or Y 186 when bBig,
                // with size 111 by 14.
                setRect_r.X = lblDims[setRect_x, 0] + rect.Left;
                setRect_r.Y = lblDims[setRect_x, 1] + rect.Y;
                setRect_r.Width = lblDims[setRect_x, 2];
                setRect_r.Height = lblDims[setRect_x, 3];
                if ((setRect_x >= 10) & bBig)
                    setRect_r.Y += 28;
            };

            // GetSigStat fills actStat in place; every value drawn below comes from this one
            // snapshot.
            iTSignalized = (TSignalized)SimSchedulerUnitUnit.gScheduler.mNodes[nodeID];
            iTSignalized.GetSigStat(ref actStat);
            bCI = iTSignalized.mSignalController is TActuatedCI;
            // set_Rect reads the captured bBig at the moment it is invoked, so bBig has to be
            // assigned before the first set_Rect call below.
            bBig = isBig();

            FormattedText formattedText;
            // The background rectangle and header are drawn only on a full redraw or when the
            // controller switched between CI and non-CI since the last call; otherwise this call
            // does not draw them.
            if (bRedraw || bCI != bWasCI)
            {
                set_Rect(8, ref rS);
                canv.DrawRectangle(canvasBrush, null, rect);
                s = "Int:" + dStr(iTSignalized.mTCNode.mNodeId) + "  " + iTSignalized.mTCNode.GetIntName(false);
                formattedText = new FormattedText(
                    s,
                    System.Globalization.CultureInfo.CurrentCulture,
                    FlowDirection.LeftToRight,
                    typeface,
                    this.FontSize,
                    canvasFontBrush,
                    pixelsPerDip);
                canv.DrawText(formattedText, new Point(rS.X, rS.Y));

                bWasCI = bCI;
            }
            set_Rect(9, ref rS);
            s = string.Empty;
            // CI controllers get no cycle line. A coordinated controller shows the cycle, " T"
            // while transitioning, and the clock. An uncoordinated but transitioning one shows
            // "CL: T". In any other case the empty string still goes through TextOut with a white
            // brush over rectangle 9.
            if (!(bCI))
            {
                if (actStat.bCoordinated)
                {
                    s = "CL:" + formatDec10(actStat.cycle);
                    if (actStat.bTrans)
                    {
                        s = s + " T";
                    }
                    s = s + " Clk:" + formatDecL((Int32)actStat.clk10, 1);
                }
                else if (actStat.bTrans)
                {
                    s = "CL: T";
                }
                formattedText = new FormattedText(
                    s,
                    System.Globalization.CultureInfo.CurrentCulture,
                    FlowDirection.LeftToRight,
                    typeface,
                    this.FontSize,
                    canvasFontBrush,
                    pixelsPerDip);
                DrawingHelper.TextOut(new RectangleGeometry(rS), canv, Brushes.White, formattedText, new Point(rS.X, rS.Y));
            }
            if (actStat.bActuated)
            {
                set_Rect(10, ref rS);
                for (var h = 0; h <= 3; h++)
                {
                    s = "Calls:";
                    // Bit i of calls maps to label i+1: digits for i 0-8 and letters for i 9 and
                    // up; unset bits print '_'. Example: i = 0 gives '1', i = 8 gives '9', i = 9
                    // gives 'A' (0x41 + 9 + 1 - 10), and i = 31 gives 'W'.
                    for (var i_ = h * 8; i_ <= (h * 8 + 7); i_++)
                    {
                        i = i_;
                        if ((actStat.calls & (1 << (0 + i))) != 0)
                        {
                            if (i <= 8)
                            {
                                s = s + ((char)(0x30 + i + 1)).ToString();
                            }
                            else
                            {
                                s = s + ((char)(0x41 + i + 1 - 10)).ToString();
                            }
                        }
                        else
                        {
                            s = s + "_";
                        }
                    }
                    formattedText = new FormattedText(
                        s,
                        System.Globalization.CultureInfo.CurrentCulture,
                        FlowDirection.LeftToRight,
                        typeface,
                        this.FontSize,
                        canvasFontBrush,
                        pixelsPerDip);
                    canv.DrawText(formattedText, new Point(rS.X, rS.Y));
                    // The normal layout draws only the first line, bits 0-7. The big layout draws
                    // all four lines, each one row height lower than the last.
                    if (!bBig)
                    {
                        break;
                    }
                    rS.Y = rS.Y + rS.Height;
                }
                set_Rect(11, ref rS);
                // Pedestrian calls cover only bits 0-7, printed as numbers 1-8 with '_' for unset
                // bits.
                s1 = "Ped Calls:";
                for (var i_ = 0; i_ <= 7; i_++)
                {
                    i = i_;
                    if ((actStat.pedCalls & (1 << (0 + i))) != 0)
                    {
                        s1 = s1 + dStr(i + 1);
                    }
                    else
                    {
                        s1 = s1 + "_";
                    }
                }
                formattedText = new FormattedText(
                    s1,
                    System.Globalization.CultureInfo.CurrentCulture,
                    FlowDirection.LeftToRight,
                    typeface,
                    this.FontSize,
                    canvasFontBrush,
                    pixelsPerDip);
                canv.DrawText(formattedText, new Point(rS.X, rS.Y));
            }
            // A TActuatedCI controller shows sixteen state cells and returns before the phase
            // headers and table are drawn.
            if (bCI)
            {
                for (var i_ = 1; i_ <= 16; i_++)
                {

                    i = i_;
                    rS.Y = (rect.Y + 30);
                    rS.Height = 45;
                    // Cells are 18 wide on a 16 step, so neighbours overlap by 2. Cell 1 spans
                    // rect.X to rect.X + 18, and cell 2 spans rect.X + 16 to rect.X + 34.
                    rS.X = (rect.X - 16 + 16 * i);
                    rS.Width = (rect.X + 2 + 16 * i) - rS.X;
                    s = dStr(i);

                    // States 0, 1 and 2 pick green, yellow and red. Any other value leaves
                    // canvasBrush unchanged, so the cell takes the caller's brush or the previous
                    // cell's colour.
                    switch (actStat.ciState[i])
                    {
                        case 0:
                            canvasBrush = new SolidColorBrush(DelphiFunctions.IntToColor(SIGNAL_GREEN_COLOR));
                            break;
                        case 1:
                            canvasBrush = new SolidColorBrush(DelphiFunctions.IntToColor(SIGNAL_YELLOW_COLOR));
                            break;
                        case 2:
                            canvasBrush = new SolidColorBrush(DelphiFunctions.IntToColor(SIGNAL_RED_COLOR));
                            break;
                    }

                    formattedText = new FormattedText(
                        s,
                        System.Globalization.CultureInfo.CurrentCulture,
                        FlowDirection.LeftToRight,
                        typeface,
                        this.FontSize,
                        canvasFontBrush,
                        pixelsPerDip);
                    // With right alignment the text ends at the origin's x, so drawing at rS.Right
                    // puts the number flush with the cell's right side.
                    formattedText.TextAlignment = TextAlignment.Right;
                    canv.DrawRectangle(canvasBrush, null, rS);
                    canv.DrawText(formattedText, new Point(rS.Right, rS.Y));
                }
                return;
            }
            // Column headers; column 4 reads "FO" instead of "Mx" when coordinated and not
            // transitioning, the same condition under which that column shows force-offs below.
            for (var i_ = 0; i_ <= 7; i_++)
            {
                i = i_;
                set_Rect(i, ref rS);
                s = s2[i];
                if (i == 4 && actStat.bCoordinated && !actStat.bTrans)
                {
                    s = "FO";
                }
                formattedText = new FormattedText(
                    s,
                    System.Globalization.CultureInfo.CurrentCulture,
                    FlowDirection.LeftToRight,
                    typeface,
                    this.FontSize,
                    canvasFontBrush,
                    pixelsPerDip);
                formattedText.TextAlignment = TextAlignment.Right;
                canv.DrawText(formattedText, new Point(rS.Right, rS.Y));
            }
            // After the header loop rS holds rectangle 7. The separator therefore runs from rect.X
            // + 1 to the last column's right edge (rect.Left + 254), along the header's bottom.
            if (bRedraw)
            {
                canvasPen = new Pen(Brushes.Black, 1);
                canv.DrawLine(canvasPen, new Point(rect.X + 1, rS.Bottom), new Point(rS.Right, rS.Bottom));
            }
            // Shows up to four phase rows from actStat slots 1-4, or only two in the big layout.
            // Each cell is its column rectangle moved down i row heights plus 1. With 14-high
            // labels, row 1 starts at rect.Y + 31 and row 4 at rect.Y + 73.
            for (var i_ = 1; i_ <= 4; i_++)
            {
                i = i_;
                if (bBig && i > 2)
                {
                    break;
                }
                for (var j_ = 0; j_ <= 7; j_++)
                {
                    j = j_;
                    set_Rect(j, ref rS);
                    H = (Int32)rS.Height;
                    rS.Y = rS.Y + i * H + 1;
                    // The brush is reset to white for every cell, so one cell's status colour does
                    // not carry into the next.
                    canvasBrush = Brushes.White;
                    s = string.Empty;
                    // A slot whose activePhases entry is zero leaves s empty, and empty cells are
                    // neither filled nor written.
                    if (actStat.activePhases[i] != 0)
                    {
                        switch (j)
                        {
                            case 0:
                                s = dStr(actStat.activePhases[i]);
                                break;
                            case 1:
                                s = actStat.dirs[i];
                                break;
                            case 2:
                                s = formatDecL((Int32)actStat.nElapsedTime10[i], 1);
                                // Indication 0 is green, 1 is yellow, and 2 or 3 is red; any other
                                // value keeps the white background.
                                switch (actStat.ind[i])
                                {
                                    case 0:
                                        canvasBrush = new SolidColorBrush(DelphiFunctions.IntToColor(SIGNAL_GREEN_COLOR));
                                        break;
                                    case 1:
                                        canvasBrush = new SolidColorBrush(DelphiFunctions.IntToColor(SIGNAL_YELLOW_COLOR));
                                        break;
                                    case 2:
                                        canvasBrush = new SolidColorBrush(DelphiFunctions.IntToColor(SIGNAL_RED_COLOR));
                                        break;
                                    case 3:
                                        canvasBrush = new SolidColorBrush(DelphiFunctions.IntToColor(SIGNAL_RED_COLOR));
                                        break;
                                }
                                break;
                            case 3:
                                s = formatDec10(actStat.minGreens[i]);
                                break;
                            case 4:
                                s = formatDec10(actStat.maxGreens[i]);
                                // When coordinated and not transitioning, the cell shows the
                                // force-off instead of the max green, under the "FO" header.
                                if (actStat.bCoordinated && !actStat.bTrans)
                                {
                                    s = formatDec10(actStat.forceOffs[i]);
                                }
                                break;
                            case 5:
                                // recallstr is indexed by the recall enum's integer value, so only
                                // values 0-5 fall within its six entries.
                                s = SimSigInfoUnitUnit.recallstr[(Int32)actStat.recalls[i]];
                                break;
                            case 6:
                                // The gap cell is blank for recall values 3 and above, except
                                // COORD_MIN_RECALL; this break leaves the switch with s still
                                // empty. Otherwise a negative gap shows "X".
                                if ((Int32)actStat.recalls[i] >= 3)
                                {
                                    if (actStat.recalls[i] != SIM_RecallTypeEnum.COORD_MIN_RECALL)
                                    {
                                        break;
                                    }
                                }
                                if (actStat.gap10s[i] >= 0)
                                {
                                    s = formatDecL((Int32)actStat.gap10s[i], 1);
                                }
                                else
                                {
                                    s = "X";
                                }
                                break;
                            case 7:
                                s = formatDecL((Int32)actStat.pedTime10[i], 1);
                                // Pedestrian interval 0 blanks the cell; intervals 1 and 2 colour
                                // the pedestrian time green and red respectively.
                                switch (actStat.pedItvl[i])
                                {
                                    case 0:
                                        s = string.Empty;
                                        break;
                                    case 1:
                                        canvasBrush = new SolidColorBrush(DelphiFunctions.IntToColor(SIGNAL_GREEN_COLOR));
                                        break;
                                    case 2:
                                        canvasBrush = new SolidColorBrush(DelphiFunctions.IntToColor(SIGNAL_RED_COLOR));
                                        break;
                                }
                                break;
                        }
                    }
                    if (!string.IsNullOrEmpty(s))
                    {
                        formattedText = new FormattedText(
        s,
        System.Globalization.CultureInfo.CurrentCulture,
        FlowDirection.LeftToRight,
        typeface,
        this.FontSize,
        canvasFontBrush,
        pixelsPerDip);
                        formattedText.TextAlignment = TextAlignment.Right;
                        canv.DrawRectangle(canvasBrush, null, rS);
                        canv.DrawText(formattedText, new Point(rS.Right, rS.Y));
                    }
                }
            }
        }

    }


    public class SimSigInfoUnitUnit
        {
        /// <summary>
        /// Labels indexed by the integer value of SIM_RecallTypeEnum in DrawBox; the six entries
        /// cover values 0-5, with value 0 printed as nothing.
        /// </summary>
        public static readonly string[] recallstr = new string[] { string.Empty, "Min", "Ped", "Max", "Crd", "CMin" };
        }

}
