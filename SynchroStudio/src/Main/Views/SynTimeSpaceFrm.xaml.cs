/*
 * Drives a time-space diagram window in WPF. It draws into four DrawingVisuals that FormCreate
 * attaches to canvases, and it keeps a vertical scroll offset in sync with a scrollbar. Display
 * switches live as flags in the network's TSShowOptions set. The buttons and keys flip those flags
 * and pass the new set to ChangeOptions. Scroll actions clamp the offset to the range 0 to
 * MaxVScroll and then call InvalBoxes. Holding Ctrl sets bSwap and replays a mouse move at the
 * cursor. FormPrepare reloads the current intersection, link and artery from the main form before
 * SetAll runs.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using SynchroStudio.Common.SupportClasses;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro;

namespace SynchroStudio.Synchro.Views;

public partial class SynTimeSpaceFrm : SynParentChildForm
{
    /// <summary>
    /// The setter also pushes the value to TimeSpaceScroll, so the scrollbar follows keyboard and
    /// wheel scrolling. It does no range checking, so each caller clamps the value before or after
    /// assigning it.
    /// </summary>
    public int VerticalScroll
    { 
        get => _verticalScroll;
        set
        {
            _verticalScroll = value;
            TimeSpaceScroll.Value = _verticalScroll;
        }
    }

    private List<StreetTooltip> _nameBoxTooltips = new();
    private int _verticalScroll;

    /// <summary>
    /// Tiled fill brushes built in FormCreate. Each has a plain, a Y and a W variant of the
    /// downward, upward and left-turn images.
    /// </summary>
    internal ImageBrush bmpDownWard;
    internal ImageBrush bmpDownWardW;
    internal ImageBrush bmpDownWardY;
    internal ImageBrush bmpLeftTurn;
    internal ImageBrush bmpLeftTurnW;
    internal ImageBrush bmpLeftTurnY;
    internal ImageBrush bmpUpWard;
    internal ImageBrush bmpUpWardW;
    internal ImageBrush bmpUpWardY;
    /// <summary>
    /// True while a Ctrl key is held down. FormKeyDown sets it and FormKeyUp clears it.
    /// </summary>
    internal bool bSwap;
    internal int ht;
    internal int LocalD;
    internal int LocalI;
    internal eTSMouse MouseStat;
    internal int mTSRowInfoNumber;
    internal SynNetwork net;
    internal int nSelect;
    internal int dSelect;
    internal TPathList pathlist;
    internal int referenceoffset;
    internal int referenceP;
    internal int referenceR;
    internal int referenceSplit;

    public const int STREET_OFFSET_MULTIPLIER = 12;

    internal TArtList artlist = new();
    internal string LocalArt = string.Empty;
    internal string LocalZne = string.Empty;
    /// <summary>
    /// Sized one past MAX_TIME_SPACE_ROWS, so the index MAX_TIME_SPACE_ROWS itself is valid.
    /// </summary>
    internal SynTimeSpaceRowInfo[] mTSRowInfoArray = new SynTimeSpaceRowInfo[SynchroStudioCore.Synchro.Constants.SynConstants.MAX_TIME_SPACE_ROWS + 1];
    /// <summary>
    /// Each visual is refilled through RenderOpen and shown through the DrawingCanvas that
    /// FormCreate assigns it to.
    /// </summary>
    internal DrawingVisual NameBoxVisual = new();
    internal DrawingVisual DelayBoxVisual = new();
    internal DrawingVisual TimeSpaceBoxVisual = new();
    internal DrawingVisual TimeSpaceHeaderBoxVisual = new();
    public SynTimeSpaceFrm()
    {
        // Every row, including the extra last one, gets its own seven-slot up and down delay
        // arrays before any painting code can index them.
        for (var temp = 0; temp < mTSRowInfoArray.Length; temp++)
        {
            mTSRowInfoArray[temp].delaysUp = new int[7];
            mTSRowInfoArray[temp].delaysDn = new int[7];
        }
        InitializeComponent();
        // the tool buttons' commands (AppResources.xaml): legend and map view run their handlers, the timing scale
        // opens the diagram style list; the three toggles do their work in their Click handlers
        CommandBindings.Add(new CommandBinding((ICommand)FindResource("LegendCommand"), LegendBtnClick));
        CommandBindings.Add(new CommandBinding((ICommand)FindResource("CancelCommand"), CloseClick));
        CommandBindings.Add(new CommandBinding((ICommand)FindResource("MetricsCommand"), (s, e) => StyleCombo.IsPopupOpen = true));
        // These bindings get only a CanExecute that always returns true and no Executed handler.
        // The commands keep their buttons enabled and do nothing themselves.
        foreach (string toggle in new[] { "TrafficDelayCommand", "SuperscriptCommand", "CurbsideScheduledTimeRestrictionCommand" })
        {
            CommandBinding binding = new CommandBinding((ICommand)FindResource(toggle));
            binding.CanExecute += (s, e) => e.CanExecute = true;
            CommandBindings.Add(binding);
        }
    }


    public void BlockBtnClick(object Sender, RoutedEventArgs e)
    {
        // Intersecting the options with a one-element set tests membership: a non-empty result
        // means ShowBlock is on and is removed, otherwise it is added. For example, {ShowBlock,
        // ShowDelays} becomes {ShowDelays}, and {ShowDelays} becomes {ShowDelays, ShowBlock}.
        var result = ((CoreNetwork)GetNet()).TSShowOptions * new SetOf<sTSSetOptsEnum> { sTSSetOptsEnum.ShowBlock };
        if (result != new SetOf<sTSSetOptsEnum>())
            ChangeOptions(((CoreNetwork)GetNet()).TSShowOptions - new SetOf<sTSSetOptsEnum>() { sTSSetOptsEnum.ShowBlock });
        else
            ChangeOptions(((CoreNetwork)GetNet()).TSShowOptions + new SetOf<sTSSetOptsEnum>() { sTSSetOptsEnum.ShowBlock });
    }


    /// <summary>
    /// Opens a fresh drawing context on DelayBoxVisual and hands DelayBoxPaint2 the current scroll
    /// offset and the box's pixel height. Close commits the drawing to the visual.
    /// </summary>
    public void DelayBoxPaint()
    {
        var dc = DelayBoxVisual.RenderOpen();
        DelayBoxPaint2(dc, null!, VerticalScroll, (int)DelayBox.ActualHeight);
        dc.Close();
    }


    /// <summary>
    /// Uses the same intersect-then-add-or-remove toggle as BlockBtnClick, here for ShowDelays.
    /// This is the same action as the unmodified D key.
    /// </summary>
    public void DelayButClick(object Sender, RoutedEventArgs e)
    {
        var result = ((CoreNetwork)GetNet()).TSShowOptions * new SetOf<sTSSetOptsEnum> { sTSSetOptsEnum.ShowDelays };
        if (result != new SetOf<sTSSetOptsEnum>())
            ChangeOptions(((CoreNetwork)GetNet()).TSShowOptions - new SetOf<sTSSetOptsEnum>() { sTSSetOptsEnum.ShowDelays });
        else
            ChangeOptions(((CoreNetwork)GetNet()).TSShowOptions + new SetOf<sTSSetOptsEnum>() { sTSSetOptsEnum.ShowDelays });
    }


    /// <summary>
    /// Scrolls down by one inch worth of pixels, since pixelInch is set from the screen DPI in
    /// FormCreate (96 DPI gives 96). Only the upper bound needs clamping here.
    /// </summary>
    public void DownBtnClick(object Sender, RoutedEventArgs e)
    {
        VerticalScroll += TPathList.SynVehPathsUnitUnit.pixelInch;
        if (VerticalScroll > MaxVScroll())
            VerticalScroll = MaxVScroll();
        InvalBoxes();
    }


    /// <summary>
    /// UpdateNetwork runs first so the selection read next comes from the current network. When an
    /// intersection is selected (LocalI &gt; 0), the zone is replaced with "%any%". SetAll then
    /// works from these locals.
    /// </summary>
    protected override void FormPrepare()
    {
        UpdateNetwork();
        LocalI = SynMainFrmModel.frmSynchroMain.GetCurrentI();
        LocalD = SynMainFrmModel.frmSynchroMain.GetCurrentD();
        SynMainFrmModel.frmSynchroMain.DoGetCurrentArt(ref LocalArt, ref LocalZne);
        if (LocalI > 0)
            LocalZne = "%any%";
        SetAll();
        SynMainFrmModel.frmSynchroMain.DoSetCurFormType(eChildWindow.cwTimeSpace);
        SynMainFrmModel.frmSynchroMain.DoClearCoords();
        SynMainFrmModel.frmSynchroMain.ClearStatus();
        NameBox.Focus();
    }


    /// <summary>
    /// Resets the selection and scroll state. Assigning VerticalScroll also moves TimeSpaceScroll,
    /// so the scrollbar must already exist.
    /// </summary>
    public void FormCreate(object Sender, EventArgs e)
    {
        mTSRowInfoNumber = 1;
        nSelect = 0;
        LocalI = 0;
        LocalArt = string.Empty;
        VerticalScroll = 0;
        var dpiXProperty = VisualTreeHelper.GetDpi(this);
        // Stores the horizontal DPI in a value shared through TPathList.SynVehPathsUnitUnit.
        // Scroll steps and other users of pixelInch follow it.
        TPathList.SynVehPathsUnitUnit.pixelInch = (int)dpiXProperty.PixelsPerInchX;
        // An absolute 8×8 viewport makes each bitmap repeat every 8 units whatever the size of the
        // shape it fills.
        Rect rectangle = new(0, 0, 8, 8);
        bmpDownWard = new ImageBrush(new BitmapImage(new Uri("pack://application:,,,/Synchro/Images/TimeSpaceDiagram/DownwardImage.bmp")))
        {
            TileMode = TileMode.Tile,
            Viewport = rectangle,
            ViewportUnits = BrushMappingMode.Absolute
        };
        bmpUpWard = new ImageBrush(new BitmapImage(new Uri("pack://application:,,,/Synchro/Images/TimeSpaceDiagram/UpwardImage.bmp")))
        {
            TileMode = TileMode.Tile,
            Viewport = rectangle,
            ViewportUnits = BrushMappingMode.Absolute
        };
        bmpLeftTurn = new ImageBrush(new BitmapImage(new Uri("pack://application:,,,/Synchro/Images/TimeSpaceDiagram/LeftTurnImage.bmp")))
        {
            TileMode = TileMode.Tile,
            Viewport = rectangle,
            ViewportUnits = BrushMappingMode.Absolute
        };
        bmpDownWardY = new ImageBrush(new BitmapImage(new Uri("pack://application:,,,/Synchro/Images/TimeSpaceDiagram/DownwardYImage.bmp")))
        {
            TileMode = TileMode.Tile,
            Viewport = rectangle,
            ViewportUnits = BrushMappingMode.Absolute
        };
        bmpUpWardY = new ImageBrush(new BitmapImage(new Uri("pack://application:,,,/Synchro/Images/TimeSpaceDiagram/UpwardYImage.bmp")))
        {
            TileMode = TileMode.Tile,
            Viewport = rectangle,
            ViewportUnits = BrushMappingMode.Absolute
        };
        bmpLeftTurnY = new ImageBrush(new BitmapImage(new Uri("pack://application:,,,/Synchro/Images/TimeSpaceDiagram/LeftTurnYImage.bmp")))
        {
            TileMode = TileMode.Tile,
            Viewport = rectangle,
            ViewportUnits = BrushMappingMode.Absolute
        };
        bmpDownWardW = new ImageBrush(new BitmapImage(new Uri("pack://application:,,,/Synchro/Images/TimeSpaceDiagram/DownwardWImage.bmp")))
        {
            TileMode = TileMode.Tile,
            Viewport = rectangle,
            ViewportUnits = BrushMappingMode.Absolute
        };
        bmpUpWardW = new ImageBrush(new BitmapImage(new Uri("pack://application:,,,/Synchro/Images/TimeSpaceDiagram/UpwardWImage.bmp")))
        {
            TileMode = TileMode.Tile,
            Viewport = rectangle,
            ViewportUnits = BrushMappingMode.Absolute
        };
        bmpLeftTurnW = new ImageBrush(new BitmapImage(new Uri("pack://application:,,,/Synchro/Images/TimeSpaceDiagram/LeftTurnWImage.bmp")))
        {
            TileMode = TileMode.Tile,
            Viewport = rectangle,
            ViewportUnits = BrushMappingMode.Absolute
        };
        UpdateNetwork();
        bSwap = false;
        // Hooks each visual to its canvas. Without this, the painting done through RenderOpen
        // would never appear.
        NameBoxDrawingCanvas.Visual = NameBoxVisual;
        DelayBoxDrawingCanvas.Visual = DelayBoxVisual;
        TimeSpaceBoxDrawingCanvas.Visual = TimeSpaceBoxVisual;
        TimeSpaceHeaderBoxDrawingCanvas.Visual = TimeSpaceHeaderBoxVisual;
    }


    /// <summary>
    /// With no modifier held, the number keys 1, 3, 5, 7 and 9 pick a flow percentile. M turns the
    /// band on if it is off and selects the maximum percentile. B only adds the band. F removes it
    /// and first drops back from the maximum to 50 percent. S and D toggle flags, and the arrows
    /// act like the scroll buttons.
    /// </summary>
    public override void FormKeyDown(object Sender, KeyEventArgs e)
    {
        if (Keyboard.Modifiers == 0)
        {
            switch (e.Key)
            {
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
                    var result = ((CoreNetwork)GetNet()).TSShowOptions * new SetOf<sTSSetOptsEnum> { sTSSetOptsEnum.ShowBand };
                    if (result == new SetOf<sTSSetOptsEnum>())
                        ChangeOptions(((CoreNetwork)GetNet()).TSShowOptions + new SetOf<sTSSetOptsEnum>() { sTSSetOptsEnum.ShowBand });
                    SetFlowPercentile(eTSPercent.tsMax);
                    break;
                case Key.B:
                    ChangeOptions(((CoreNetwork)GetNet()).TSShowOptions + new SetOf<sTSSetOptsEnum>() { sTSSetOptsEnum.ShowBand });
                    break;
                case Key.F:
                    if (((CoreNetwork)GetNet()).TSPercent == eTSPercent.tsMax)
                        SetFlowPercentile(eTSPercent.ts50);
                    ChangeOptions(((CoreNetwork)GetNet()).TSShowOptions - new SetOf<sTSSetOptsEnum>() { sTSSetOptsEnum.ShowBand });
                    break;
                case Key.S:
                    result = ((CoreNetwork)GetNet()).TSShowOptions * new SetOf<sTSSetOptsEnum> { sTSSetOptsEnum.ShowSuper };
                    if (result != new SetOf<sTSSetOptsEnum>())
                        ChangeOptions(((CoreNetwork)GetNet()).TSShowOptions - new SetOf<sTSSetOptsEnum>() { sTSSetOptsEnum.ShowSuper });
                    else
                        ChangeOptions(((CoreNetwork)GetNet()).TSShowOptions + new SetOf<sTSSetOptsEnum>() { sTSSetOptsEnum.ShowSuper });
                    break;
                case Key.D:
                    result = ((CoreNetwork)GetNet()).TSShowOptions * new SetOf<sTSSetOptsEnum> { sTSSetOptsEnum.ShowDelays };
                    if (result != new SetOf<sTSSetOptsEnum>())
                        ChangeOptions(((CoreNetwork)GetNet()).TSShowOptions - new SetOf<sTSSetOptsEnum>() { sTSSetOptsEnum.ShowDelays });
                    else
                        ChangeOptions(((CoreNetwork)GetNet()).TSShowOptions + new SetOf<sTSSetOptsEnum>() { sTSSetOptsEnum.ShowDelays });
                    break;
                case Key.Up:
                    UpBtnClick(this, e);
                    break;
                case Key.Down:
                    DownBtnClick(this, e);
                    break;
            }
        }
        else if (Keyboard.Modifiers.HasFlag(ModifierKeys.Control))
        {
            switch (e.Key)
            {
                case Key.Up:
                    // With Ctrl held, the arrows move by BigVScroll and clamp to the range 0 to
                    // MaxVScroll.
                    VerticalScroll -= BigVScroll();
                    if (VerticalScroll < 0)
                        VerticalScroll = 0;
                    InvalBoxes();
                    break;
                case Key.Down:
                    VerticalScroll += BigVScroll();
                    if (VerticalScroll > MaxVScroll())
                        VerticalScroll = MaxVScroll();
                    InvalBoxes();
                    break;
            }
        }
        // This check sits outside the modifier branches, so it runs even though pressing Ctrl
        // already sets Keyboard.Modifiers. The bSwap guard makes key auto-repeat trigger the
        // mouse-move replay only once per press.
        if (e.Key == Key.LeftCtrl || e.Key == Key.RightCtrl)
        {
            if (!bSwap)
            {
                // The OS cursor position comes in screen coordinates and is converted into
                // TimeSpaceBox coordinates. The move handler then redraws for the new bSwap state
                // without any real mouse movement.
                DesktopExternal.GetCursorPos(out External.POINT lpPoint);
                var result = TimeSpaceBox.PointFromScreen(new System.Windows.Point(lpPoint.X, lpPoint.Y));
                bSwap = true;
                TimeSpaceBoxMouseMove2(this, (int)result.X, (int)result.Y);
            }
        }
    }


    /// <summary>
    /// Mirrors the Ctrl handling in FormKeyDown. The replay runs only if a press had set bSwap.
    /// </summary>
    public override void FormKeyUp(object Sender, KeyEventArgs e)
    {
        if (e.Key == Key.LeftCtrl || e.Key == Key.RightCtrl)
        {
            if (bSwap)
            {
                DesktopExternal.GetCursorPos(out External.POINT lpPoint);
                var result = TimeSpaceBox.PointFromScreen(new System.Windows.Point(lpPoint.X, lpPoint.Y));
                bSwap = false;
                TimeSpaceBoxMouseMove2(this, (int)result.X, (int)result.Y);
            }
        }
    }


    /// <summary>
    /// Only the sign of Delta counts, so each wheel notch of any size scrolls one step. Marking the
    /// event handled keeps it from bubbling to parent elements.
    /// </summary>
    public void FormMouseWheel(object Sender, MouseWheelEventArgs e)
    {
        if (e.Delta > 0)
            UpBtnClick(this, e);
        else
            DownBtnClick(this, e);
        e.Handled = true;
    }


    public void FormResize(object Sender, SizeChangedEventArgs e)
    {
        // A null Sender lets code call this directly to relayout even while the window is hidden.
        // Real resize events are ignored until it is visible.
        if (Sender == null || IsVisible)
        {
            SetBoxes();
            TimeSpaceScroll.Minimum = 0;
            // The scrollbar range is reset on every resize because MaxVScroll is recomputed from
            // the current layout.
            TimeSpaceScroll.Maximum = MaxVScroll();
        }
    }


    /// <summary>
    /// The flag is legendOff, so adding it hides the legend and removing it shows the legend again.
    /// </summary>
    public void LegendBtnClick(object Sender, RoutedEventArgs e)
    {
        var result = ((CoreNetwork)GetNet()).TSShowOptions * new SetOf<sTSSetOptsEnum> { sTSSetOptsEnum.legendOff };
        if (result != new SetOf<sTSSetOptsEnum>())
            ChangeOptions(((CoreNetwork)GetNet()).TSShowOptions - new SetOf<sTSSetOptsEnum>() { sTSSetOptsEnum.legendOff });
        else
            ChangeOptions(((CoreNetwork)GetNet()).TSShowOptions + new SetOf<sTSSetOptsEnum>() { sTSSetOptsEnum.legendOff });
    }
}
