/*
 * Drives a WPF child window that shows a time-space diagram for the network held in
 * CommonConstantsUnit.gCurrentNet, split into a name column, a delay column, a header and the
 * diagram body, each drawn into its own DrawingVisual hosted by a DrawingVisualCanvas. Buttons and
 * key shortcuts either flip flags in the network's TSShowOptions set through ChangeOptions or
 * change the flow percentile through SetFlowPercentile. One VerticalScroll pixel offset is kept in
 * step with TimeSpaceScroll, handed to the paint helpers and subtracted from each row's Y in hit
 * tests. A press in the name column records a pending selection in nSelect and dSelect, and the
 * mouse-up handler turns it into a property form. FormCreate sets the DPI-based scroll step, the
 * brushes and the visual-to-canvas links that the other handlers rely on.
 */
using CH = Syrolio.Synchro.CoordinationHelpers;
using System.Diagnostics.CodeAnalysis;

using System.Windows.Media;
using System.Windows.Controls;
using SynchroStudio.Common.UI.Controls;
using System.Windows.Media.Imaging;
using SynchroStudio.Models.V12.Core;
using System.Windows;
using System;
using System.Windows.Input;

using AdditionalClasses;

namespace SynTimeSpaceDiagramFrm
{
    public partial class TTimeSpaceWnd :
        SynChildFormUnit.TChildForm, System.Windows.Markup.IComponentConnector
    {
        /// <summary>
        /// Vertical scroll offset in pixels. It is subtracted from each row's Y when rows are
        /// hit-tested, and it is passed to the paint helpers.
        /// </summary>
        private int _verticalScroll;

        /// <summary>
        /// The setter also writes the offset into TimeSpaceScroll, so the bar and the offset stay
        /// together. It does no range check itself. DownBtnClick and the Ctrl+arrow handlers clamp
        /// the value to 0..MaxVScroll() after assigning it.
        /// </summary>
        public int VerticalScroll
        {
            get
            {
                return _verticalScroll;
            }
            set
            {
                _verticalScroll = value;
                // As a RangeBase, the ScrollBar coerces Value into its Minimum..Maximum range. The
                // backing field keeps the value as assigned.
                TimeSpaceScroll.Value = _verticalScroll;
            }
        }


        /// <summary>
        /// Nine tiled pattern brushes: downward, left-turn and upward, each in a plain, W and Y
        /// variant. They are built in FormCreate and set to null in FormDestroy.
        /// </summary>
        internal System.Windows.Media.ImageBrush bmpDownWard;
        internal System.Windows.Media.ImageBrush bmpDownWardW;
        internal System.Windows.Media.ImageBrush bmpDownWardY;
        internal System.Windows.Media.ImageBrush bmpLeftTurn;
        internal System.Windows.Media.ImageBrush bmpLeftTurnW;
        internal System.Windows.Media.ImageBrush bmpLeftTurnY;
        internal System.Windows.Media.ImageBrush bmpUpWard;
        internal System.Windows.Media.ImageBrush bmpUpWardW;
        internal System.Windows.Media.ImageBrush bmpUpWardY;
        /// <summary>
        /// True while a Ctrl key is held. FormKeyDown sets it and FormKeyUp clears it. The check
        /// stops keyboard auto-repeat from re-running the mouse-move refresh on every repeated
        /// KeyDown.
        /// </summary>
        internal bool bSwap;
        internal int ht;
        /// <summary>
        /// LocalI, LocalD, LocalArt and LocalZne hold the main window's current selection, copied
        /// in FormPrepare.
        /// </summary>
        internal int LocalD;
        internal int LocalI;
        internal string LocalArt = string.Empty;
        internal string LocalZne = string.Empty;
        internal eTSMouse MouseStat;
        /// <summary>
        /// Sized one past MAX_TIME_SPACE_ROWS. The constructor gives every slot, the extra one
        /// included, its two delay arrays.
        /// </summary>
        internal TSRowInfo[] mTSRowInfoArray = new TSRowInfo[SynTimeSpaceDiagramFrmUnit.MAX_TIME_SPACE_ROWS + 1];
        /// <summary>
        /// Number of rows in use. The hit-test loops scan indexes 0..mTSRowInfoNumber-1. FormCreate
        /// starts it at 1.
        /// </summary>
        internal int mTSRowInfoNumber;
        internal SynNetworkSUnit.TSNetwork net;
        /// <summary>
        /// nSelect is a 1-based row index left by NameBoxMouseDown, with 0 meaning nothing is
        /// pending. dSelect tells what was hit on that row: 0 the row marker, 1 the segment above
        /// it, 2 the segment below it.
        /// </summary>
        internal int nSelect = 0;
        internal int dSelect = 0;
        /// <summary>
        /// TArtList instance. FormCreate replaces it with one built from the network, and
        /// FormDestroy sets it to null.
        /// </summary>
        internal SynArtListUnit.TArtList artlist = new();
        internal SynVehPathsUnit.TPathList pathlist;
        internal int referenceoffset;
        internal int referenceP;
        internal int referenceR;
        internal int referenceSplit;

        /// <summary>
        /// Named elements of the window. InitializeComponent assigns them through
        /// IComponentConnector, so they are null until the constructor has called it.
        /// </summary>
        internal System.Windows.Controls.DockPanel RootPanel;
        internal System.Windows.Controls.Grid Panel1;
        internal DevExpress.Xpf.Editors.ComboBoxEdit StyleCombo;
        internal DevExpress.Xpf.Editors.ComboBoxEdit PercentCombo;
        internal SynchroStudio.Common.UI.Controls.ExtendedButton SpeedButton1;
        internal System.Windows.Controls.CheckBox DelayBut;
        internal System.Windows.Controls.CheckBox SuperBut;
        internal System.Windows.Controls.CheckBox BlockBtn;
        internal SynchroStudio.Common.UI.Controls.ExtendedButton LegendBtn;
        internal SynchroStudio.Common.UI.Controls.ExtendedButton Close;
        internal System.Windows.Controls.Border TimeSpaceBorder;
        internal System.Windows.Controls.DockPanel TimeSpaceCanvas;
        internal System.Windows.Controls.Image PicSourceT;
        internal System.Windows.Controls.Border NameHeaderBoxContainer;
        internal System.Windows.Controls.Canvas NameHeaderBox;
        internal System.Windows.Controls.Label CrossLbl;
        internal System.Windows.Controls.Label MainLbl;
        internal System.Windows.Controls.Label Label1IndeX0;
        internal System.Windows.Controls.Label OffsetLbl;
        internal System.Windows.Controls.Border DelayHeaderBoxContainer;
        internal System.Windows.Controls.Canvas DelayHeaderBox;
        internal System.Windows.Controls.Label RtLbl;
        internal System.Windows.Controls.Label IntLbl;
        internal System.Windows.Controls.Label LeftLbl;
        internal System.Windows.Controls.Label ThruLbl;
        internal System.Windows.Controls.Label Label1IndeX5;
        internal System.Windows.Controls.Border TimeSpaceHeaderBoxContainer;
        internal System.Windows.Controls.Grid TimeSpaceHeaderBox;
        internal System.Windows.Controls.Label Label2IndeX0;
        internal System.Windows.Controls.Border TimeSpaceHeaderPaint;
        internal AdditionalClasses.DrawingVisualCanvas TimeSpaceHeaderBoxDrawingCanvas;
        internal System.Windows.Controls.Border NameBox;
        internal AdditionalClasses.DrawingVisualCanvas NameBoxDrawingCanvas;
        internal System.Windows.Controls.Border DelayBox;
        internal AdditionalClasses.DrawingVisualCanvas DelayBoxDrawingCanvas;
        internal System.Windows.Controls.Grid TimeSpaceBox;
        internal AdditionalClasses.DrawingVisualCanvas TimeSpaceBoxDrawingCanvas;
        internal System.Windows.Controls.Primitives.ScrollBar TimeSpaceScroll;

        /// <summary>
        /// Allocates a seven-entry delaysUp and delaysDn array for every row slot, then builds the
        /// XAML tree.
        /// </summary>
        public TTimeSpaceWnd()
        {
            for (var i = 0; i < mTSRowInfoArray.Length; i++)
            {
                mTSRowInfoArray[i].delaysUp = new int[7];
                mTSRowInfoArray[i].delaysDn = new int[7];
            }

            this.InitializeComponent();
        }

        /// <summary>
        /// Four DrawingVisuals, one per drawing area. Each is filled by RenderOpen, a paint helper
        /// and Close, and FormCreate attaches each one to its DrawingVisualCanvas.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0044:Add readonly modifier", Justification = "<Pending>")]
        internal System.Windows.Media.DrawingVisual NameBoxVisual = new();
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0044:Add readonly modifier", Justification = "<Pending>")]
        internal System.Windows.Media.DrawingVisual DelayBoxVisual = new();
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0044:Add readonly modifier", Justification = "<Pending>")]
        internal System.Windows.Media.DrawingVisual TimeSpaceBoxVisual = new();
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0044:Add readonly modifier", Justification = "<Pending>")]
        internal System.Windows.Media.DrawingVisual TimeSpaceHeaderBoxVisual = new();
        // Drawing Visuals



        public void BlockBtnClick(object? Sender,
          System.Windows.RoutedEventArgs e)
        {
            // Intersecting the options with a one-member set and comparing the result to an empty
            // set tests whether ShowBlock is on. If it is on, the flag is removed. If not, it is
            // added. Either way ChangeOptions receives the whole new set.
            if (GetNet().TSShowOptions * new SetOf<CommonConstants.sTSSetOptsEnum>(
              CommonConstants.sTSSetOptsEnum.ShowBlock) !=
              new SetOf<CommonConstants.sTSSetOptsEnum>())
                ChangeOptions(GetNet().TSShowOptions -
                  new SetOf<CommonConstants.sTSSetOptsEnum>(
                    CommonConstants.sTSSetOptsEnum.ShowBlock));
            else
                ChangeOptions(GetNet().TSShowOptions +
                  new SetOf<CommonConstants.sTSSetOptsEnum>(
                    CommonConstants.sTSSetOptsEnum.ShowBlock));
        }


        /// <summary>
        /// Redraws the delay column from scratch at the current scroll offset and the box's actual
        /// height. The content becomes visible only when the DrawingContext is closed, so Close
        /// must come after DelayBoxPaint2.
        /// </summary>
        public void DelayBoxPaint()
        {

            System.Windows.Media.DrawingContext dc = DelayBoxVisual.RenderOpen();

            DelayBoxPaint2(dc, null, VerticalScroll, (int)DelayBox.ActualHeight);

            dc.Close();
        }


        /// <summary>
        /// Toggles ShowDelays with the same membership test the D key uses in FormKeyDown.
        /// </summary>
        public void DelayButClick(object? Sender,
          System.Windows.RoutedEventArgs e)
        {
            if (GetNet().TSShowOptions * new SetOf<CommonConstants.sTSSetOptsEnum>(
              CommonConstants.sTSSetOptsEnum.ShowDelays) !=
              new SetOf<CommonConstants.sTSSetOptsEnum>())
                ChangeOptions(GetNet().TSShowOptions -
                  new SetOf<CommonConstants.sTSSetOptsEnum>(
                    CommonConstants.sTSSetOptsEnum.ShowDelays));
            else
                ChangeOptions(GetNet().TSShowOptions +
                  new SetOf<CommonConstants.sTSSetOptsEnum>(
                    CommonConstants.sTSSetOptsEnum.ShowDelays));
        }


        /// <summary>
        /// Scrolls down by one inch of pixels at the DPI measured in FormCreate. For example, at 96
        /// dpi an offset of 500 with a MaxVScroll of 540 becomes 596 and is then clamped to 540.
        /// </summary>
        public void DownBtnClick(object? Sender,
          System.Windows.RoutedEventArgs e)
        {
            VerticalScroll = VerticalScroll + SynVehPathsUnit.TPathList.SynVehPathsUnitUnit.pixelInch;
            if (VerticalScroll > MaxVScroll())
                VerticalScroll = MaxVScroll();

            InvalBoxes();
        }


        /// <summary>
        /// Copies the main window's current I, D, art and zone into the Local fields, calls SetAll,
        /// then registers this window as the time-space form and clears the coordinate and status
        /// displays.
        /// </summary>
        protected override void FormPrepare()
        {
            LocalI = SynMainFrm.SynMainFrmUnit.frmSynchroMain
                                                    .GetCurrentI();
            LocalD = SynMainFrm.SynMainFrmUnit.frmSynchroMain
                                                    .GetCurrentD();
            SynMainFrm.SynMainFrmUnit.frmSynchroMain.DoGetCurrentArt(ref LocalArt,
              ref LocalZne);

            if (LocalI > 0)
                LocalZne = "%any%";

            SetAll();

            SynMainFrm.SynMainFrmUnit.frmSynchroMain.DoSetCurFormType(SynChildFormUnit.eChildWindow.cwTimeSpace);
            SynMainFrm.SynMainFrmUnit.frmSynchroMain.DoClearCoords();
            SynMainFrm.SynMainFrmUnit.frmSynchroMain.ClearStatus();
        }


        /// <summary>
        /// Resets the row count, the selection and the scroll offset. It then records the DPI,
        /// takes the current network, builds the tiled brushes and the path and art lists, and
        /// links each DrawingVisual to its canvas.
        /// </summary>
        public void FormCreate(object? Sender,
          System.EventArgs e)
        {
            mTSRowInfoNumber = 1;
            nSelect = 0;
            LocalI = 0;
            LocalArt = string.Empty;
            // Assigning the property also writes TimeSpaceScroll.Value, so the XAML elements must
            // already exist at this point.
            VerticalScroll = 0;
            // Stored in a field reached through a type name rather than an instance. It is the
            // step used by DownBtnClick, for example 96 at 100% scaling or 144 at 150%.
            SynVehPathsUnit.TPathList.SynVehPathsUnitUnit.pixelInch = (int)System.Windows.Media.VisualTreeHelper.GetDpi(this).PixelsPerInchX;


            // The cast requires gCurrentNet to hold a TSNetwork. Otherwise an InvalidCastException
            // is thrown here.
            var netTmp = (SynNetworkSUnit.TSNetwork)CommonConstants.CommonConstantsUnit.gCurrentNet;
            net = netTmp;

            // With absolute viewport units, each pattern repeats every 8 device-independent
            // pixels, whatever the size of the shape it fills.
            System.Windows.Rect viewport = new(0d, 0d, 8d, 8d);
            // Create ImageBrush 
            bmpDownWard = new System.Windows.Media.ImageBrush(new System.Windows.Media.Imaging.BitmapImage(new System.Uri("pack://application:,,,/Synchro/Images/TimeSpaceDiagram/DownwardImage.bmp")))
            {
                TileMode = TileMode.Tile,
                Viewport = viewport,
                ViewportUnits = BrushMappingMode.Absolute
            };

            bmpUpWard = new System.Windows.Media.ImageBrush(new System.Windows.Media.Imaging.BitmapImage(new System.Uri("pack://application:,,,/Synchro/Images/TimeSpaceDiagram/UpwardImage.bmp")))
            {
                TileMode = TileMode.Tile,
                Viewport = viewport,
                ViewportUnits = BrushMappingMode.Absolute
            };

            bmpLeftTurn = new System.Windows.Media.ImageBrush(new System.Windows.Media.Imaging.BitmapImage(new System.Uri("pack://application:,,,/Synchro/Images/TimeSpaceDiagram/LeftTurnImage.bmp")))
            {
                TileMode = TileMode.Tile,
                Viewport = viewport,
                ViewportUnits = BrushMappingMode.Absolute
            };

            bmpDownWardY = new System.Windows.Media.ImageBrush(new System.Windows.Media.Imaging.BitmapImage(new System.Uri("pack://application:,,,/Synchro/Images/TimeSpaceDiagram/DownwardYImage.bmp")))
            {
                TileMode = TileMode.Tile,
                Viewport = viewport,
                ViewportUnits = BrushMappingMode.Absolute
            };

            bmpUpWardY = new System.Windows.Media.ImageBrush(new System.Windows.Media.Imaging.BitmapImage(new System.Uri("pack://application:,,,/Synchro/Images/TimeSpaceDiagram/UpwardYImage.bmp")))
            {
                TileMode = TileMode.Tile,
                Viewport = viewport,
                ViewportUnits = BrushMappingMode.Absolute
            };

            bmpLeftTurnY = new System.Windows.Media.ImageBrush(new System.Windows.Media.Imaging.BitmapImage(new System.Uri("pack://application:,,,/Synchro/Images/TimeSpaceDiagram/LeftTurnYImage.bmp")))
            {
                TileMode = TileMode.Tile,
                Viewport = viewport,
                ViewportUnits = BrushMappingMode.Absolute
            };

            bmpDownWardW = new System.Windows.Media.ImageBrush(new System.Windows.Media.Imaging.BitmapImage(new System.Uri("pack://application:,,,/Synchro/Images/TimeSpaceDiagram/DownwardWImage.bmp")))
            {
                TileMode = TileMode.Tile,
                Viewport = viewport,
                ViewportUnits = BrushMappingMode.Absolute
            };

            bmpUpWardW = new System.Windows.Media.ImageBrush(new System.Windows.Media.Imaging.BitmapImage(new System.Uri("pack://application:,,,/Synchro/Images/TimeSpaceDiagram/UpwardWImage.bmp")))
            {
                TileMode = TileMode.Tile,
                Viewport = viewport,
                ViewportUnits = BrushMappingMode.Absolute
            };

            bmpLeftTurnW = new System.Windows.Media.ImageBrush(new System.Windows.Media.Imaging.BitmapImage(new System.Uri("pack://application:,,,/Synchro/Images/TimeSpaceDiagram/LeftTurnWImage.bmp")))
            {
                TileMode = TileMode.Tile,
                Viewport = viewport,
                ViewportUnits = BrushMappingMode.Absolute
            };

            // The path and art lists are built from GetNet() after net has been assigned above.
            pathlist = new SynVehPathsUnit.TPathList(GetNet());
            artlist = new SynArtListUnit.TArtList((SynchroStudio.Models.V12.Core.TCNetwork)GetNet());
            bSwap = false;

            // Without these links, drawings made into the four visuals would have no canvas to
            // show them.
            NameBoxDrawingCanvas.Visual = NameBoxVisual;
            DelayBoxDrawingCanvas.Visual = DelayBoxVisual;
            TimeSpaceBoxDrawingCanvas.Visual = TimeSpaceBoxVisual;
            TimeSpaceHeaderBoxDrawingCanvas.Visual = TimeSpaceHeaderBoxVisual;
        }


        /// <summary>
        /// Drops the references to the brushes and the two lists. Code that reads them after this
        /// point gets null.
        /// </summary>
        public void FormDestroy(object? Sender,
          System.Windows.RoutedEventArgs e)
        {

            bmpDownWard = null;
            bmpUpWard = null;
            bmpLeftTurn = null;
            bmpDownWardY = null;
            bmpUpWardY = null;
            bmpLeftTurnY = null;
            bmpDownWardW = null;
            bmpUpWardW = null;
            bmpLeftTurnW = null;


            pathlist = null;
            artlist = null;
        }


        /// <summary>
        /// Keys pressed with no modifier select a flow percentile, change the band, super or delay
        /// flags, or scroll one step. Ctrl+Up and Ctrl+Down scroll by BigVScroll() and clamp. A
        /// press of either Ctrl key then refreshes the mouse-move handling at the current cursor
        /// position.
        /// </summary>
        public override void FormKeyDown(object? Sender, System.Windows.Input.KeyEventArgs e)
        {
            if (Keyboard.Modifiers == ModifierKeys.None)
            {
                switch (e.Key)
                {
                    // Top-row digits and their numpad twins map to the same percentile. The digits
                    // 1, 3, 5, 7 and 9 pick ts10, ts30, ts50, ts70 and ts90.
                    case Key.D1:
                    case Key.NumPad1:
                        SetFlowPercentile(eTSPercent.ts10);
                        break;
                    case Key.D3:
                    case Key.NumPad3:
                        SetFlowPercentile(eTSPercent.ts30);
                        break;
                    case Key.D5:
                    case Key.NumPad5:
                        SetFlowPercentile(eTSPercent.ts50);
                        break;
                    case Key.D7:
                    case Key.NumPad7:
                        SetFlowPercentile(eTSPercent.ts70);
                        break;
                    case Key.D9:
                    case Key.NumPad9:
                        SetFlowPercentile(eTSPercent.ts90);
                        break;
                    case Key.M:
                        // M turns ShowBand on only if it is off, then selects tsMax, so repeated
                        // presses do not toggle the band.
                        if ((GetNet().TSShowOptions
                          * new SetOf<CommonConstants.sTSSetOptsEnum>(
                            CommonConstants.sTSSetOptsEnum.ShowBand))
                          == new SetOf<CommonConstants.sTSSetOptsEnum>())
                            ChangeOptions(GetNet().TSShowOptions
                              + new SetOf<CommonConstants.sTSSetOptsEnum>(
                                CommonConstants.sTSSetOptsEnum.ShowBand));

                        SetFlowPercentile(eTSPercent.tsMax);
                        break;
                    // B only adds ShowBand. It never removes it.
                    case Key.B:
                        ChangeOptions(GetNet().TSShowOptions
                         + new SetOf<CommonConstants.sTSSetOptsEnum>(
                             CommonConstants.sTSSetOptsEnum.ShowBand));
                        break;
                    // F first moves a tsMax percentile back to ts50, then removes ShowBand. Any
                    // other percentile is kept as it is.
                    case Key.F:
                        if (GetNet().TSPercent == eTSPercent.tsMax)
                            SetFlowPercentile(eTSPercent.ts50);

                        ChangeOptions(GetNet().TSShowOptions
                         - new SetOf<CommonConstants.sTSSetOptsEnum>(
                             CommonConstants.sTSSetOptsEnum.ShowBand));

                        break;
                    case Key.S:
                        if ((GetNet().TSShowOptions
                          * new SetOf<CommonConstants.sTSSetOptsEnum>(
                            CommonConstants.sTSSetOptsEnum.ShowSuper))
                          != new SetOf<CommonConstants.sTSSetOptsEnum>())
                            ChangeOptions(GetNet().TSShowOptions
                              - new SetOf<CommonConstants.sTSSetOptsEnum>(
                                CommonConstants.sTSSetOptsEnum.ShowSuper));
                        else
                            ChangeOptions(GetNet().TSShowOptions
                              + new SetOf<CommonConstants.sTSSetOptsEnum>(
                                CommonConstants.sTSSetOptsEnum.ShowSuper));
                        break;
                    case Key.D:
                        if ((GetNet().TSShowOptions
                          * new SetOf<CommonConstants.sTSSetOptsEnum>(
                            CommonConstants.sTSSetOptsEnum.ShowDelays))
                          != new SetOf<CommonConstants.sTSSetOptsEnum>())
                            ChangeOptions(GetNet().TSShowOptions
                              - new SetOf<CommonConstants.sTSSetOptsEnum>(
                                CommonConstants.sTSSetOptsEnum.ShowDelays));
                        else
                            ChangeOptions(GetNet().TSShowOptions
                              + new SetOf<CommonConstants.sTSSetOptsEnum>(
                                CommonConstants.sTSSetOptsEnum.ShowDelays));
                        break;
                    case Key.Up:
                        UpBtnClick(this, e);
                        break;
                    case Key.Down:
                        DownBtnClick(this, e);
                        break;
                    default:
                        break;
                }
            }
            else
            {
                // HasFlag also matches combinations that include Ctrl, such as Ctrl+Shift.
                if (Keyboard.Modifiers.HasFlag(ModifierKeys.Control))
                {
                    switch (e.Key)
                    {
                        case Key.Up:
                            // For example, an offset of 100 with a BigVScroll of 300 gives -200,
                            // which is raised to 0.
                            VerticalScroll = VerticalScroll - BigVScroll();
                            if (VerticalScroll < 0)
                                VerticalScroll = 0;

                            InvalBoxes();
                            break;
                        case Key.Down:
                            VerticalScroll = VerticalScroll + BigVScroll();
                            if (VerticalScroll > MaxVScroll())
                                VerticalScroll = MaxVScroll();

                            InvalBoxes();
                            break;
                        default:
                            break;
                    }
                }
            }

            // This runs after either modifier branch. GetCursorPos returns screen coordinates, and
            // PointFromScreen converts them to TimeSpaceBox coordinates. bSwap is set before the
            // mouse-move helper is called, so the helper sees the Ctrl-held state.
            if (e.Key is Key.LeftCtrl or Key.RightCtrl)
            {
                if (!bSwap)
                {
                    External.GetCursorPos(out var point);

                    var point3 = TimeSpaceBox.PointFromScreen((Point)point);
                    bSwap = true;
                    TimeSpaceBoxMouseMove2(this, (int)point3.X, (int)point3.Y);
                }
            }
        }


        /// <summary>
        /// Mirrors the Ctrl handling in FormKeyDown. bSwap is cleared before the mouse-move helper
        /// runs, so the refresh sees Ctrl as released.
        /// </summary>
        public void FormKeyUp(object? Sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key is Key.LeftCtrl or Key.RightCtrl)
            {
                if (bSwap)
                {
                    External.GetCursorPos(out var point);

                    var point3 = TimeSpaceBox.PointFromScreen((Point)point);
                    bSwap = false;
                    TimeSpaceBoxMouseMove2(this, (int)point3.X, (int)point3.Y);
                }
            }
        }


