/*
 * Edits the signing settings of an unsignalized node in a property grid and recomputes its results
 * after each change. FormCreate builds the view model, attaches the child node window, fills the
 * channelization combo list and lays out the rows. SetSigningFormRows picks a row lineup from
 * SynConstants by the node's option (circle controller or not), and the unit system sets labels
 * and ranges. UpdateData reloads columns for the current node and rebuilds rows only when the
 * option or units changed, then calls DataChanged, which runs the HCM unsignalized calculation and
 * reports errors. PropFormNodeId, currentOption, bMetric and the child window's visibility are
 * shared by these paths.
 */
using DevExpress.Xpf.Docking;
using log4net;
using Newtonsoft.Json.Linq;
using SynchroStudio.Common.SupportClasses;
using SynchroStudio.Common.UI.Controls;
using SynchroStudio.Common.UI.Controls.SynchroGridRows;
using SynchroStudio.Synchro.ViewModels;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro;
using SynchroStudioCore.Synchro.Constants;
using SynchroStudioCore.Synchro.Helpers;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace SynchroStudio.Synchro.Views;

public partial class SynSigningFrm : PropertyForm
{
    public const int SIGN_CONTROL_ROW_INDEX = 3;
    public const int VC_RATIO_ROW_INDEX = 9;
    public const int CONTROL_DELAY_ROW_INDEX = 10;

    #region fields
    /// <summary>
    /// Unit system at the last row build. UpdateData compares it with the network's current setting
    /// to decide whether to rebuild, because the median width and queue rows differ by units.
    /// </summary>
    internal bool bMetric;
    /// <summary>
    /// Lineup index from FindCurrentOption at the last row build: 0 for ordinary unsignalized
    /// nodes, 1 for circle-controller nodes. SetSigningFormRows uses it to choose both the row
    /// count and the row-type table.
    /// </summary>
    internal int currentOption;
    #endregion

    #region childwindows
    /// <summary>
    /// Child node editor created in FormCreate and hosted in ChildFormContainer. Its visibility,
    /// set in SetNodeApproachProject, decides whether DataChanged, SaveData and F9 reach it.
    /// </summary>
    public SynNodeEditFrm nodewnd;
    #endregion

    #region constructor

    public SynSigningFrm()
    {
        InitializeComponent();
    }

    #endregion
    #region button actions

    /// <summary>
    /// Closing only switches the main window back to the map view; SaveData is not called here.
    /// </summary>
    public void CloseBoxClick(object Sender, RoutedEventArgs e)
    {
        SynMainFrmModel.frmSynchroMain.OpenMapView();
    }
    #endregion
    /// <summary>
    /// The view model, project and form type are set before SetupGrid and SetSigningFormRows,
    /// because row building reads PropFormProject.ActiveNetwork and the node id.
    /// </summary>
    public void FormCreate(object Sender, EventArgs e)
    {
        base.FormCreate(Sender, e);
        // DataChanged is passed as the property-changed handler, so grid edits lead into the
        // recalculation below.
        this.PropertyFormViewModel = new SynchroGridPropViewModel<SigningViewModel, PropFormGroupViewModel>(this, new PropertyChangedEventHandler(this.DataChanged));
        this.PropFormProject = (SynProject)SynchroDesktopSession.ProjectModel.CurrentProject;
        this.PropertyFormViewModel.SetupColumnsFormType = eChildWindow.cwSigning;
        this.nodewnd = new SynNodeEditFrm();
        this.nodewnd.SetOwnerForm(this, this.ChildFormContainer);
        this.nodewnd.HorizontalAlignment = HorizontalAlignment.Left;


        try
        {
            this.SetupGrid(this.PropertyGrid, true);
            // This list comes from the XAML resources and is the ItemsSource of the Right Turn
            // Channelized row. Each item pairs a channelization code with the display name found
            // in RT_CHANNELIZED_NAMES at that same code.
            var list = this.Resources["ChannelizedValues"] as System.Collections.ArrayList;

            list.Add(new SynchroStudioPresentation.ComboBoxStringItem()
            {
                Value = GrapHelpUnitUnit.RT_CHANNELIZED_NONE,
                Name = GrapHelpUnitUnit.RT_CHANNELIZED_NAMES[GrapHelpUnitUnit.RT_CHANNELIZED_NONE],
            });
            list.Add(new SynchroStudioPresentation.ComboBoxStringItem()
            {
                Value = GrapHelpUnitUnit.RT_CHANNELIZED_YIELD,
                Name = GrapHelpUnitUnit.RT_CHANNELIZED_NAMES[GrapHelpUnitUnit.RT_CHANNELIZED_YIELD]
            });
            list.Add(new SynchroStudioPresentation.ComboBoxStringItem()
            {
                Value = GrapHelpUnitUnit.RT_CHANNELIZED_FREE,
                Name = GrapHelpUnitUnit.RT_CHANNELIZED_NAMES[GrapHelpUnitUnit.RT_CHANNELIZED_FREE],
            });
            list.Add(new SynchroStudioPresentation.ComboBoxStringItem()
            {
                Value = GrapHelpUnitUnit.RT_CHANNELIZED_STOP,
                Name = GrapHelpUnitUnit.RT_CHANNELIZED_NAMES[GrapHelpUnitUnit.RT_CHANNELIZED_STOP],
            });
            list.Add(new SynchroStudioPresentation.ComboBoxStringItem()
            {
                Value = GrapHelpUnitUnit.RT_CHANNELIZED_SIGNAL,
                Name = GrapHelpUnitUnit.RT_CHANNELIZED_NAMES[GrapHelpUnitUnit.RT_CHANNELIZED_SIGNAL]
            });

            // Rows are built after the combo list is filled, so the channelized row binds to a
            // populated list.
            this.SetSigningFormRows();

        }
        #region exception
        catch (Exception ex)
        {
            // Any setup failure, including the throw for a signalized node, is reported through
            // the common exception path. It is not rethrown, so creation continues to the node id
            // reset.
            CommonExceptions.PrepareAndRaiseException(
                SynchroDesktopSession.ProjectModel,
                ex.Message,
                "SynSigningFrm.FormCreate",
                TExceptionLevel.elError,
                "Main");
        }
        #endregion
        // With the node id at 0, SaveData returns at once until a node id is set later.
        this.PropFormNodeId = 0;
    }


