/*
 * Holds the state of the TIA window and is shared by the step-button handlers in the other partial
 * file. The constructor builds the XAML components and then sets up a warning timer. The remaining
 * fields are the working state those handlers read and reset: the current development, the
 * network, the integer value lists, colors, volume counters and flags. The two boolean properties
 * read and write through WPF dependency properties.
 */
#nullable enable

using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;
using SynchroStudio.viewModels.TIA;
using SynTIADevelopmentDM;
using SynTIADM;

#pragma warning disable
namespace SynTIAFrm;

public partial class TfrmTIA : System.Windows.Window
{
	/// <summary>
	/// Because the getter and setter go through GetValue and SetValue, bindings and property-change
	/// notifications see every assignment.
	/// </summary>
	public bool IsAllOriginsDrivewaysSelected
	{
		get => (bool)GetValue(IsAllOriginsDrivewaysSelectedProperty);
		set => SetValue(IsAllOriginsDrivewaysSelectedProperty, value);
	}

	public bool IsNoOriginDrivewaySelected
	{
		get => (bool)GetValue(IsNoOriginDrivewaySelectedProperty);
		set => SetValue(IsNoOriginDrivewaySelectedProperty, value);
	}

	/// <summary>
	/// One instance lives for the whole window and goes to every TripGenerationViewModel the trip
	/// generation step creates, so its output carries over when that panel is reopened.
	/// </summary>
	private TripGenerationOutputViewModel _tripGenerationOutput = new();

	internal GrapHelpUnit.TIntegerValuesList FDriveways = new();
	internal GrapHelpUnit.TIntegerValuesList FNodes = new();
	internal GrapHelpUnit.TIntegerValuesList FOrigins = new();
	internal GrapHelpUnit.TIntegerValuesList FPNodes = new();
	internal GrapHelpUnit.TIntegerValuesList FPossibleDriveways = new();
	internal GrapHelpUnit.TIntegerValuesList FPossibleOrigins = new();
	internal GrapHelpUnit.TIntegerValuesList FTmpDriveways = new();
	internal GrapHelpUnit.TIntegerValuesList FTmpOrigins = new();

	private bool _drivewaysOriginsUncheckedFromCode;
	private bool _drivewaysOriginsComboSettingUp;

	public TfrmTIA()
	{
		InitializeComponent();

		// The timer starts disabled with a 3000 ms interval, so TimerWarningMessageTimer runs only
		// after something enables or starts it.
		this.TimerWarningMessage = new DispatcherTimer();
		this.TimerWarningMessage.IsEnabled = false;
		this.TimerWarningMessage.Interval = TimeSpan.FromMilliseconds(3000);
		this.TimerWarningMessage.Tick += this.TimerWarningMessageTimer;
	}

	private FrameworkElement  _dragElement;
	private Point _dragStart;
	private bool _isMapPainting;
	private bool _isPaintingAllowed;

	public Microsoft.Win32.SaveFileDialog dlgSave;
	public Panel pnlBottomDrop;
	public Panel pnlLeftDrop;
	public DispatcherTimer TimerWarningMessage;

	/// <summary>
	/// Opening the routing step resets this and bRoutingChanged to false.
	/// </summary>
	internal bool bOmitOrManual;
	internal bool bRoutingChanged;
	internal Color FActiveColor;
	/// <summary>
	/// The step handlers filter tables by its ID and set the routing and pass-by radio buttons from
	/// its RouteTime and PassBy flags.
	/// </summary>
	internal TDevelopment FCurDev;
	internal double FCurrentRate;
	internal int FCurrentYear;
	internal Color FDrivewayColor;
	internal long FDrivewayNodeID;
	internal int FDrivewaySelect;
	internal ExternalNodeData[] FExtNodes;
	/// <summary>
	/// Step handlers set this to true while they build their panel. They clear it in their finally
	/// block, before they call the focus or view-changed handler themselves.
	/// </summary>
	internal bool FFocusedViewChanging;
	internal Color FHighlightColor;
	internal Color FInactiveColor;
	internal bool FInboundRoute;
	internal InternalNodeData[] FIntNodes;
	internal bool FIsBoxLoading;
	internal bool FIsDevelopmentLoading;
	internal bool FManualRouting;
	internal int FMultiplier;
	/// <summary>
	/// Opening the trip assignment step copies its bScenarioInclude flag into chkInclude.
	/// </summary>
	internal SynNetworkSUnit.TSNetwork FNet;
	internal int FNetIn;
	internal int FNetOut;
	internal double FNewRate;
	internal int FNewYear;
	internal int FNumberMoves;
	internal int FOne;
	internal Color FOriginColor;
	internal long FOriginNodeID;
	internal int FOriginSelect;
	internal int FPBNet;
	internal int[] FPBVol;
	internal Color FRouteColor;
	internal bool FRouteSaved;
	internal long FRtID;
	internal long[] FRtNodes;
	internal int FRtOrder;
	internal bool FSave;
	internal long FScenarioRecID;
	internal bool FShowNode;
	internal bool FTIAIsLoading;
	internal int FTotalIn;
	internal int FTotalOut;
	internal int FTotNetVol;
	internal int FVolInE;
	internal int FVolInN;
	internal int FVolInNE;
	internal int FVolInNW;
	internal int FVolInS;
	internal int FVolInSE;
	internal int FVolInSW;
	internal int FVolInW;
	internal int FVolOutE;
	internal int FVolOutN;
	internal int FVolOutNE;
	internal int FVolOutNW;
	internal int FVolOutS;
	internal int FVolOutSE;
	internal int FVolOutSW;
	internal int FVolOutW;
	internal SynProgressWindow.TProgressWindow FProgressWindow;
}