        /// <summary>
        /// Each wheel event moves exactly one step, whatever the size of Delta. A positive delta
        /// goes up, and zero or negative goes down. Marking the event handled keeps parent elements
        /// from also scrolling.
        /// </summary>
        public void FormMouseWheel(object Sender, MouseWheelEventArgs e)
        {
            if (e.Delta > 0)
            {
                UpBtnClick(this, e);
            }
            else
            {
                DownBtnClick(this, e);
            }

            e.Handled = true;
        }

        /// <summary>
        /// Runs on a direct call with a null sender, or when the window is visible. SetBoxes is
        /// called first, and the scrollbar range 0..MaxVScroll() is set after it.
        /// </summary>
        public void FormResize(object? Sender,
          System.Windows.SizeChangedEventArgs e)

        {
            if (Sender is null || IsVisible)
            {
                SetBoxes();
                TimeSpaceScroll.Minimum = 0.0;
                TimeSpaceScroll.Maximum = MaxVScroll();
            }
        }

        public void LegendBtnClick(object? Sender,
          System.Windows.RoutedEventArgs e)
        {
            // Toggles the legendOff flag with the same membership test and add-or-remove choice as
            // the other option buttons.
            if (GetNet().TSShowOptions * new SetOf<CommonConstants.sTSSetOptsEnum>(
              CommonConstants.sTSSetOptsEnum.legendOff) !=
              new SetOf<CommonConstants.sTSSetOptsEnum>())
                ChangeOptions(GetNet().TSShowOptions -
                  new SetOf<CommonConstants.sTSSetOptsEnum>(
                    CommonConstants.sTSSetOptsEnum.legendOff));
            else
                ChangeOptions(GetNet().TSShowOptions +
                  new SetOf<CommonConstants.sTSSetOptsEnum>(
                    CommonConstants.sTSSetOptsEnum.legendOff));
        }