    /// <summary>
    /// Each direction button carries its direction in the third character of its control name
    /// (index 2). That character goes through GrapHelpUnitUnit.dVal, and the result is handed to
    /// GotoD, so button names need at least three characters.
    /// </summary>
    public void SB4Click(object Sender, RoutedEventArgs e)
    {
        int iDir = GrapHelpUnitUnit.dVal(((System.Windows.Controls.Control)Sender).Name[2].ToString());
        this.GotoD(iDir);
    }

    /// <summary>
    /// Returns 1 only for an unsignalized node whose scenario type is CIRCLE_CONTROLLER_TYPE. It
    /// returns 0 for any other node, including a missing one, since both type tests fail on null. A
    /// signalized node throws, and every caller shown wraps the call in a try block that reports
    /// the exception.
    /// </summary>
    private int FindCurrentOption()
    {
        int result = 0;
        CoreNode coreNode = (this.PropFormProject.ActiveNetwork).NetNode(this.PropFormNodeId);
        if ((System.Object)coreNode is CoreSignal)
        {
            throw new Exception("Signing Settings - node is Signalized");
        }
        if ((System.Object)coreNode is CoreUnsig && coreNode.nodeScenario.mUnsigNodeType == ControlTypeEnum.CIRCLE_CONTROLLER_TYPE)
        {
            result = 1;
        }
        return result;
    }

    /// <summary>
    /// Marks a cell invalid only when its text is exactly "Error" or "Err". Null and any other
    /// text, numbers included, pass. Attached to the read-only volume-to-capacity, control delay,
    /// queue and approach delay rows.
    /// </summary>
    private void ErrorTextValueValid(object sender, SynchroGridValueValidEventArgs e)
    {
        object columnData = e.ColumnData;
        e.IsValueValid = true;
        if (e.Value == null)
        {
            return;
        }
        string value = e.Value.ToString();
        if (value == "Error" || value == "Err")
        {
            e.IsValueValid = false;
        }
    }

    /// <summary>
    /// Saving on grid entry goes through SaveData, so nothing happens while no node id is set.
    /// </summary>
    private void PropEnterGrid(object Sender)
    {
        this.SaveData();
    }

