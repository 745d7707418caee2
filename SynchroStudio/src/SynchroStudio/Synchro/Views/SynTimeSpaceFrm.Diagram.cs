/*
 * Builds and draws the time-space diagram of an arterial, and handles its option buttons and
 * mouse. SetAll finds the start node and approach, fills an arterial list, and CalcRows turns it
 * into mTSRowInfoArray rows with pixel tops (Y) and link heights. SetBoxes and InvalBoxes then
 * size the panels and repaint them. The name, delay, header and diagram painters and all hit tests
 * read the same rows, VerticalScroll and the network's scales, so rows must be rebuilt before any
 * repaint after the network changes. Edits to options, percentile or offset go through
 * BeginTrans/EndTrans on the network, followed by a refresh.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using DevExpress.Xpf.Editors;
using SynchroStudio.Common.SupportClasses;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro;
using SynchroStudioCore.Synchro.Constants;
using SynchroStudioCore.Synchro.Models;

namespace SynchroStudio.Synchro.Views
{
    // The time-space window's rows, boxes, drawing, mouse and tool bar, which its three other pieces (Views,
    // Main/Views, Components/Views) call; NameBoxMouseDown/Up and PercentComboClick are as in the older copy
    // (Synchro/TimeSpaceDiagram/SynTimeSpaceDiagramFrm.xaml.cs, TTimeSpaceWnd). The diagram: one row per intersection
    // of the arterial (top to bottom as the arterial list runs), a timing bar per row (upper half: the through green
    // of the traffic coming down, lower half: of the traffic going up), the links between the rows drawn to the
    // vertical scale (feet per inch) and time across to the horizontal scale (seconds per inch), with the vehicle
    // paths or green bands of each link (VSlope).
    public partial class SynTimeSpaceFrm
    {
        // the width of the name box's direction pictures
        internal const int picWidthT = 16;

        /// <summary>
        /// Each entry's position equals the eTSPercent value it stands for. UpdateButtons sets
        /// SelectedIndex from (int)TSPercent, and PercentComboCloseUp casts the index back, so the
        /// order must match the enum. Readers that index by TSPercent clamp to the last entry.
        /// </summary>
        private static readonly string[] PERCENT_NAMES = { "10th", "30th", "50th", "70th", "90th", "Max" };
        /// <summary>
        /// Index 1 means the ShowBand option is set and index 0 means it is not. UpdateButtons and
        /// StyleComboCloseUp rely on exactly this mapping.
        /// </summary>
        private static readonly string[] STYLE_NAMES = { "Flow", "Bands" };

        /// <summary>
        /// Every member reads the network through here. When net is still null, UpdateNetwork is
        /// called first to fill it.
        /// </summary>
        private SynNetwork GetNet()
        {
            if (net == null)
            {
                UpdateNetwork();
            }
            return net;
        }

        #region Options

        /// <summary>
        /// Replaces the whole option set inside a network transaction and flags
        /// NET_CHANGED_TS_SCALE. It then resyncs the buttons. SetBoxes must run before InvalBoxes,
        /// because toggling ShowDelays changes DelayBox visibility, and InvalBoxes checks that
        /// visibility when deciding whether to paint the delay box.
        /// </summary>
        private void ChangeOptions(SetOf<sTSSetOptsEnum> options)
        {
            SynNetwork network = GetNet();
            network.BeginTrans(true);
            network.TSShowOptions = options;
            network.AddToNetworkCurChanges(new SetOf<NetworkChangeEnumsSetEnum>(NetworkChangeEnumsSetEnum.NET_CHANGED_TS_SCALE));
            network.EndTrans(default(SetOf<EFlagsEnum>));
            UpdateButtons();
            SetBoxes();
            InvalBoxes();
        }

        /// <summary>
        /// A transaction is opened only when the percentile actually differs. The buttons and
        /// repaint run either way, so picking the same entry still refreshes the view.
        /// </summary>
        private void SetFlowPercentile(eTSPercent percent)
        {
            SynNetwork network = GetNet();
            if (network.TSPercent != percent)
            {
                network.BeginTrans(true);
                network.TSPercent = percent;
                network.EndTrans(default(SetOf<EFlagsEnum>));
            }
            UpdateButtons();
            InvalBoxes();
        }

        /// <summary>
        /// Pushes the network's current options and percentile into the tool bar controls. Both
        /// combos are filled here on the first call only.
        /// </summary>
        private void UpdateButtons()
        {
            SetOf<sTSSetOptsEnum> options = GetNet().TSShowOptions;
            // The combos are filled once, on the first call, when the style combo is still empty.
            // Later calls only move the selections.
            if (StyleCombo.Items.Count == 0)
            {
                // the combos show Text and keep Value (their DisplayMember and ValueMember)
                for (int i = 0; i < STYLE_NAMES.Length; i++)
                {
                    // The Value of each item is its list position, so SelectedIndex and Value
                    // always agree. This is what lets other code use the index as the option.
                    StyleCombo.Items.Add(new { Text = STYLE_NAMES[i], Value = i });
                }
                for (int i = 0; i < PERCENT_NAMES.Length; i++)
                {
                    PercentCombo.Items.Add(new { Text = PERCENT_NAMES[i], Value = i });
                }
            }
            DelayBut.IsChecked = options.Contains(sTSSetOptsEnum.ShowDelays);
            SuperBut.IsChecked = options.Contains(sTSSetOptsEnum.ShowSuper);
            BlockBtn.IsChecked = options.Contains(sTSSetOptsEnum.ShowBlock);
            // Band style is shown as index 1. Any other option set shows Flow.
            StyleCombo.SelectedIndex = options.Contains(sTSSetOptsEnum.ShowBand) ? 1 : 0;
            PercentCombo.SelectedIndex = (int)GetNet().TSPercent;
        }

        public void SuperButClick(object Sender, RoutedEventArgs e)
        {
            SetOf<sTSSetOptsEnum> options = GetNet().TSShowOptions;
            // Toggles ShowSuper: it is removed if present and added if absent. ChangeOptions then
            // stores the set and repaints.
            if (options.Contains(sTSSetOptsEnum.ShowSuper))
                ChangeOptions(options - new SetOf<sTSSetOptsEnum>(sTSSetOptsEnum.ShowSuper));
            else
                ChangeOptions(options + new SetOf<sTSSetOptsEnum>(sTSSetOptsEnum.ShowSuper));
        }

        /// <summary>
        /// A click only resyncs the combos with the network. The choice itself is applied in
        /// StyleComboCloseUp.
        /// </summary>
        public void StyleComboClick(object Sender, RoutedEventArgs e)
        {
            UpdateButtons();
        }

        public void StyleComboCloseUp(object Sender, ClosePopupEventArgs e)
        {
            SetOf<sTSSetOptsEnum> options = GetNet().TSShowOptions;
            // When the picked style already matches ShowBand, nothing is written. This avoids an
            // empty transaction and a needless repaint.
            bool bands = StyleCombo.SelectedIndex == 1;
            if (bands != options.Contains(sTSSetOptsEnum.ShowBand))
            {
                ChangeOptions(bands ? options + new SetOf<sTSSetOptsEnum>(sTSSetOptsEnum.ShowBand) : options - new SetOf<sTSSetOptsEnum>(sTSSetOptsEnum.ShowBand));
            }
        }

        public void PercentComboClick(object Sender, RoutedEventArgs e)
        {
            // A click that leaves the popup closed is handled as a close-up. The null event args
            // are fine because PercentComboCloseUp never reads them.
            if (PercentCombo.IsPopupOpen == false)
                PercentComboCloseUp(Sender, null);
        }

        public void PercentComboCloseUp(object Sender, ClosePopupEventArgs e)
        {
            int index = PercentCombo.SelectedIndex;
            // SelectedIndex is -1 when nothing is picked. Values outside the name list are
            // ignored, so no undefined eTSPercent is cast.
            if (index >= 0 && index < PERCENT_NAMES.Length)
            {
                SetFlowPercentile((eTSPercent)index);
            }
        }

        public void UpBtnClick(object Sender, RoutedEventArgs e)
        {
            // Scrolls up one inch of pixels. Only the lower bound is clamped here; InvalBoxes
            // limits the scroll bar value to its maximum.
            VerticalScroll -= TPathList.SynVehPathsUnitUnit.pixelInch;
            if (VerticalScroll < 0)
                VerticalScroll = 0;
            InvalBoxes();
        }

        // the print button of the main window
        public void PrintTimeSpaceWindow(object Sender, RoutedEventArgs e)
        {
            // The casts pick the overload taking a DrawingContext and a TPrintInfo, and null is
            // passed for both.
            PrintTimeSpaceWindow((DrawingContext)null, (TPrintInfo)null);
        }

        #endregion Options

        #region Rows and boxes

        // the arterial through the window's node (or by its street name in its zone), then the rows
        private void SetAll()
        {
            // This branch runs only while bmpDownWard is null. The size and wheel handlers are
            // attached inside it, so it must not run again once that picture is set, or the
            // handlers would be added twice.
            if (bmpDownWard == null)
            {
                // the first time: the window's pictures and canvases, and its size and wheel handlers
                FormCreate(this, EventArgs.Empty);
                SizeChanged += FormResize;
                MouseWheel += FormMouseWheel;
                if (Caption == null)
                    Caption = "Time-Space Diagram";
            }
            UpdateNetwork();
            SynNetwork network = GetNet();
            int d = LocalD;
            int i = LocalI;
            // With no node given but a street name, the first node in zone LocalZne whose approach
            // carries that name becomes the start. For example, if nodes 3 and 7 both match, node
            // 3 is used with its lowest matching approach, because the loop conditions stop as
            // soon as i is set.
            if (i == 0 && LocalArt != string.Empty)
            {
                // the first node in the zone on the named street
                for (int n = 1; n <= network.mMaxNodeId && i == 0; n++)
                {
                    CoreNode node = network.NetNode(n);
                    if (node == null || !network.NodeInZone(n, LocalZne))
                        continue;
                    for (int a = 1; a <= 9 && i == 0; a++)
                    {
                        if (node.GetApproach(a) != null && node.GetApproachName(a) == LocalArt)
                        {
                            i = n;
                            d = a;
                        }
                    }
                }
            }
            CoreNode start = network.NetNode(i);
            // When the start's direction is missing or has no approach, the lowest approach (1 to
            // 9) that leads to an adjacent node is used instead. If none leads anywhere, d stays
            // 0.
            if (start != null && (d == 0 || start.GetApproach(d) == null))
            {
                d = 0;
                for (int a = 1; a <= 9 && d == 0; a++)
                {
                    if (start.GetApproach(a) != null && start.GetAdjacentNodeId(a) != 0)
                        d = a;
                }
            }
            mTSRowInfoNumber = 0;
            // The arterial list is built only when both a start node and a direction were found.
            // Otherwise the list stays empty, CalcRows makes zero rows, and the painters draw
            // blank boxes.
            if (start != null && d != 0)
            {
                artlist = new TArtList(network);
                artlist.BuildArterialList(i, d, LocalArt, LocalZne);
            }
            else
            {
                artlist = new TArtList(network);
            }
            ht = 14;
            CalcRows();
            UpdateButtons();
            SetBoxes();
            // Rows may have shrunk, so the scroll is pulled back to the new maximum before
            // repainting.
            if (VerticalScroll > MaxVScroll())
                VerticalScroll = MaxVScroll();
            InvalBoxes();
        }

        // the pixels a link of dist feet (meters) takes at the vertical scale, at least a timing bar's height
        private int LinkPixels(int dist)
        {
            // The vertical scale is forced to at least 1 so MulDiv never divides by zero. A link's
            // height is dist times pixelInch over the scale, and never less than one timing bar.
            // For example, at scale 500 a 1000-foot link gets two inches of pixels.
            int scale = Math.Max((int)GetNet().mTimeSpaceVertScale, 1);
            return Math.Max(DelphiFunctions.MulDiv(dist, TPathList.SynVehPathsUnitUnit.pixelInch, scale), SynConstants.CycleHeight);
        }

        // the rows of the arterial list: node, approaches up and down, link heights, delays, y
        private void CalcRows()
        {
            SynNetwork network = GetNet();
            // Rows are capped at the array's length, so arterial nodes beyond it are not shown.
            mTSRowInfoNumber = Math.Min(artlist.Count, mTSRowInfoArray.Length);
            int y = 0;
            for (int n = 0; n < mTSRowInfoNumber; n++)
            {
                TArtNode a = artlist[n];
                CoreNode node = network.NetNode(a.nde);
                // Taken by ref so the assignments below land in the array element itself.
                ref SynTimeSpaceRowInfo row = ref mTSRowInfoArray[n];
                row.I = a.nde;
                row.DUp = a.mNodeArterialForwardAppId;
                row.DDn = a.mNodeArterialBackwardAppId;
                // The delay arrays are made once per row slot and then reused, being cleared on
                // each call.
                row.delaysUp ??= new int[7];
                row.delaysDn ??= new int[7];
                CoreApproach up = node?.GetApproach(row.DUp);
                CoreApproach dn = node?.GetApproach(row.DDn);
                // A link height is only given to an approach that has a source node. For any other
                // approach the height is 0, and no link is drawn.
                row.distUp = up != null && up.mAppSourceNodeId != 0 ? LinkPixels(up.InputApproachLinkDistance()) : 0;
                row.distDn = dn != null && dn.mAppSourceNodeId != 0 ? LinkPixels(dn.InputApproachLinkDistance()) : 0;
                if (n > 0)
                {
                    // the link between two rows is drawn once, from the row above
                    row.distUp = mTSRowInfoArray[n - 1].distDn;
                }
                // Y is the running sum of each row's link above it plus one CycleHeight per
                // earlier row. For example, links of 0, 80 and 60 above rows 0, 1 and 2 give Y =
                // 0, 80 + CycleHeight and 140 + 2 × CycleHeight.
                y += row.distUp;
                row.Y = y;
                y += SynConstants.CycleHeight;
                RowDelays(node, row.DUp, row.delaysUp);
                RowDelays(node, row.DDn, row.delaysDn);
                row.intDelay = IntersectionDelay(node);
            }
        }

        // the delays (s) of an approach's lane groups
        private static void RowDelays(CoreNode node, int d, int[] delays)
        {
            // The array is cleared first, so movements without a lane group show a delay of 0.
            Array.Clear(delays, 0, delays.Length);
            for (DirectionEnum dir = DirectionEnum.LN_U_TURN; dir <= DirectionEnum.LN_RIGHT_TURN_2; dir++)
            {
                // Directions whose index falls beyond the array are skipped. Each delay is rounded
                // to whole seconds.
                if (node?.GetLG(d, dir) is SynLaneGroup lg && (int)dir < delays.Length)
                    delays[(int)dir] = (int)Math.Round(lg.HCM_Delay);
            }
        }

        // the intersection delay (s): the lane groups' delays weighted by their volumes
        private static double IntersectionDelay(CoreNode node)
        {
            // This is a volume-weighted mean over approaches 1 to 9. For example, 100 vehicles at
            // 20 s and 300 at 40 s give (2000 + 12000) / 400 = 35 s. A null node, or zero total
            // volume, returns 0.
            double sum = 0;
            double vol = 0;
            for (int d = 1; d <= 9 && node != null; d++)
            {
                for (DirectionEnum dir = DirectionEnum.LN_U_TURN; dir <= DirectionEnum.LN_RIGHT_TURN_2; dir++)
                {
                    if (node.GetLG(d, dir) is SynLaneGroup lg && lg.laneGroupScenario.mLGTotalVolume > 0)
                    {
                        sum += lg.HCM_Delay * lg.laneGroupScenario.mLGTotalVolume;
                        vol += lg.laneGroupScenario.mLGTotalVolume;
                    }
                }
            }
            return vol > 0 ? sum / vol : 0;
        }

        // the diagram's full height: the rows, the link below the last one and the top padding
        private int MaxVert()
        {
            if (mTSRowInfoNumber == 0)
                return 0;
            SynTimeSpaceRowInfo last = mTSRowInfoArray[mTSRowInfoNumber - 1];
            // The diagram's height ends below the last row's timing bar and its downstream link,
            // plus the name box padding.
            return last.Y + SynConstants.CycleHeight + last.distDn + SynchroStudio.Graphics.GraphicsConstants.TimeSpaceNameBoxPadding;
        }

        private int MaxVScroll()
        {
            // Never negative: when the content fits the box, the maximum scroll is 0.
            return Math.Max(0, MaxVert() - (int)TimeSpaceBox.ActualHeight);
        }

        // a page of the vertical scroll
        private int BigVScroll()
        {
            // A page is three quarters of the box height, but never less than one inch of pixels.
            return Math.Max(TPathList.SynVehPathsUnitUnit.pixelInch, (int)(TimeSpaceBox.ActualHeight * 3 / 4));
        }

        // the boxes' sizes: the delay box shows with the delays, the diagram takes the rest of the window
        private void SetBoxes()
        {
            // The delay box and its header are collapsed when delays are off. Their width is then
            // given to the diagram.
            bool delays = GetNet().TSShowOptions.Contains(sTSSetOptsEnum.ShowDelays);
            DelayBox.Visibility = delays ? Visibility.Visible : Visibility.Collapsed;
            DelayHeaderBoxContainer.Visibility = DelayBox.Visibility;
            // The diagram's size is what the panel has left after the other boxes, the scroll bar
            // and 8 more pixels. Width and height are kept at least 60 so the box never collapses.
            double width = RootPanel.ActualWidth - NameBox.Width - (delays ? DelayBox.Width : 0) - TimeSpaceScroll.Width - 8;
            double height = RootPanel.ActualHeight - Panel1.ActualHeight - PicSourceT.Height - NameHeaderBox.Height - 8;
            TimeSpaceBox.Width = Math.Max(width, 60);
            TimeSpaceBox.Height = Math.Max(height, 60);
            TimeSpaceHeaderPaint.Width = TimeSpaceBox.Width;
        }

        private void InvalBoxes()
        {
            // Repaints every box from the current rows. The delay box is skipped while it is
            // hidden.
            NameBoxPaint();
            if (DelayBox.Visibility == Visibility.Visible)
                DelayBoxPaint();
            TimeSpaceBoxPaint();
            TimeSpaceHeaderBoxPaint();
            TimeSpaceScroll.Minimum = 0;
            TimeSpaceScroll.Maximum = MaxVScroll();
            TimeSpaceScroll.ViewportSize = TimeSpaceBox.ActualHeight;
            // The scroll bar's value is clamped to its new maximum. VerticalScroll itself keeps
            // its value.
            TimeSpaceScroll.Value = Math.Min(VerticalScroll, TimeSpaceScroll.Maximum);
        }

        // the printed page's description: the arterial or the intersection, and the flow percentile
        private string GetTimeSpaceFormDescription()
        {
            string what;
            if (LocalArt != string.Empty)
                what = "Arterial: " + LocalArt;
            else
                what = "Intersection: " + (GetNet().NetNode(LocalI)?.GetIntName(true) ?? string.Empty);
            // Clamped like the legend, so a TSPercent past the name list shows the last name.
            return what + ", " + PERCENT_NAMES[Math.Min((int)GetNet().TSPercent, PERCENT_NAMES.Length - 1)] + " Percentile";
        }

        #endregion Rows and boxes

        #region Painting

        private FormattedText MakeFormattedText(string text, double size, Brush brush)
        {
            // The DPI of this window is passed so the text renders at the right pixel size on
            // scaled displays.
            return new FormattedText(text, CultureInfo.CurrentCulture, FlowDirection.LeftToRight, new Typeface("Arial"), size, brush, VisualTreeHelper.GetDpi(this).PixelsPerDip);
        }

        // text on a white box (over the paths)
        private void TextOutOpaque(DrawingContext canv, int x, int y, string text, int height)
        {
            // The font is two pixels smaller than the given height, but at least 8. The white box
            // behind the text is at least the text's own height.
            FormattedText ft = MakeFormattedText(text, Math.Max(height - 2, 8), Brushes.Black);
            canv.DrawRectangle(Brushes.White, null, new Rect(x - 1, y, ft.Width + 2, Math.Max(height, ft.Height)));
            canv.DrawText(ft, new Point(x, y));
        }

        /// <summary>
        /// Converts a row's Y into box coordinates by removing the scroll and adding the name box
        /// padding. All painters and RowAt use this mapping.
        /// </summary>
        private int RowTop(int n, int vscroll) => mTSRowInfoArray[n].Y - vscroll + SynchroStudio.Graphics.GraphicsConstants.TimeSpaceNameBoxPadding;

        public void NameBoxPaint()
        {
            // RenderOpen replaces the visual's previous content, so each call draws the name box
            // fresh.
            DrawingContext dc = NameBoxVisual.RenderOpen();
            NameBoxPaint2(dc, null, VerticalScroll, (int)NameBox.ActualHeight);
            dc.Close();
        }

        // the names of the rows' intersections and of the cross streets, a picture of the row's approaches and the
        // links' lengths; the names are the box's tooltips too
        private void NameBoxPaint2(DrawingContext dc, TPrinterObject graph, int vscroll, int height)
        {
            SynNetwork network = GetNet();
            double width = NameBox.Width;
            dc.DrawRectangle(Brushes.White, null, new Rect(0, 0, width, Math.Max(height, 0)));
            // Tooltip regions are rebuilt on every paint so they follow the scroll.
            _nameBoxTooltips.Clear();
            var pen = new Pen(Brushes.Black, 1);
            for (int n = 0; n < mTSRowInfoNumber; n++)
            {
                SynTimeSpaceRowInfo row = mTSRowInfoArray[n];
                int top = RowTop(n, vscroll);
                // Rows wholly above or below the visible height are skipped.
                if (top + SynConstants.CycleHeight < 0 || top > height)
                    continue;
                CoreNode node = network.NetNode(row.I);
                string name = node?.GetIntName(true) ?? string.Empty;
                FormattedText ft = MakeFormattedText(name, 11, Brushes.Black);
                // Long names are cut to one line that leaves room for the two picture columns at
                // the right.
                ft.MaxTextWidth = Math.Max(width - picWidthT * 2 - 4, 10);
                ft.MaxLineCount = 1;
                dc.DrawText(ft, new Point(2, top));
                _nameBoxTooltips.Add(new StreetTooltip { LocationRect = new Rect(0, top, width, SynConstants.CycleHeight), Tooltip = name });
                // the row's picture: a circle for a signal, a square for another node, with its approaches up and down
                double cx = width - picWidthT;
                double cy = top + SynConstants.CycleHeight / 2.0;
                if (node is CoreSignal)
                    dc.DrawEllipse(Brushes.LightGreen, pen, new Point(cx, cy), picWidthT / 3.0, picWidthT / 3.0);
                else
                    dc.DrawRectangle(Brushes.LightGray, pen, new Rect(cx - picWidthT / 3.0, cy - picWidthT / 3.0, picWidthT * 2 / 3.0, picWidthT * 2 / 3.0));
                // The link below each row is drawn at its scaled pixel height. It is labelled with
                // the link's real distance, in metres or feet depending on the network, not in
                // pixels.
                if (row.distDn > 0)
                {
                    dc.DrawLine(pen, new Point(cx, top + SynConstants.CycleHeight), new Point(cx, top + SynConstants.CycleHeight + row.distDn));
                    int dist = node?.GetApproach(row.DDn)?.InputApproachLinkDistance() ?? 0;
                    FormattedText dt = MakeFormattedText(GrapHelpUnitUnit.dStr(dist) + (network.mIsMetric ? " m" : " ft"), 9, Brushes.Gray);
                    dc.DrawText(dt, new Point(cx - dt.Width - 4, top + SynConstants.CycleHeight + row.distDn / 2.0 - dt.Height / 2));
                }
                // Only the top row draws the link above it. For later rows that link is the
                // previous row's downstream link, which was already drawn.
                if (n == 0 && row.distUp > 0)
                {
                    dc.DrawLine(pen, new Point(cx, top), new Point(cx, top - row.distUp));
                }
            }
        }

        // the delays (s) of each row: the intersection's, and of the left, through and right movements coming down
        // (top line) and going up (bottom line)
        private void DelayBoxPaint2(DrawingContext dc, TPrinterObject graph, int vscroll, int height)
        {
            // Each row's delays are laid out in columns at x = 2 (right), 22 (intersection,
            // centred), 42 (left) and 75 (through). The top line comes from delaysUp and the
            // bottom line from delaysDn.
            dc.DrawRectangle(Brushes.White, null, new Rect(0, 0, DelayBox.Width, Math.Max(height, 0)));
            for (int n = 0; n < mTSRowInfoNumber; n++)
            {
                SynTimeSpaceRowInfo row = mTSRowInfoArray[n];
                int top = RowTop(n, vscroll);
                if (top + SynConstants.CycleHeight < 0 || top > height)
                    continue;
                double half = SynConstants.CycleHeight / 2.0;
                DelayText(dc, 2, top - 1, row.delaysUp[(int)DirectionEnum.LN_RIGHT_TURN]);
                DelayText(dc, 2, top + half - 1, row.delaysDn[(int)DirectionEnum.LN_RIGHT_TURN]);
                DelayText(dc, 22, top + half / 2, (int)Math.Round(row.intDelay));
                DelayText(dc, 42, top - 1, row.delaysUp[(int)DirectionEnum.LN_LEFT_TURN]);
                DelayText(dc, 42, top + half - 1, row.delaysDn[(int)DirectionEnum.LN_LEFT_TURN]);
                DelayText(dc, 75, top - 1, row.delaysUp[(int)DirectionEnum.LN_THRU]);
                DelayText(dc, 75, top + half - 1, row.delaysDn[(int)DirectionEnum.LN_THRU]);
            }
        }

        private void DelayText(DrawingContext dc, double x, double y, int delay)
        {
            dc.DrawText(MakeFormattedText(GrapHelpUnitUnit.dStr(delay), 9, Brushes.Black), new Point(x, y));
        }

        private void TimeSpaceHeaderBoxPaint()
        {
            DrawingContext dc = TimeSpaceHeaderBoxVisual.RenderOpen();
            // Time maps to x as t × pixelInch / scale, with the scale forced to at least 1. For
            // example, at 10 s per inch, 50 s falls five inches from the left.
            int scale = Math.Max((int)GetNet().mTimeSpaceHorzScale, 1);
            double width = TimeSpaceBox.Width;
            var pen = new Pen(Brushes.Black, 1);
            // a tick each 10 s, a time each 50 s
            for (int t = 0; ; t += 10)
            {
                double x = (double)t * TPathList.SynVehPathsUnitUnit.pixelInch / scale;
                if (x > width)
                    break;
                // Multiples of 50 s get a full-height tick and a label. Other multiples of 10 s
                // get a short tick from y = 8.
                dc.DrawLine(pen, new Point(x, t % 50 == 0 ? 0 : 8), new Point(x, 14));
                if (t % 50 == 0)
                    dc.DrawText(MakeFormattedText(GrapHelpUnitUnit.dStr(t), 9, Brushes.Black), new Point(x + 2, 0));
            }
            dc.Close();
        }

        private void TimeSpaceBoxPaint()
        {
            DrawingContext dc = TimeSpaceBoxVisual.RenderOpen();
            TimeSpaceBoxPaint2(dc, false, VerticalScroll, new Rect(0, 0, TimeSpaceBox.Width, TimeSpaceBox.Height));
            dc.Close();
        }

        // the diagram in frmRct: the links' paths or bands (VSlope), the rows' timing bars and the legend
        private void TimeSpaceBoxPaint2(DrawingContext dc, bool bPrinter, int vscroll, Rect frmRct)
        {
            dc.DrawRectangle(Brushes.White, null, frmRct);
            // With no rows or no path list, only the white background is drawn. This return
            // happens before the clip is pushed, so no Pop is needed on this path.
            if (mTSRowInfoNumber == 0 || pathlist == null)
                return;
            dc.PushClip(new RectangleGeometry(frmRct));
            // A link above the first row is drawn with -1 for the missing upper row. The loop
            // below then draws each adjacent pair of rows, and the last row's link below with -1.
            if (mTSRowInfoArray[0].distUp > 0)
                VSlope(dc, -1, 0, bPrinter, frmRct, vscroll);
            for (int n = 0; n < mTSRowInfoNumber; n++)
            {
                if (n + 1 < mTSRowInfoNumber)
                    VSlope(dc, n, n + 1, bPrinter, frmRct, vscroll);
                else if (mTSRowInfoArray[n].distDn > 0)
                    VSlope(dc, n, -1, bPrinter, frmRct, vscroll);
            }
            // Timing bars are drawn after the links, so they cover the paths where they overlap.
            for (int n = 0; n < mTSRowInfoNumber; n++)
            {
                PaintTimingBar(dc, n, vscroll, frmRct);
            }
            if (!GetNet().TSShowOptions.Contains(sTSSetOptsEnum.legendOff))
                PaintLegend(dc, frmRct);
            // This Pop matches the PushClip above. Any extra push inside the callees must be
            // popped there, or this would pop the wrong entry.
            dc.Pop();
        }

        // the row's through greens: the traffic coming down in the upper half, going up in the lower half
        private void PaintTimingBar(DrawingContext dc, int n, int vscroll, Rect frmRct)
        {
            SynTimeSpaceRowInfo row = mTSRowInfoArray[n];
            CoreNode node = GetNet().NetNode(row.I);
            // frmRct.Y is added so the same code draws on screen at 0 and on a page at its own
            // offset.
            double top = RowTop(n, vscroll) + frmRct.Y;
            if (top + SynConstants.CycleHeight < frmRct.Top || top > frmRct.Bottom)
                return;
            SIM_ActuatedPercentile pct = NetworkUnitUnit.TC_PERCENT_TO_PERCENTILE[(int)GetNet().TSPercent];
            double half = SynConstants.CycleHeight / 2.0;
            // Index 0 is the upper half, from DUp's through greens, and index 1 is the lower half,
            // from DDn's. The loops below read each array in tenths of a second, repeating it
            // cyclically.
            bool[][] greens = { row.DUp > 0 ? FlowPatternTimes.ThruGreens(node, row.DUp, pct) : null, row.DDn > 0 ? FlowPatternTimes.ThruGreens(node, row.DDn, pct) : null };
            int scale = Math.Max((int)GetNet().mTimeSpaceHorzScale, 1);
            for (int h = 0; h < 2; h++)
            {
                // A missing half borrows the other direction's greens. Only when both are missing
                // is the half drawn plain.
                bool[] g = greens[h] ?? greens[1 - h];
                Rect bar = new Rect(frmRct.X, top + h * half, frmRct.Width, half);
                // With no green pattern, a signal's half is all red and any other node's half is
                // light gray.
                if (g == null)
                {
                    // no signal: free flow
                    dc.DrawRectangle(node is CoreSignal ? Brushes.Red : Brushes.LightGray, null, bar);
                    continue;
                }
                dc.DrawRectangle(Brushes.Red, null, bar);
                // Counts the tenths across the box width. One more is added so the final partial
                // tenth is included.
                int tenths = (int)(frmRct.Width * scale * 10 / TPathList.SynVehPathsUnitUnit.pixelInch) + 1;
                int runStart = -1;
                for (int t = 0; t <= tenths; t++)
                {
                    // The extra step at t == tenths is forced off, so a green run still open at
                    // the right edge is closed and drawn. For example, with a 900-tenth pattern
                    // green for tenths 0 to 299, green is drawn for 0 to 300, then again from 900
                    // to 1200, and so on.
                    bool on = t < tenths && g[t % g.Length];
                    if (on && runStart < 0)
                        runStart = t;
                    else if (!on && runStart >= 0)
                    {
                        double x1 = frmRct.X + (double)runStart * TPathList.SynVehPathsUnitUnit.pixelInch / (scale * 10);
                        double x2 = frmRct.X + (double)t * TPathList.SynVehPathsUnitUnit.pixelInch / (scale * 10);
                        // Runs are at least one pixel wide, so very short greens stay visible.
                        dc.DrawRectangle(Brushes.LimeGreen, null, new Rect(x1, bar.Y, Math.Max(x2 - x1, 1), half));
                        runStart = -1;
                    }
                }
            }
            dc.DrawRectangle(null, new Pen(Brushes.Black, 1), new Rect(frmRct.X, top, frmRct.Width, SynConstants.CycleHeight));
        }

        private void PaintLegend(DrawingContext dc, Rect frmRct)
        {
            SynNetwork network = GetNet();
            // The six names are drawn in the order of crTSFlow entries 0 to 5, which give each
            // line its colour.
            string[] names = { "Thru Down", "Lefts Down", "Links Down", "Thru Up", "Lefts Up", "Links Up" };
            // The legend is placed in the bottom-right corner of frmRct, 110 pixels wide, with 12
            // pixels per line.
            double x = frmRct.Right - 110;
            double y = frmRct.Bottom - names.Length * 12 - 20;
            dc.DrawRectangle(Brushes.White, new Pen(Brushes.Black, 1), new Rect(x - 4, y - 2, 110, names.Length * 12 + 18));
            dc.DrawText(MakeFormattedText(PERCENT_NAMES[Math.Min((int)network.TSPercent, PERCENT_NAMES.Length - 1)] + " Percentile", 9, Brushes.Black), new Point(x, y));
            for (int i = 0; i < names.Length; i++)
            {
                var pen = new Pen(new SolidColorBrush(ColorExtensions.IntToColor(network.crTSFlow[i].ToInt())), 2);
                double ly = y + 16 + i * 12;
                dc.DrawLine(pen, new Point(x, ly), new Point(x + 20, ly));
                dc.DrawText(MakeFormattedText(names[i], 9, Brushes.Black), new Point(x + 24, ly - 6));
            }
        }

        // the queue of the down node's through movement in each red, from the stop bar (dy) up the link (to dx):
        // filled where it stays on the link, marked (W) where it reaches the upstream end and blocks it
        private void DoBlockingRects(int nodeId, int approachId, DrawingContext canv, Point dx, Point dy, bool bPrinter)
        {
            SynNetwork network = GetNet();
            CoreNode node = network.NetNode(nodeId);
            CoreApproach app = node?.GetApproach(approachId);
            if (app == null)
                return;
            SIM_ActuatedPercentile pct = NetworkUnitUnit.TC_PERCENT_TO_PERCENTILE[(int)network.TSPercent];
            bool[] green = FlowPatternTimes.ThruGreens(node, approachId, pct);
            SynLaneGroup lg = node.GetLG(approachId, DirectionEnum.LN_THRU) as SynLaneGroup;
            if (green == null || lg == null || lg.mLaneGroupLanesNumber == 0)
                return;
            // The distance is at least 1 so the ratios below never divide by zero.
            int dist = Math.Max(app.InputApproachLinkDistance(), 1);
            double linkPixels = Math.Abs(dy.Y - dx.Y);
            // For example, a volume of 720 on 2 lanes gives 720 / 36000 / 2 = 0.01 per tenth. A
            // 300-tenth red with mVehLength 25 then builds 300 × 0.01 × 25 = 75 feet of queue.
            double vehPerTenth = lg.laneGroupScenario.mLGTotalVolume / 36000.0 / lg.mLaneGroupLanesNumber;
            int scale = Math.Max((int)network.mTimeSpaceHorzScale, 1);
            // The span covers the horizontal distance between dx and dy plus one full green
            // pattern.
            int tenths = (int)((dy.X - dx.X) * scale * 10 / TPathList.SynVehPathsUnitUnit.pixelInch) + green.Length;
            // When dx lies above dy, the queue is drawn upward from the stop bar (sign -1), and
            // the downward-traffic brushes are used.
            double sign = dx.Y < dy.Y ? -1 : 1;
            bool down = sign < 0;
            int redStart = -1;
            for (int t = 0; t <= tenths; t++)
            {
                // As in the timing bar, the step at t == tenths is forced to not-red, so a red
                // that is still running is closed and drawn.
                bool red = t < tenths && !green[t % green.Length];
                if (red && redStart < 0)
                    redStart = t;
                else if (!red && redStart >= 0)
                {
                    double queueFeet = vehPerTenth * (t - redStart) * Math.Max(network.mVehLength, 1);
                    // A queue that reaches the link's length is marked as blocking. Its drawn
                    // height is capped at the link's pixel height.
                    bool blocked = queueFeet >= dist;
                    double qPix = Math.Min(queueFeet, dist) * linkPixels / dist;
                    double x1 = dx.X + (double)redStart * TPathList.SynVehPathsUnitUnit.pixelInch / (scale * 10);
                    double x2 = dx.X + (double)t * TPathList.SynVehPathsUnitUnit.pixelInch / (scale * 10);
                    var geo = new StreamGeometry();
                    using (StreamGeometryContext ctx = geo.Open())
                    {
                        // The triangle runs from the stop bar at the start of red to the full
                        // queue at its end, showing the queue growing linearly through the red.
                        ctx.BeginFigure(new Point(x1, dy.Y), true, true);
                        ctx.LineTo(new Point(x2, dy.Y + sign * qPix), true, false);
                        ctx.LineTo(new Point(x2, dy.Y), true, false);
                    }
                    // Blocking queues use the W pictures and queues of at least half the link use
                    // the Y pictures; all others use the plain ones. On the printer every queue is
                    // filled light gray.
                    Brush fill = blocked ? (down ? bmpDownWardW : bmpUpWardW) : queueFeet * 2 >= dist ? (down ? bmpDownWardY : bmpUpWardY) : (down ? bmpDownWard : bmpUpWard);
                    canv.DrawGeometry(bPrinter ? Brushes.LightGray : fill, new Pen(Brushes.Black, 0.5), geo);
                    redStart = -1;
                }
            }
        }

        // the page offset's part of the diagram onto the printer (or the preview): names at the left, the diagram
        // beside them, the page's height of rows
        private void PrintTimeSpaceMap(DrawingContext canv, TPrinterObject graph, int printerPageOffset)
        {
            // The page's size comes from the printer object. Everything is clipped to it, and the
            // clip is popped at the end.
            int height = (int)graph.mImagePrintScreenSize.Y;
            int width = (int)graph.mImagePrintScreenSize.X;
            canv.PushClip(new RectangleGeometry(new Rect(0, 0, width, height)));
            NameBoxPaint2(canv, graph, printerPageOffset, height);
            double left = NameBox.Width;
            // The page offset is used as the vertical scroll, so each page shows the next band of
            // rows. The diagram starts right of the name box width and is at least 10 pixels wide.
            TimeSpaceBoxPaint2(canv, true, printerPageOffset, new Rect(left, 0, Math.Max(width - left, 10), height));
            canv.Pop();
        }

        #endregion Painting

        #region Mouse

        // the row whose timing bar holds y (-1: none)
        private int RowAt(double y)
        {
            // Returns the first row whose timing bar contains y. Points in the links between bars
            // give -1.
            for (int n = 0; n < mTSRowInfoNumber; n++)
            {
                int top = RowTop(n, VerticalScroll);
                if (y >= top && y < top + SynConstants.CycleHeight)
                    return n;
            }
            return -1;
        }

        private int TimeAt10(double x)
        {
            // The inverse of the header mapping, in tenths of a second. For example, at 10 s per
            // inch one inch of pixels gives 100.
            return (int)(x * Math.Max((int)GetNet().mTimeSpaceHorzScale, 1) * 10 / TPathList.SynVehPathsUnitUnit.pixelInch);
        }

        // a timing bar is dragged to move the row's offset
        public void TimeSpaceBoxMouseDown(object Sender, MouseButtonEventArgs e)
        {
            Point p = e.GetPosition(TimeSpaceBox);
            // Only signal rows can be dragged. Capturing the mouse keeps the move and up events
            // coming while the pointer is outside the box.
            referenceR = RowAt(p.Y);
            if (referenceR >= 0 && GetNet().NetNode(mTSRowInfoArray[referenceR].I) is CoreSignal)
            {
                MouseStat = eTSMouse.tsMoveOffset;
                referenceP = (int)p.X;
                TimeSpaceBox.CaptureMouse();
            }
        }

        public void TimeSpaceBoxMouseMove(object Sender, MouseEventArgs e)
        {
            Point p = e.GetPosition(TimeSpaceBox);
            TimeSpaceBoxMouseMove2(Sender, (int)p.X, (int)p.Y);
        }

        // the status line: the time under the mouse and the row (with Ctrl or while dragging: the offset change)
        private void TimeSpaceBoxMouseMove2(object Sender, int x, int y)
        {
            string status;
            if (MouseStat == eTSMouse.tsMoveOffset)
                status = "Offset change: " + GrapHelpUnitUnit.formatDecL(TimeAt10(x - referenceP), 1) + " s";
            else
            {
                int n = RowAt(y);
                status = "Time: " + GrapHelpUnitUnit.formatDecL(TimeAt10(x), 1) + " s";
                if (n >= 0)
                {
                    CoreNode node = GetNet().NetNode(mTSRowInfoArray[n].I);
                    status += "  " + (node?.GetIntName(true) ?? string.Empty);
                    // With bSwap set and a time plan present, the row's current offset is added to
                    // the status line.
                    if (bSwap && node?.GetTimePlan() is CoreTimePlan tp)
                        status += "  Offset: " + GrapHelpUnitUnit.formatDecL(tp.GetTimePlanOffset(), 1) + " s";
                }
            }
            SynMainFrmModel.frmSynchroMain.SetStatus(status, 0);
        }

        public void TimeSpaceBoxMouseUp(object Sender, MouseButtonEventArgs e)
        {
            if (MouseStat == eTSMouse.tsMoveOffset)
            {
                TimeSpaceBox.ReleaseMouseCapture();
                MouseStat = eTSMouse.tsNone;
                // The drag distance is converted to tenths and added to the plan's offset. The
                // result is passed through ModulateToBottom with the cycle.
                int shift = TimeAt10(e.GetPosition(TimeSpaceBox).X - referenceP);
                CoreTimePlan tp = GetNet().NetNode(mTSRowInfoArray[referenceR].I)?.GetTimePlan();
                int cycle = tp?.timePlanScenario.mTimePlanCycle ?? 0;
                // A zero shift, or a missing or zero cycle, writes nothing. After a write, SetAll
                // rebuilds the rows so the bars show the new offset.
                if (shift != 0 && cycle > 0)
                {
                    GetNet().BeginTrans(true);
                    tp.SetNodeData(GrapHelpUnitUnit.ModulateToBottom(tp.GetTimePlanOffset() + shift, cycle), SIM_DataTypeEnum.itOffset);
                    GetNet().EndTrans(default(SetOf<EFlagsEnum>));
                    SetAll();
                }
            }
        }

        public void TimeSpaceBoxMouseLeave(object Sender, MouseEventArgs e)
        {
            // While a drag is in progress the status line is kept, since the drag owns it.
            if (MouseStat != eTSMouse.tsMoveOffset)
                SynMainFrmModel.frmSynchroMain.ClearStatus();
        }

        // (as in TTimeSpaceWnd) a row's picture selects the intersection, a link beside it the approach
        public void NameBoxMouseDown(object Sender, MouseButtonEventArgs e)
        {
            Pen pen = new Pen(Brushes.Red, 3d) { StartLineCap = PenLineCap.Round, EndLineCap = PenLineCap.Round };
            Point dest = e.GetPosition((IInputElement)Sender);
            dest.Y -= SynchroStudio.Graphics.GraphicsConstants.TimeSpaceNameBoxPadding;
            // The padding is removed from the click so it matches the row Y values. Clicks left of
            // the picture column are ignored.
            if (dest.X < NameBox.ActualWidth - SynConstants.PIC_WIDTH * 3 / 2)
                return;
            for (int i = 0; i <= mTSRowInfoNumber - 1; i++)
            {
                int h = mTSRowInfoArray[i].Y - VerticalScroll + SynConstants.CycleHeight / 2;
                if (Math.Abs(dest.Y - h) < SynConstants.PIC_HEIGHT / 2)
                {
                    // nSelect is the 1-based row and 0 means nothing is selected. dSelect is 0 for
                    // the intersection, 1 for the link above and 2 for the link below.
                    nSelect = i + 1;
                    dSelect = 0;
                    SelectMark(pen, new Point(NameBox.ActualWidth - picWidthT / 2, h), new Point(NameBox.ActualWidth - picWidthT * 3 / 2, h));
                    return;
                }
            }
            // Links are checked only when no row picture was hit. d is positive above a row's
            // centre and negative below it.
            for (int i = 0; i <= mTSRowInfoNumber - 1; i++)
            {
                int h = mTSRowInfoArray[i].Y - VerticalScroll + SynConstants.CycleHeight / 2;
                int d = (int)(h - dest.Y);
                if (mTSRowInfoArray[i].distUp > 0 && d > 0 && d <= mTSRowInfoArray[i].distUp)
                {
                    nSelect = i + 1;
                    dSelect = 1;
                    SelectMark(pen, new Point(NameBox.ActualWidth - picWidthT, h), new Point(NameBox.ActualWidth - picWidthT, h - mTSRowInfoArray[i].distUp));
                    return;
                }
                if (mTSRowInfoArray[i].distDn > 0 && -d > 0 && -d <= mTSRowInfoArray[i].distDn)
                {
                    nSelect = i + 1;
                    dSelect = 2;
                    SelectMark(pen, new Point(NameBox.ActualWidth - picWidthT, h), new Point(NameBox.ActualWidth - picWidthT, h + mTSRowInfoArray[i].distDn));
                    return;
                }
            }
        }

        private void SelectMark(Pen pen, Point a, Point b)
        {
            // The whole name box is repainted before the mark is drawn, so an earlier mark
            // disappears.
            DrawingContext dc = NameBoxVisual.RenderOpen();
            NameBoxPaint2(dc, null, VerticalScroll, (int)NameBox.ActualHeight);
            // The padding removed from the mouse point is added back here, so the mark lines up
            // with the painted rows.
            a.Y += SynchroStudio.Graphics.GraphicsConstants.TimeSpaceNameBoxPadding;
            b.Y += SynchroStudio.Graphics.GraphicsConstants.TimeSpaceNameBoxPadding;
            dc.DrawLine(pen, a, b);
            dc.Close();
        }

        // (as in TTimeSpaceWnd) opens the selected intersection's (approach's) time-space view full screen
        public void NameBoxMouseUp(object Sender, MouseButtonEventArgs e)
        {
            // A selection opens its view once and is then reset to 0, so releasing the mouse again
            // does nothing until a new click.
            if (nSelect > 0)
            {
                int i = mTSRowInfoArray[nSelect - 1].I;
                // The link above maps to the row's DUp, the link below to DDn, and the
                // intersection to 0.
                int d = dSelect == 1 ? mTSRowInfoArray[nSelect - 1].DUp : dSelect == 2 ? mTSRowInfoArray[nSelect - 1].DDn : 0;
                SynMainFrmModel.frmSynchroMain.DoOpenPropertyForm(eChildWindow.cwTimeSpace, i, d, true, TFormView.fvFullScreen);
                nSelect = 0;
            }
        }

        #endregion Mouse
    }
}