        /// <summary>
        /// Hit-tests a press in the name column. Only the strip within 1.5 PIC_WIDTH of the right
        /// edge counts. A first pass looks for a row marker, and a second pass looks for a segment
        /// above or below a row. The first hit records nSelect and dSelect, repaints the column and
        /// draws a red mark over it, then returns. Earlier rows and markers win over later ones.
        /// </summary>
        public void NameBoxMouseDown(object? Sender,
          System.Windows.Input.MouseEventArgs e)
        {
            System.Windows.Media.Pen pen = new();

            int i = 0;
            int d = 0;
            int h = 0;
            System.Windows.Point dest = e.GetPosition((IInputElement?)Sender);
            // Row Y values do not include the top padding, so it is removed from the click before
            // comparing. The h values below add it back for drawing.
            dest.Y -= SynTimeSpaceDiagramFrmUnit.TimeSpaceNameBoxPadding;

            if (dest.X >= NameBox.ActualWidth - SynMainFrm.SynMainFrmUnit.PIC_WIDTH * 3 / 2)
            {
                for (i = 0; i <= mTSRowInfoNumber - 1; i++)
                {
                    // A row's centre on screen is Y - VerticalScroll + CycleHeight/2, rounded to
                    // even. For example, with Y = 200, scroll = 50 and a CycleHeight of 40, the
                    // centre is 170. A click at 160 is 10 away and hits if that is under
                    // PIC_HEIGHT / 2.
                    if (Math.Abs(dest.Y
                      - Math.Round(Convert.ToDouble((mTSRowInfoArray[i].Y
                        - VerticalScroll) + SynTimeSpaceDiagramFrmUnit.CycleHeight / 2), MidpointRounding.ToEven))
                      < SynMainFrm.SynMainFrmUnit.PIC_HEIGHT / 2)
                    {
                        nSelect = i + 1;
                        dSelect = 0;

                        pen = new(Brushes.Red, 3d);
                        pen.DashStyle = DashStyles.Solid;
                        pen.StartLineCap = System.Windows.Media.PenLineCap.Round;
                        pen.EndLineCap = System.Windows.Media.PenLineCap.Round;

                        h = (int)(Math.Round(Convert.ToDouble((mTSRowInfoArray[i].Y) - VerticalScroll), MidpointRounding.ToEven)
                          + SynTimeSpaceDiagramFrmUnit.CycleHeight / 2) + SynTimeSpaceDiagramFrmUnit.TimeSpaceNameBoxPadding;

                        var dc = NameBoxVisual.RenderOpen();


                        // The full repaint comes before the red mark, so any mark left by an
                        // earlier press disappears.
                        NameBoxPaint2(dc, null, VerticalScroll, (int)NameBox.ActualHeight);

                        // A horizontal stroke from picWidthT/2 to 1.5 picWidthT left of the right
                        // edge, at the row's centre line.
                        dc.DrawLine(pen, new Point(NameBox.ActualWidth - SynTimeSpaceDiagramFrmUnit.picWidthT / 2, (double)h), new Point(NameBox.ActualWidth - SynTimeSpaceDiagramFrmUnit.picWidthT * 3 / 2, h));
                        dc.Close();
                        return;
                    }
                }

                for (i = 0; i <= mTSRowInfoNumber - 1; i++)
                {
                    // The segment above a row covers the distUp pixels over its centre. d is the
                    // centre minus the click, so for a centre at 170 and distUp 60, clicks at
                    // 110..169 hit.
                    if (mTSRowInfoArray[i].distUp > 0)
                    {
                        d = (int)(Math.Round(Convert.ToDouble((mTSRowInfoArray[i].Y) - VerticalScroll + SynTimeSpaceDiagramFrmUnit.CycleHeight / 2), MidpointRounding.ToEven) - dest.Y);
                        if (d > 0 && d <= mTSRowInfoArray[i].distUp)
                        {
                            nSelect = i + 1;
                            dSelect = 1;

                            pen = new(Brushes.Red, 3d);
                            pen.DashStyle = DashStyles.Solid;
                            pen.StartLineCap = System.Windows.Media.PenLineCap.Round;
                            pen.EndLineCap = System.Windows.Media.PenLineCap.Round;

                            h = (int)(Math.Round(Convert.ToDouble((mTSRowInfoArray[i].Y) - VerticalScroll), MidpointRounding.ToEven)
                              + SynTimeSpaceDiagramFrmUnit.CycleHeight / 2) + SynTimeSpaceDiagramFrmUnit.TimeSpaceNameBoxPadding;

                            var dc = NameBoxVisual.RenderOpen();

                            NameBoxPaint2(dc, null, VerticalScroll, (int)NameBox.ActualHeight);

                            dc.DrawLine(pen, new Point(NameBox.ActualWidth - SynTimeSpaceDiagramFrmUnit.picWidthT, (double)h), new Point(NameBox.ActualWidth - SynTimeSpaceDiagramFrmUnit.picWidthT, h - mTSRowInfoArray[i].distUp));
                            dc.Close();

                            return;
                        }
                    }

                    // The segment below a row covers the distDn pixels under its centre, with d
                    // measured downward from the centre. A click exactly on the centre gives d = 0
                    // and never matches here.
                    if (mTSRowInfoArray[i].distDn > 0)
                    {
                        d = (int)(dest.Y - Math.Round(Convert.ToDouble((mTSRowInfoArray[i].Y) - VerticalScroll + SynTimeSpaceDiagramFrmUnit.CycleHeight / 2), MidpointRounding.ToEven));
                        if (d > 0 && d <= mTSRowInfoArray[i].distDn)
                        {
                            nSelect = i + 1;
                            dSelect = 2;

                            pen = new(Brushes.Red, 3d);
                            pen.DashStyle = DashStyles.Solid;
                            pen.StartLineCap = System.Windows.Media.PenLineCap.Round;
                            pen.EndLineCap = System.Windows.Media.PenLineCap.Round;

                            h = (int)(Math.Round(Convert.ToDouble((mTSRowInfoArray[i].Y) - VerticalScroll), MidpointRounding.ToEven)
                              + SynTimeSpaceDiagramFrmUnit.CycleHeight / 2) + SynTimeSpaceDiagramFrmUnit.TimeSpaceNameBoxPadding;

                            var dc = NameBoxVisual.RenderOpen();

                            NameBoxPaint2(dc, null, VerticalScroll, (int)NameBox.ActualHeight);

                            dc.DrawLine(pen, new Point(NameBox.ActualWidth - SynTimeSpaceDiagramFrmUnit.picWidthT, (double)h), new Point(NameBox.ActualWidth - SynTimeSpaceDiagramFrmUnit.picWidthT, h + mTSRowInfoArray[i].distDn));
                            dc.Close();

                            return;
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Turns a pending selection into a property form for the row's I, with D taken from DUp,
        /// DDn or 0 according to dSelect. nSelect is reset afterwards, and dSelect is left for the
        /// next press to overwrite. With no pending selection it does nothing.
        /// </summary>
        public void NameBoxMouseUp(object Sender,
          System.Windows.Input.MouseButtonEventArgs e)
        {
            int i;
            int d;

            if (nSelect > 0)
            {
                i = mTSRowInfoArray[nSelect - 1].I;
                if (dSelect == 1)
                    d = mTSRowInfoArray[nSelect - 1].DUp;
                else if (dSelect == 2)
                    d = mTSRowInfoArray[nSelect - 1].DDn;
                else
                    d = 0;

                SynMainFrm.SynMainFrmUnit.frmSynchroMain.DoOpenPropertyForm(SynChildFormUnit.eChildWindow.cwTimeSpace, i, d, true, CommonConstants.TFormView.fvFullScreen);
                nSelect = 0;
            }
        }


        /// <summary>
        /// Repaints the name column alone. Any red selection mark drawn by NameBoxMouseDown is
        /// lost, because the visual is redrawn from scratch.
        /// </summary>
        public void NameBoxPaint()
        {
            var dc = NameBoxVisual.RenderOpen();

            NameBoxPaint2(dc, null, VerticalScroll, (int)NameBox.ActualHeight);
            dc.Close();
        }


        public void PercentComboClick(object? Sender,
          System.EventArgs e)
        {
            // Forwards to PercentComboCloseUp only when the drop-down is not open at the time of
            // the click.
            if (PercentCombo.IsPopupOpen == false)
                PercentComboCloseUp(Sender, e);
        }

    }
}