    /// <summary>
    /// Rebuilds the grid from scratch. Handlers are cleared from the old rows before they are
    /// removed, so discarded rows stop calling back into this form. SetupGrid then resets the grid,
    /// and rows are appended in lineup order.
    /// </summary>
    private void SetSigningFormRows()
    {
        SynchroGridRow synchroGridRow;
        string text;
        int num = 0;
        // The unit captured here feeds the queue row labels and lets UpdateData detect a later
        // unit switch.
        this.bMetric = (this.PropFormProject.ActiveNetwork).mIsMetric;
        if (this.bMetric)
        {
            text = "(m)";
        }
        else
        {
            text = "(ft)";
        }
        // Option 0 gets the HCM 2000 title and option 1 (circle controller) a plain title; both
        // set Tag to 1.
        this.currentOption = FindCurrentOption();
        if (this.currentOption == 0)
        {
            this.PropertyGrid.Title = "HCM 2000 Signing Settings";
            this.PropertyGrid.Tag = 1;
        }
        else
        {
            this.PropertyGrid.Title = "Signing Settings";
            this.PropertyGrid.Tag = 1;
        }
        foreach (SynchroGridRow item in this.PropertyGrid.Rows)
        {
            item.ClearEvents();
        }
        this.PropertyGrid.Rows.Clear();
        this.SetupGrid(this.PropertyGrid, true);
        // Slots start at 3 and run through RowCounts[currentOption + 1] inclusive. Option 0 takes
        // its bound from RowCounts[1] and option 1 from RowCounts[2]. Each slot's enum picks the
        // row type, its limits and the handler that enables it per column.
        for (num = 3; num <= SynConstants.RowCounts[this.currentOption + 1]; num++)
        {
            switch (SynConstants.SigningRowLineups[currentOption, num])
            {
                case eSigningRow.rowFutureVol:
                    synchroGridRow = new NumberSynchroGridRow
                    {
                        FieldName = "FutureVolume",
                        IsReadOnly = true,
                        Foreground = (this.Resources["SynchroDataBlueColor"] as System.Windows.Media.Brush),
                        MinValue = 0,
                        MaxValue = 20000,
                        RowLabel = "Future Volume (vph)",
                        RowTooltip = "Read-only: Combined volume projected for future year"
                    };
                    // Read-only, and enabled per column by the base class handler
                    // DisableIfLaneGroupIsNull.
                    synchroGridRow.CellUpdateStyle += new SynchroGridUpdateStyleEventHandler(base.DisableIfLaneGroupIsNull);
                    break;
                case eSigningRow.rowSignControl:
                    synchroGridRow = new ComboSynchroGridRow
                    {
                        FieldName = "SignControl",
                        ValueMember = "Value",
                        DisplayMember = "Name",
                        ItemsSource = (this.Resources["SignControlComboValues"] as ArrayList),
                        RowLabel = "Sign Control",
                        RowTooltip = "Editable: Sign Control for unsignalized intersection approach."
                    };
                    // Sign control is enabled by the plain prime-direction check. Median rows use
                    // the circle variant and exit lanes use the not-circle variant.
                    synchroGridRow.CellUpdateStyle += new SynchroGridUpdateStyleEventHandler(this.DisableIfNodeNullOrNotPrimeDir);
                    break;
                case eSigningRow.rowMedianWidth:
                    // Both median variants share the field name and enable handler. Only range,
                    // precision and labels change with units: metric is 0 to 900 with one decimal,
                    // imperial 0 to 300 with none.
                    if (this.PropFormProject.ActiveNetwork.mIsMetric)
                    {
                        synchroGridRow = new OverridableSynchroGridRow
                        {
                            FieldName = "MedianWidth",
                            Foreground = (this.Resources["SynchroDataBlueColor"] as System.Windows.Media.Brush),
                            MinValue = 0,
                            MaxValue = 900,
                            DecimalPlaces = 1,
                            RowLabel = "Median Width (m)",
                            RowTooltip = "Editable: Width of median (left lanes are in median) (0.0 to 91.4 m)"
                        };
                    }
                    else
                    {
                        synchroGridRow = new OverridableSynchroGridRow
                        {
                            FieldName = "MedianWidth",
                            Foreground = (this.Resources["SynchroDataBlueColor"] as System.Windows.Media.Brush),
                            MinValue = 0,
                            MaxValue = 300,
                            DecimalPlaces = 0,
                            RowLabel = "Median Width (ft)",
                            RowTooltip = "Editable: Width of median (left lanes are in median) (0 to 300 ft)"
                        };
                    }
                    synchroGridRow.CellUpdateStyle += new SynchroGridUpdateStyleEventHandler(this.DisableIfNodeNullOrNotPrimeDirCircle);
                    break;
                case eSigningRow.rowTWLTL:
                    synchroGridRow = new CheckSynchroGridRow
                    {
                        FieldName = "TWLTL",
                        RowLabel = "TWLTL Median",
                        RowTooltip = "Editable: Two Way Left Turn Lane in median"
                    };
                    synchroGridRow.CellUpdateStyle += new SynchroGridUpdateStyleEventHandler(this.DisableIfNodeNullOrNotPrimeDirCircle);
                    break;
                case eSigningRow.rowChannel:
                    synchroGridRow = new ComboSynchroGridRow
                    {
                        FieldName = "Channelized",
                        ValueMember = "Value",
                        DisplayMember = "Name",
                        ItemsSource = (this.Resources["ChannelizedValues"] as ArrayList),
                        RowLabel = "Right Turn Channelized",
                        RowTooltip = "Editable: Type of right turn channelization."
                    };
                    // Channelization editing is enabled per column only through the base
                    // DisableIfNotRightestDirection handler.
                    synchroGridRow.CellUpdateStyle += new SynchroGridUpdateStyleEventHandler(base.DisableIfNotRightestDirection);
                    break;
                case eSigningRow.rowCritGap:
                    synchroGridRow = new OverridableSynchroGridRow
                    {
                        FieldName = "CritGap",
                        Foreground = (this.Resources["SynchroDataBlueColor"] as System.Windows.Media.Brush),
                        MinValue = 1,
                        MaxValue = 100,
                        DecimalPlaces = 1,
                        RowLabel = "Critical Gap, tC (s)",
                        RowTooltip = "Editable: Critical Gap for Movement"
                    };
                    // Critical gap and follow-up time share DisableTFTC and the 1 to 100 range
                    // with one decimal.
                    synchroGridRow.CellUpdateStyle += new SynchroGridUpdateStyleEventHandler(this.DisableTFTC);
                    break;
                case eSigningRow.rowFollowUp:
                    synchroGridRow = new OverridableSynchroGridRow
                    {
                        FieldName = "FollowUp",
                        Foreground = (this.Resources["SynchroDataBlueColor"] as System.Windows.Media.Brush),
                        MinValue = 1,
                        MaxValue = 100,
                        DecimalPlaces = 1,
                        RowLabel = "Follow Up Time, tF (s)",
                        RowTooltip = "Editable: Follow Up Time for Movement"
                    };
                    synchroGridRow.CellUpdateStyle += new SynchroGridUpdateStyleEventHandler(this.DisableTFTC);
                    break;
                case eSigningRow.rowVolCap:
                    synchroGridRow = new TextSynchroGridRow
                    {
                        FieldName = "VolCap",
                        IsReadOnly = true,
                        Foreground = (this.Resources["SynchroDataBlueColor"] as System.Windows.Media.Brush),
                        RowLabel = "Volume to Capacity Ratio",
                        RowTooltip = "Read-only: Volume to Capacity Ratio"
                    };
                    // Computed read-only text rows pair an enable handler with
                    // ErrorTextValueValid, so the "Error" and "Err" markers show as invalid cells.
                    synchroGridRow.CellUpdateStyle += new SynchroGridUpdateStyleEventHandler(this.DisableVolCap);
                    synchroGridRow.CellValueValid += new SynchroGridValueValidEventHandler(this.ErrorTextValueValid);
                    break;
                case eSigningRow.rowControlDelay:
                    synchroGridRow = new TextSynchroGridRow
                    {
                        FieldName = "ControlDelay",
                        IsReadOnly = true,
                        Foreground = (this.Resources["SynchroDataBlueColor"] as System.Windows.Media.Brush),
                        RowLabel = "Control Delay (s)",
                        RowTooltip = "Read-only: Control or Signal Delay calculated using Percentile Delay Method"
                    };
                    synchroGridRow.CellUpdateStyle += new SynchroGridUpdateStyleEventHandler(this.DisableDelayLOS);
                    synchroGridRow.CellValueValid += new SynchroGridValueValidEventHandler(this.ErrorTextValueValid);
                    break;
                case eSigningRow.rowLOS:
                    synchroGridRow = new DecimalSynchroGridRow
                    {
                        FieldName = "LOS",
                        IsReadOnly = true,
                        Foreground = (this.Resources["SynchroDataBlueColor"] as System.Windows.Media.Brush),
                        MinValue = 20,
                        MaxValue = 90,
                        DecimalPlaces = 2,
                        RowLabel = "Level of Service",
                        RowTooltip = "Read-only: Level of Service for Lane Group (A to F)"
                    };
                    // Control delay and level of service share the DisableDelayLOS handler.
                    synchroGridRow.CellUpdateStyle += new SynchroGridUpdateStyleEventHandler(this.DisableDelayLOS);
                    break;
                case eSigningRow.rowQueue95:
                    synchroGridRow = new TextSynchroGridRow
                    {
                        FieldName = "Queue95",
                        IsReadOnly = true,
                        Foreground = (this.Resources["SynchroDataBlueColor"] as System.Windows.Media.Brush),
                        RowLabel = "Queue Length 95th " + text,
                        RowTooltip = "Read-only: Queue Length 95th Percentile " + text
                    };
                    synchroGridRow.CellUpdateStyle += new SynchroGridUpdateStyleEventHandler(this.DisableQueue95);
                    synchroGridRow.CellValueValid += new SynchroGridValueValidEventHandler(this.ErrorTextValueValid);
                    break;
                case eSigningRow.rowAppDelay:
                    synchroGridRow = new TextSynchroGridRow
                    {
                        FieldName = "AppDelay",
                        Foreground = (this.Resources["SynchroDataBlueColor"] as System.Windows.Media.Brush),
                        IsReadOnly = true,
                        RowLabel = "Approach Delay (s)",
                        RowTooltip = "Read-only: Average delay per vehicle for approach."
                    };
                    synchroGridRow.CellUpdateStyle += new SynchroGridUpdateStyleEventHandler(this.DisableAppDelay);
                    synchroGridRow.CellValueValid += new SynchroGridValueValidEventHandler(this.ErrorTextValueValid);
                    break;
                case eSigningRow.rowExitLanes:
                    synchroGridRow = new NumberSynchroGridRow
                    {
                        FieldName = "ExitLanes",
                        MinValue = 1,
                        MaxValue = 3,
                        RowLabel = "Max Exit Lanes",
                        RowTooltip = "Editable: Maximum number of exit lanes"
                    };
                    // Maximum exit lanes is limited to 1 to 3 and uses the not-circle variant of
                    // the prime-direction check.
                    synchroGridRow.CellUpdateStyle += new SynchroGridUpdateStyleEventHandler(this.DisableIfNodeNullOrNotPrimeDirNotCircle);
                    break;
                default:
                    synchroGridRow = null;
                    break;
            }
            this.PropertyGrid.Rows.Add(synchroGridRow);
        }
    }

    /// <summary>
    /// Every Disable handler follows this pattern. It casts the column data to SigningViewModel and
    /// asks its EventHandler. The returned value goes straight into IsEnabled, so true means
    /// enabled whatever the method name says.
    /// </summary>
    protected void DisableIfNodeNullOrNotPrimeDir(object sender, SynchroGridUpdateStyleEventArgs e)
    {
        SigningViewModel columnData = e.ColumnData as SigningViewModel;
        e.IsEnabled = columnData.EventHandler.DisableIfSignalOrNotPrimeDir();
    }

    protected void DisableIfNodeNullOrNotPrimeDirNotCircle(object sender, SynchroGridUpdateStyleEventArgs e)
    {
        SigningViewModel columnData = e.ColumnData as SigningViewModel;
        e.IsEnabled = columnData.EventHandler.DisableIfSignalOrNotPrimeDirNotCircle();
    }

    protected void DisableIfNodeNullOrNotPrimeDirCircle(object sender, SynchroGridUpdateStyleEventArgs e)
    {
        SigningViewModel columnData = e.ColumnData as SigningViewModel;
        e.IsEnabled = columnData.EventHandler.DisableIfSignalOrNotPrimeDirCircle();
    }

    protected void DisableVolCap(object sender, SynchroGridUpdateStyleEventArgs e)
    {
        SigningViewModel columnData = e.ColumnData as SigningViewModel;
        e.IsEnabled = columnData.EventHandler.DisableVolCap();
    }

    protected void DisableAppDelay(object sender, SynchroGridUpdateStyleEventArgs e)
    {
        SigningViewModel columnData = e.ColumnData as SigningViewModel;
        e.IsEnabled = columnData.EventHandler.DisableAppDelay();
    }


    protected void DisableAppLOS(object sender, SynchroGridUpdateStyleEventArgs e)
    {
        SigningViewModel columnData = e.ColumnData as SigningViewModel;
        e.IsEnabled = columnData.EventHandler.DisableAppLOS();
    }

    protected void DisableTFTC(object sender, SynchroGridUpdateStyleEventArgs e)
    {
        SigningViewModel columnData = e.ColumnData as SigningViewModel;
        e.IsEnabled = columnData.EventHandler.DisableTFTC();
    }

    protected void DisableQueue95(object sender, SynchroGridUpdateStyleEventArgs e)
    {
        SigningViewModel columnData = e.ColumnData as SigningViewModel;
        e.IsEnabled = columnData.EventHandler.DisableQueue95();
    }

    protected void DisableDelayLOS(object sender, SynchroGridUpdateStyleEventArgs e)
    {
        SigningViewModel columnData = e.ColumnData as SigningViewModel;
        e.IsEnabled = columnData.EventHandler.DisableDelayLOS();
    }

    /// <summary>
    /// Matches the SetupColumnsFormType given to the view model in FormCreate.
    /// </summary>
    protected override eChildWindow PropFormType()
    {
        return eChildWindow.cwSigning;
    }

    /// <summary>
    /// Recalculates after any change. Natural cycles and network measures are computed for this
    /// node first, then the HCM unsignalized calculation runs. The resulting UNS_IntType picks a
    /// red status message and sets PropFormError for too many legs, invalid sign control or too
    /// many lanes. Any other type leaves PropFormError false, as reset on entry.
    /// </summary>
    public override void DataChanged(object sender, PropertyChangedEventArgs e)
    {
        CoreNode coreNode = this.PropFormProject.ActiveNetwork.NetNode(this.PropFormNodeId);
        this.PropFormError = false;
        // These two calls sit outside the try block, so an exception from them goes to the caller
        // instead of the form's reporter.
        this.PropFormProject.ActiveNetwork.CalcNatCycs(this.PropFormNodeId);
        this.PropFormProject.ActiveNetwork.CalcNetMOEs(this.PropFormNodeId);
        try
        {
            SynMainFrmModel.frmSynchroMain.DoClearCoords();
            // The cast to CoreUnsig throws for any other node kind. That exception is caught below
            // and reported, and the method then goes on.
            SynUnsignalCalcHelper.PerformHCMCalc((CoreUnsig)coreNode);
            switch (((CoreUnsig)coreNode).UNS_IntType)
            {
                case eUnsigType.uTooMany:
                    SynMainFrmModel.frmSynchroMain.SetStatus("Too many legs for unsignalized analysis.", ColorExtensions.ColorToInt(System.Windows.Media.Colors.Red));
                    this.PropFormError = true;
                    break;
                case eUnsigType.uInvalidSign:
                    SynMainFrmModel.frmSynchroMain.SetStatus("Invalid sign control for unsignalized analysis.", ColorExtensions.ColorToInt(System.Windows.Media.Colors.Red));
                    this.PropFormError = true;
                    break;
                case eUnsigType.uTooManyLanes:
                    SynMainFrmModel.frmSynchroMain.SetStatus("Too many lanes for unsignalized analysis.", ColorExtensions.ColorToInt(System.Windows.Media.Colors.Red));
                    this.PropFormError = true;
                    break;
            }
        }
        #region exception
        catch (Exception ex)
        {
            CommonExceptions.PrepareAndRaiseException(
                SynchroDesktopSession.ProjectModel,
                ex.Message,
                "SynSigningFrm.DataChanged",
                TExceptionLevel.elError,
                "Main");
        }
        #endregion
        // The child node window is refreshed with this node id only while it is shown, which is
        // while no approach is selected.
        if (this.nodewnd.Visibility == Visibility.Visible)
        {
            this.nodewnd.SetLocalI(this.PropFormNodeId);
            this.nodewnd.UpdateData();
        }
        // The integrity check runs after every recalculation, whether or not an error status was
        // set above.
        SynchroDesktopSession.ProjectModel.TIAIntegrityThreadModel.TIAIntegrityCheck(this.PropFormProject.ActiveNetwork);
    }

    /// <summary>
    /// Loads columns for the current node, then rebuilds rows only when the option or unit system
    /// changed since the last build. Otherwise the existing rows and their handlers are kept.
    /// </summary>
    public override void UpdateData()
    {
        try
        {
            PropertyFormViewModel.SetupColumns(this.PropFormProject.ActiveNetwork.NetNode(this.PropFormNodeId));
            if (this.currentOption != FindCurrentOption() || this.bMetric != this.PropFormProject.ActiveNetwork.mIsMetric)
            {
                this.SetSigningFormRows();
            }
        }
        #region exception
        catch (Exception ex)
        {
            CommonExceptions.PrepareAndRaiseException(
                SynchroDesktopSession.ProjectModel,
                ex.Message,
                "SynSigningFrm.UpdateData",
                TExceptionLevel.elError,
                "Main");
        }
        #endregion
        // Runs even when the block above failed. DataChanged gets null event arguments and only
        // uses the node id, so results are recomputed before the grid is rebound.
        this.DataChanged(this, null);
        // The grid is rebound to the view model's item and group sources and then its cell styles
        // are refreshed, so the enable handlers run against the fresh values.
        this.PropertyGrid.ItemsSource = base.PropertyFormViewModel.ItemsSource;
        this.PropertyGrid.GroupItemsSource = PropertyFormViewModel.GroupItemsSource;
        this.PropertyFormViewModel.Refresh();
        this.PropertyGrid.RefreshCellStyles();
        // The active cell is reset to the current one only when the grid already has focus.
        if (this.PropertyGrid.IsFocused)
        {
            this.SetActiveCellToCurrent(false);
        }
    }

    /// <summary>
    /// Ctrl+Enter saves and consumes the key. Plain Enter is forwarded to the base handler as Tab,
    /// so it moves to the next cell. F9 moves focus from the grid to the child window's sheet when
    /// that window is shown, and from elsewhere into the grid. F9 and every other key are then
    /// forwarded unchanged.
    /// </summary>
    public override void FormKeyDown(object Sender, KeyEventArgs e)
    {
        Key key = e.Key;
        Key key2 = e.Key;
        if (key2 != Key.Return)
        {
            if (key2 == Key.F9)
            {
                if (this.PropertyGrid.IsFocused)
                {
                    if (this.nodewnd.Visibility == Visibility.Visible)
                    {

                        this.nodewnd.GetPropSheet().Focus();
                    }
                }
                else
                {
                    this.PropertyGrid.Focus();
                }
            }
        }
        else
        {
            if (Keyboard.Modifiers.HasFlag(ModifierKeys.Control))
            {
                this.SaveData();
                e.Handled = true;
                return;
            }
            key = Key.Tab;
        }
        // New event arguments are built so the substituted key reaches the base handler; Handled
        // set on that new object does not change e.
        base.FormKeyDown(Sender, new KeyEventArgs(e.KeyboardDevice, e.InputSource, e.Timestamp, key));
    }

    public void FormResize(object Sender)
    {
    }

    /// <summary>
    /// Returns at once while the node id is 0. Otherwise the base saves the grid, and the child
    /// node window saves as well when it is visible.
    /// </summary>
    public override void SaveData()
    {
        if (this.PropFormNodeId == 0)
        {
            return;
        }
        base.SaveData();
        if (this.nodewnd.Visibility == Visibility.Visible)
        {
            this.nodewnd.SaveData();
        }
    }

    /// <summary>
    /// An approach id above 0 hides the child node window and gives the grid a left margin of 10.
    /// Zero or a negative id shows the window with a left margin of 0, and the other margins are
    /// kept. Visibility is set before the base call, so any work the base does already sees it. The
    /// method returns an empty string.
    /// </summary>
    public override string SetNodeApproachProject(int node_id, int approach_id, SynProject project)
    {
        string result = string.Empty;
        if (approach_id > 0)
        {
            this.nodewnd.Visibility = Visibility.Collapsed;
            PropertyGrid.Margin = new Thickness(10, PropertyGrid.Margin.Top, PropertyGrid.Margin.Right, PropertyGrid.Margin.Bottom);
        }
        else
        {
            this.nodewnd.Visibility = Visibility.Visible;
            PropertyGrid.Margin = new Thickness(0, PropertyGrid.Margin.Top, PropertyGrid.Margin.Right, PropertyGrid.Margin.Bottom);
        }
        base.SetNodeApproachProject(node_id, approach_id, project);
        return result;
    }
}
