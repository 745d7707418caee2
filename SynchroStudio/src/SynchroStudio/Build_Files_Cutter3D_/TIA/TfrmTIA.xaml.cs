using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media.Animation;
using System.Windows.Media.TextFormatting;
using System.Windows.Shapes;

using Microsoft.Extensions.DependencyInjection;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Docking;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Editors.Settings;
using DevExpress.Xpf.Grid;

using SynchroStudio.Common.SupportClasses;
using SynchroStudio.Common.UI;
using SynchroStudio.Common.UI.Controls;
using SynchroStudio.Synchro.Models;

using Synchro.TripGenerationData.Models;
using Synchro.TripGenerationData.Services;

using SynchroStudio.Synchro.Views.TIA;
using SynchroStudio.views.TIA;

using System.Windows.Threading;
using DevExpress.Xpf.Ribbon;
using DevExpress.XtraPrinting;
using DevExpress.XtraReports.UI;
namespace SynchroStudio.Synchro.Views.TIA
{
    public partial class TfrmTIA : System.Windows.Window, System.Windows.Markup.IComponentConnector
    {

        [System.Diagnostics.DebuggerNonUserCode()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target)
        {
            switch (connectionId)
            {
                case 1:
                    ((TfrmTIA)(target)).Closing += new System.ComponentModel.CancelEventHandler(this.FormCloseQuery);
                    ((TfrmTIA)(target)).KeyDown += new System.Windows.Input.KeyEventHandler(this.FormKeyDown);
                    ((TfrmTIA)(target)).Loaded += new System.Windows.RoutedEventHandler(this.FormCreate);
                    ((TfrmTIA)(target)).SizeChanged += new System.Windows.SizeChangedEventHandler(this.Window_SizeChanged);
                    ((TfrmTIA)(target)).Activated += new System.EventHandler(this.FormActivate);
                    ((TfrmTIA)(target)).PreviewMouseUp += new System.Windows.Input.MouseButtonEventHandler(this.Window_PreviewMouseUp);
                    ((TfrmTIA)(target)).PreviewMouseMove += new System.Windows.Input.MouseEventHandler(this.Window_PreviewMouseMove);
                    ((TfrmTIA)(target)).MouseWheel += new System.Windows.Input.MouseWheelEventHandler(this.FormMouseWheel);
                    return;
                case 2:
                    this.mainCanvas = ((System.Windows.Controls.Canvas)(target));
                    return;
                case 3:
                    this.TIATopPanel = ((System.Windows.Controls.DockPanel)(target));
                    return;
                case 4:
                    this.cboDevelopment = ((DevExpress.Xpf.Editors.ComboBoxEdit)(target));
                    this.cboDevelopment.EditValueChanged += new DevExpress.Xpf.Editors.EditValueChangedEventHandler(this.cboDevelopmentChange);
                    return;
                case 5:
                    this.dxDevelopments = ((SynchroStudio.Common.UI.Controls.ExtendedButton)(target));
                    return;
                case 6:
                    this.dxTGBarBtn = ((SynchroStudio.Common.UI.Controls.ExtendedButton)(target));
                    return;
                case 7:
                    this.dxODBarButton = ((SynchroStudio.Common.UI.Controls.ExtendedButton)(target));
                    return;
                case 8:
                    this.dxRoutingBarButton = ((SynchroStudio.Common.UI.Controls.ExtendedButton)(target));
                    return;
                case 9:
                    this.dxVolDistBarButton = ((SynchroStudio.Common.UI.Controls.ExtendedButton)(target));
                    return;
                case 10:
                    this.dxTripAssignBarButton = ((SynchroStudio.Common.UI.Controls.ExtendedButton)(target));
                    return;
                case 11:
                    this.btnHandTool = ((SynchroStudio.Common.UI.Controls.ExtendedButton)(target));
                    return;
                case 12:
                    this.ZoomInButton = ((SynchroStudio.Common.UI.Controls.ExtendedButton)(target));
                    return;
                case 13:
                    this.ZoomOutButton = ((SynchroStudio.Common.UI.Controls.ExtendedButton)(target));
                    return;
                case 14:
                    this.FitToScreenButton = ((SynchroStudio.Common.UI.Controls.ExtendedButton)(target));
                    return;
                case 15:
                    this.ZoomScaleButton = ((SynchroStudio.Common.UI.Controls.ExtendedButton)(target));
                    return;
                case 16:
                    this.ZoomWindowButton = ((SynchroStudio.Common.UI.Controls.ExtendedButton)(target));
                    return;
                case 17:
                    this.dxTIABarMgr = ((DevExpress.Xpf.Bars.BarManager)(target));
                    return;
                case 18:
                    this.PopupDragButton = ((DevExpress.Xpf.Bars.BarButtonItem)(target));
                    this.PopupDragButton.ItemClick += new DevExpress.Xpf.Bars.ItemClickEventHandler(this.HandToolClick);
                    return;
                case 19:
                    this.PopupZoomFitButton = ((DevExpress.Xpf.Bars.BarButtonItem)(target));
                    this.PopupZoomFitButton.ItemClick += new DevExpress.Xpf.Bars.ItemClickEventHandler(this.ZoomAllClick);
                    return;
                case 20:
                    this.PopupZoomScaleButton = ((DevExpress.Xpf.Bars.BarButtonItem)(target));
                    this.PopupZoomScaleButton.ItemClick += new DevExpress.Xpf.Bars.ItemClickEventHandler(this.ZoomScaleClick);
                    return;
                case 21:
                    this.PopupZoomWindowButton = ((DevExpress.Xpf.Bars.BarButtonItem)(target));
                    this.PopupZoomWindowButton.ItemClick += new DevExpress.Xpf.Bars.ItemClickEventHandler(this.ZoomWinClick);
                    return;
                case 22:
                    this.dxBarOriginClr = ((DevExpress.Xpf.Bars.BarSubItem)(target));
                    return;
                case 23:
                    this.dxBarCCOrigin = ((DevExpress.Xpf.Bars.BarEditItem)(target));
                    this.dxBarCCOrigin.EditValueChanged += new DevExpress.Xpf.Editors.EditValueChangedEventHandler(this.dxBarCCOriginChange);
                    return;
                case 24:
                    this.dxBarDrivewayClr = ((DevExpress.Xpf.Bars.BarSubItem)(target));
                    return;
                case 25:
                    this.dxBarRouteClr = ((DevExpress.Xpf.Bars.BarSubItem)(target));
                    return;
                case 26:
                    this.dxBarHighClr = ((DevExpress.Xpf.Bars.BarSubItem)(target));
                    return;
                case 27:
                    this.dxBarActiveClr = ((DevExpress.Xpf.Bars.BarSubItem)(target));
                    return;
                case 28:
                    this.dxBarInactiveClr = ((DevExpress.Xpf.Bars.BarSubItem)(target));
                    return;
                case 29:
                    this.dxBarCCDriveway = ((DevExpress.Xpf.Bars.BarEditItem)(target));
                    this.dxBarCCDriveway.EditValueChanged += new DevExpress.Xpf.Editors.EditValueChangedEventHandler(this.dxBarCCDrivewayChange);
                    return;
                case 30:
                    this.dxBarCCRoute = ((DevExpress.Xpf.Bars.BarEditItem)(target));
                    this.dxBarCCRoute.EditValueChanged += new DevExpress.Xpf.Editors.EditValueChangedEventHandler(this.dxBarCCRouteChange);
                    return;
                case 31:
                    this.dxBarCCHighLight = ((DevExpress.Xpf.Bars.BarEditItem)(target));
                    this.dxBarCCHighLight.EditValueChanged += new DevExpress.Xpf.Editors.EditValueChangedEventHandler(this.dxBarCCHighLightChange);
                    return;
                case 32:
                    this.dxBarCCActive = ((DevExpress.Xpf.Bars.BarEditItem)(target));
                    this.dxBarCCActive.EditValueChanged += new DevExpress.Xpf.Editors.EditValueChangedEventHandler(this.dxBarCCActiveChange);
                    return;
                case 33:
                    this.dxBarCCInactive = ((DevExpress.Xpf.Bars.BarEditItem)(target));
                    this.dxBarCCInactive.EditValueChanged += new DevExpress.Xpf.Editors.EditValueChangedEventHandler(this.dxBarCCInactiveChange);
                    return;
                case 34:
                    this.cxBarCBShowNode = ((DevExpress.Xpf.Bars.BarEditItem)(target));
                    this.cxBarCBShowNode.EditValueChanged += new DevExpress.Xpf.Editors.EditValueChangedEventHandler(this.cxBarCBShowNodePropertiesEditValueChanged);
                    return;
                case 35:
                    this.dxBarSeparator3 = ((DevExpress.Xpf.Bars.BarItemSeparator)(target));
                    return;
                case 36:
                    this.TIAActionsPopup = ((DevExpress.Xpf.Bars.PopupMenu)(target));
                    return;
                case 37:
                    this.ActionsButton = ((SynchroStudio.Common.UI.Controls.ExtendedButton)(target));
                    return;
                case 38:
                    this.TIAMapPopup = ((DevExpress.Xpf.Bars.PopupMenu)(target));
                    return;
                case 39:
                    this.MapSettingsButton = ((SynchroStudio.Common.UI.Controls.ExtendedButton)(target));
                    return;
                case 40:
                    this.btnSaveClose = ((SynchroStudio.Common.UI.Controls.ExtendedButton)(target));
                    return;
                case 41:
                    this.imgFinish2 = ((System.Windows.Controls.Image)(target));
                    return;
                case 42:
                    this.imgStart2 = ((System.Windows.Controls.Image)(target));
                    return;
                case 43:
                    this.MapPanel1 = ((SynchroStudio.Common.SupportClasses.TMapPanel6)(target));
                    return;
                case 44:
                    this.pnlTripGen = ((System.Windows.Controls.Border)(target));
                    return;
                case 45:
                    this.TripGenerationControl = ((SynTIATripGenerationOverlay)(target));
                    return;
                case 46:
                    this.pnlOrigin = ((System.Windows.Controls.Border)(target));
                    return;
                case 47:
                    ((System.Windows.Controls.DockPanel)(target)).MouseDown += new System.Windows.Input.MouseButtonEventHandler(this.PanelHeaderMouseDown);
                    return;
                case 48:
                    this.rdoOrigins = ((System.Windows.Controls.RadioButton)(target));
                    this.rdoOrigins.Checked += new System.Windows.RoutedEventHandler(this.rdoOriginsClick);
                    return;
                case 49:
                    this.rdoDriveways = ((System.Windows.Controls.RadioButton)(target));
                    this.rdoDriveways.Checked += new System.Windows.RoutedEventHandler(this.rdoDrivewaysClick);
                    return;
                case 50:
                    this.OriginsDrivewaysSelectCombo = ((DevExpress.Xpf.Editors.ComboBoxEdit)(target));
                    this.OriginsDrivewaysSelectCombo.EditValueChanged += new DevExpress.Xpf.Editors.EditValueChangedEventHandler(this.OriginsDrivewaysEditValueChanged);
                    return;
                case 51:
                    this.spdOriginDelete = ((SynchroStudio.Common.UI.Controls.ExtendedButton)(target));
                    return;
                case 52:
                    this.spdOriginClose = ((SynchroStudio.Common.UI.Controls.ExtendedButton)(target));
                    return;
                case 53:
                    this.OriginsDrivewaysGridBorder = ((System.Windows.Controls.Border)(target));
                    return;
                case 54:
                    this.pnlOriginMain = ((System.Windows.Controls.Grid)(target));
                    return;
                case 55:
                    this.dbgOrigins = ((DevExpress.Xpf.Grid.GridControl)(target));
                    this.dbgOrigins.SelectionChanged += new DevExpress.Xpf.Grid.GridSelectionChangedEventHandler(this.OriginsDrivewaysSelectionChanged);
                    return;
                case 56:
                    this.dbgOriginsDBTableView1 = ((DevExpress.Xpf.Grid.TableView)(target));
                    this.dbgOriginsDBTableView1.KeyUp += new System.Windows.Input.KeyEventHandler(this.dbgOriginsDBTableView1KeyUp);
                    this.dbgOriginsDBTableView1.DataSourceRefresh += new System.EventHandler<DevExpress.Xpf.Grid.DataSourceRefreshEventArgs>(this.dbgOriginsDBTableView1_DataSourceRefresh);
                    this.dbgOriginsDBTableView1.CellValueChanged += new DevExpress.Xpf.Grid.CellValueChangedEventHandler(this.dbgOriginsDBTableView1EditValueChanged);
                    this.dbgOriginsDBTableView1.CanSelectRow += new DevExpress.Xpf.Grid.CanSelectRowEventHandler(this.OriginsDrivewaysUserSelectRow);
                    this.dbgOriginsDBTableView1.CanUnselectRow += new DevExpress.Xpf.Grid.CanUnselectRowEventHandler(this.OriginsDrivewaysUserUnselectRow);
                    return;
                case 57:
                    this.dbgOriginsDBTableView1OriginID = ((DevExpress.Xpf.Grid.GridColumn)(target));
                    return;
                case 60:
                    this.dbgOriginsDBTableView1OriginDesc = ((DevExpress.Xpf.Grid.GridColumn)(target));
                    return;
                case 61:
                    this.dbgDriveways = ((DevExpress.Xpf.Grid.GridControl)(target));
                    this.dbgDriveways.SelectionChanged += new DevExpress.Xpf.Grid.GridSelectionChangedEventHandler(this.OriginsDrivewaysSelectionChanged);
                    return;
                case 62:
                    this.dbgDrivewaysDBTableView1 = ((DevExpress.Xpf.Grid.TableView)(target));
                    this.dbgDrivewaysDBTableView1.DataSourceRefresh += new System.EventHandler<DevExpress.Xpf.Grid.DataSourceRefreshEventArgs>(this.dbgDrivewaysDBTableView1_DataSourceRefresh);
                    this.dbgDrivewaysDBTableView1.CellValueChanged += new DevExpress.Xpf.Grid.CellValueChangedEventHandler(this.dbgDrivewaysDBTableView1EditValueChanged);
                    this.dbgDrivewaysDBTableView1.CanSelectRow += new DevExpress.Xpf.Grid.CanSelectRowEventHandler(this.OriginsDrivewaysUserSelectRow);
                    this.dbgDrivewaysDBTableView1.CanUnselectRow += new DevExpress.Xpf.Grid.CanUnselectRowEventHandler(this.OriginsDrivewaysUserUnselectRow);
                    return;
                case 63:
                    this.dbgDrivewaysDBTableView1DrivewayID = ((DevExpress.Xpf.Grid.GridColumn)(target));
                    return;
                case 66:
                    this.dbgDrivewaysDBTableView1DrivewayDesc = ((DevExpress.Xpf.Grid.GridColumn)(target));
                    return;
                case 67:
                    this.pnlRouting = ((System.Windows.Controls.Border)(target));
                    return;
                case 68:
                    ((System.Windows.Controls.DockPanel)(target)).MouseDown += new System.Windows.Input.MouseButtonEventHandler(this.PanelHeaderMouseDown);
                    return;
                case 69:
                    this.btnReCalc = ((SynchroStudio.Common.UI.Controls.ExtendedButton)(target));
                    return;
                case 70:
                    this.spdRtClose = ((SynchroStudio.Common.UI.Controls.ExtendedButton)(target));
                    return;
                case 71:
                    this.rdoQuickest = ((System.Windows.Controls.RadioButton)(target));
                    this.rdoQuickest.Checked += new System.Windows.RoutedEventHandler(this.rdoQuickestClick);
                    return;
                case 72:
                    this.rdoShortest = ((System.Windows.Controls.RadioButton)(target));
                    this.rdoShortest.Checked += new System.Windows.RoutedEventHandler(this.rdoShortestClick);
                    return;
                case 73:
                    this.InboundRoutingTab = ((System.Windows.Controls.CheckBox)(target));
                    this.InboundRoutingTab.Checked += new System.Windows.RoutedEventHandler(this.RoutingViewChanged);
                    return;
                case 74:
                    this.OutboundRoutingTab = ((System.Windows.Controls.CheckBox)(target));
                    this.OutboundRoutingTab.Checked += new System.Windows.RoutedEventHandler(this.RoutingViewChanged);
                    return;
                case 75:
                    this.RoutingGridBorder = ((System.Windows.Controls.Border)(target));
                    return;
                case 76:
                    this.dbgRouting = ((DevExpress.Xpf.Grid.GridControl)(target));
                    this.dbgRouting.CurrentItemChanged += new DevExpress.Xpf.Grid.CurrentItemChangedEventHandler(this.vwSharedFocusedRecordChanged);
                    return;
                case 77:
                    this.dbgRoutingDBTableView1 = ((DevExpress.Xpf.Grid.TableView)(target));
                    this.dbgRoutingDBTableView1.DataSourceRefresh += new System.EventHandler<DevExpress.Xpf.Grid.DataSourceRefreshEventArgs>(this.dbgRoutingDBTableView1_DataSourceRefresh);
                    this.dbgRoutingDBTableView1.CellValueChanging += new DevExpress.Xpf.Grid.CellValueChangedEventHandler(this.dbgRoutingDBTableView1Editing);
                    return;
                case 78:
                    this.dbgRoutingTableRouteNo = ((DevExpress.Xpf.Grid.GridColumn)(target));
                    return;
                case 79:
                    this.dbgRoutingTableOrigin = ((DevExpress.Xpf.Grid.GridColumn)(target));
                    return;
                case 80:
                    this.dbgRoutingTableDriveway = ((DevExpress.Xpf.Grid.GridColumn)(target));
                    return;
                case 81:
                    this.dbgRoutingTableRoute = ((DevExpress.Xpf.Grid.GridColumn)(target));
                    return;
                case 82:
                    this.dbgRoutingTableActions = ((DevExpress.Xpf.Grid.GridColumn)(target));
                    return;
                case 84:
                    this.pnlManual = ((System.Windows.Controls.DockPanel)(target));
                    return;
                case 85:
                    this.spbBack = ((SynchroStudio.Common.UI.Controls.ExtendedButton)(target));
                    return;
                case 86:
                    this.spdManualClose = ((SynchroStudio.Common.UI.Controls.ExtendedButton)(target));
                    return;
                case 87:
                    this.spbSaveRoute = ((SynchroStudio.Common.UI.Controls.ExtendedButton)(target));
                    return;
                case 88:
                    this.lblManual = ((System.Windows.Controls.Label)(target));
                    return;
                case 89:
                    this.ManualRoutesBorder = ((System.Windows.Controls.Border)(target));
                    return;
                case 90:
                    this.lbxManualRoutes = ((System.Windows.Controls.ListView)(target));
                    return;
                case 91:
                    this.pnlTripAssn = ((System.Windows.Controls.Border)(target));
                    return;
                case 92:
                    ((System.Windows.Controls.DockPanel)(target)).MouseDown += new System.Windows.Input.MouseButtonEventHandler(this.PanelHeaderMouseDown);
                    return;
                case 93:
                    this.spdTripAssnClose = ((SynchroStudio.Common.UI.Controls.ExtendedButton)(target));
                    return;
                case 94:
                    this.pnlScenarioManager = ((System.Windows.Controls.DockPanel)(target));
                    return;
                case 95:
                    this.pnlAssnSMLeft = ((System.Windows.Controls.StackPanel)(target));
                    this.pnlAssnSMLeft.GotFocus += new System.Windows.RoutedEventHandler(this.pnlAssnSMLeftEnter);
                    return;
                case 96:
                    this.lblFutScen = ((System.Windows.Controls.Label)(target));
                    return;
                case 97:
                    this.InfoImage = ((DevExpress.Xpf.Core.DXImage)(target));
                    this.InfoImage.MouseUp += new System.Windows.Input.MouseButtonEventHandler(this.InfoImageMouseUp);
                    return;
                case 98:
                    this.chkInclude = ((DevExpress.Xpf.Editors.CheckEdit)(target));
                    this.chkInclude.Checked += new System.Windows.RoutedEventHandler(this.chkIncludeClick);
                    this.chkInclude.Unchecked += new System.Windows.RoutedEventHandler(this.chkIncludeClick);
                    return;
                case 99:
                    this.CurrentSelectionPanel = ((System.Windows.Controls.StackPanel)(target));
                    return;
                case 100:
                    this.lblCurScen = ((System.Windows.Controls.Label)(target));
                    return;
                case 101:
                    this.lblCurSel = ((System.Windows.Controls.Label)(target));
                    return;
                case 102:
                    this.pnlScenarioBase = ((System.Windows.Controls.Grid)(target));
                    return;
                case 103:
                    this.lblRate = ((System.Windows.Controls.Label)(target));
                    return;
                case 104:
                    this.lblYear = ((System.Windows.Controls.Label)(target));
                    return;
                case 105:
                    this.rdoScen1 = ((SynchroStudio.Common.UI.Controls.ExtendedRadioButton)(target));
                    return;
                case 106:
                    this.edtG1 = ((SynchroStudio.Common.SupportClasses.TFloatEdit)(target));
                    return;
                case 107:
                    this.edtY1 = ((SynchroStudio.Common.SupportClasses.TFloatEdit)(target));
                    return;
                case 108:
                    this.rdoScen2 = ((SynchroStudio.Common.UI.Controls.ExtendedRadioButton)(target));
                    return;
                case 109:
                    this.edtG2 = ((SynchroStudio.Common.SupportClasses.TFloatEdit)(target));
                    return;
                case 110:
                    this.edtY2 = ((SynchroStudio.Common.SupportClasses.TFloatEdit)(target));
                    return;
                case 111:
                    this.rdoScen3 = ((SynchroStudio.Common.UI.Controls.ExtendedRadioButton)(target));
                    return;
                case 112:
                    this.edtG3 = ((SynchroStudio.Common.SupportClasses.TFloatEdit)(target));
                    return;
                case 113:
                    this.edtY3 = ((SynchroStudio.Common.SupportClasses.TFloatEdit)(target));
                    return;
                case 114:
                    this.rdoScen4 = ((SynchroStudio.Common.UI.Controls.ExtendedRadioButton)(target));
                    return;
                case 115:
                    this.edtG4 = ((SynchroStudio.Common.SupportClasses.TFloatEdit)(target));
                    return;
                case 116:
                    this.edtY4 = ((SynchroStudio.Common.SupportClasses.TFloatEdit)(target));
                    return;
                case 117:
                    this.pnlDevBase = ((System.Windows.Controls.DockPanel)(target));
                    return;
                case 118:
                    this.pnlDevBaseLabel = ((System.Windows.Controls.Canvas)(target));
                    return;
                case 119:
                    this.Label1 = ((System.Windows.Controls.Label)(target));
                    return;
                case 120:
                    this.TripAssignmentDevelopmentsBorder = ((System.Windows.Controls.Border)(target));
                    return;
                case 121:
                    this.dbgDev = ((DevExpress.Xpf.Grid.GridControl)(target));
                    this.dbgDev.SizeChanged += new System.Windows.SizeChangedEventHandler(this.dbgDevResize);
                    this.dbgDev.SelectedItemChanged += new DevExpress.Xpf.Grid.SelectedItemChangedEventHandler(this.dbgDevDBTableView1CellClick);
                    return;
                case 122:
                    this.dbgDevDBTableView1 = ((DevExpress.Xpf.Grid.TableView)(target));
                    this.dbgDevDBTableView1.CellValueChanging += new DevExpress.Xpf.Grid.CellValueChangedEventHandler(this.dbgDevDBTableView1Editing);
                    this.dbgDevDBTableView1.CellValueChanged += new DevExpress.Xpf.Grid.CellValueChangedEventHandler(this.dbgDevDBTableView1EditValueChanged);
                    this.dbgDevDBTableView1.DataSourceRefresh += new System.EventHandler<DevExpress.Xpf.Grid.DataSourceRefreshEventArgs>(this.dbgDevDBTableView1_DataSourceRefresh);
                    return;
                case 123:
                    this.dbgDevDBTableView1Name = ((DevExpress.Xpf.Grid.GridColumn)(target));
                    return;
                case 124:
                    this.dbgDevDBTableView1Include = ((DevExpress.Xpf.Grid.GridColumn)(target));
                    return;
                case 125:
                    this.dbgDevDBTableView1DevID = ((DevExpress.Xpf.Grid.GridColumn)(target));
                    return;
                case 126:
                    this.pnlSpacer = ((System.Windows.Controls.Canvas)(target));
                    return;
                case 127:
                    this.pnlPassByVolume = ((System.Windows.Controls.DockPanel)(target));
                    return;
                case 128:
                    this.lblPassByVolume = ((System.Windows.Controls.Label)(target));
                    return;
                case 129:
                    this.TripAssignmentPassByGridBorder = ((System.Windows.Controls.Border)(target));
                    return;
                case 130:
                    this.dbgPassByAssn = ((DevExpress.Xpf.Grid.GridControl)(target));
                    this.dbgPassByAssn.SizeChanged += new System.Windows.SizeChangedEventHandler(this.dbgPassByAssnResize);
                    return;
                case 131:
                    this.dbgPassByAssnDBTableView1 = ((DevExpress.Xpf.Grid.TableView)(target));
                    this.dbgPassByAssnDBTableView1.DataSourceRefresh += new System.EventHandler<DevExpress.Xpf.Grid.DataSourceRefreshEventArgs>(this.dbgPassByAssnDBTableView1_DataSourceRefresh);
                    return;
                case 132:
                    this.dbgPassByAssnDBTableView1RecID = ((DevExpress.Xpf.Grid.GridColumn)(target));
                    return;
                case 133:
                    this.dbgPassByAssnDBTableView1DrivewayID = ((DevExpress.Xpf.Grid.GridColumn)(target));
                    return;
                case 134:
                    this.dbgPassByAssnDBTableView1DevID = ((DevExpress.Xpf.Grid.GridColumn)(target));
                    return;
                case 135:
                    this.dbgPassByAssnDBTableView1NodeID = ((DevExpress.Xpf.Grid.GridColumn)(target));
                    return;
                case 136:
                    this.dbgPassByAssnDBTableView1ApprID = ((DevExpress.Xpf.Grid.GridColumn)(target));
                    return;
                case 137:
                    this.dbgPassByAssnDBTableView1DrivewayDesc = ((DevExpress.Xpf.Grid.GridColumn)(target));
                    return;
                case 138:
                    this.dbgPassByAssnDBTableView1Direction = ((DevExpress.Xpf.Grid.GridColumn)(target));
                    return;
                case 139:
                    this.dbgPassByAssnDBTableView1Volume = ((DevExpress.Xpf.Grid.GridColumn)(target));
                    return;
                case 140:
                    this.pnlAssnTop = ((System.Windows.Controls.Grid)(target));
                    return;
                case 141:
                    this.InboundTripAssignTab = ((System.Windows.Controls.CheckBox)(target));
                    this.InboundTripAssignTab.Checked += new System.Windows.RoutedEventHandler(this.TripAssignmentViewChanged);
                    return;
                case 142:
                    this.OutboundTripAssignTab = ((System.Windows.Controls.CheckBox)(target));
                    this.OutboundTripAssignTab.Checked += new System.Windows.RoutedEventHandler(this.TripAssignmentViewChanged);
                    return;
                case 143:
                    this.TripAssignmentGridsBorder = ((System.Windows.Controls.Border)(target));
                    return;
                case 144:
                    this.TripAssignInboundGridContainer = ((System.Windows.Controls.Grid)(target));
                    return;
                case 145:
                    this.grdTripAssnInbound = ((DevExpress.Xpf.Grid.GridControl)(target));
                    this.grdTripAssnInbound.CurrentItemChanged += new DevExpress.Xpf.Grid.CurrentItemChangedEventHandler(this.vwSharedFocusedRecordChanged);
                    return;
                case 146:
                    this.vwTripAssnInbound = ((DevExpress.Xpf.Grid.TableView)(target));
                    this.vwTripAssnInbound.DataSourceRefresh += new System.EventHandler<DevExpress.Xpf.Grid.DataSourceRefreshEventArgs>(this.vwTripAssnInbound_DataSourceRefresh);
                    return;
                case 147:
                    this.colTripAssnInboundRecID = ((DevExpress.Xpf.Grid.GridColumn)(target));
                    return;
                case 148:
                    this.colTripAssnInboundTIA_ID = ((DevExpress.Xpf.Grid.GridColumn)(target));
                    return;
                case 149:
                    this.colTripAssnInboundDevID = ((DevExpress.Xpf.Grid.GridColumn)(target));
                    return;
                case 150:
                    this.colTripAssnInboundRouteID = ((DevExpress.Xpf.Grid.GridColumn)(target));
                    return;
                case 151:
                    this.colTripAssnInboundOriginID = ((DevExpress.Xpf.Grid.GridColumn)(target));
                    return;
                case 152:
                    this.colTripAssnInboundDrivewayID = ((DevExpress.Xpf.Grid.GridColumn)(target));
                    return;
                case 153:
                    this.colTripAssnInboundRoute = ((DevExpress.Xpf.Grid.GridColumn)(target));
                    return;
                case 154:
                    this.colTripAssnInboundVolume = ((DevExpress.Xpf.Grid.GridColumn)(target));
                    return;
                case 155:
                    this.TripAssignOutboundGridContainer = ((System.Windows.Controls.Grid)(target));
                    return;
                case 156:
                    this.grdTripAssnOutbound = ((DevExpress.Xpf.Grid.GridControl)(target));
                    this.grdTripAssnOutbound.CurrentItemChanged += new DevExpress.Xpf.Grid.CurrentItemChangedEventHandler(this.vwSharedFocusedRecordChanged);
                    return;
                case 157:
                    this.vwTripAssnOutbound = ((DevExpress.Xpf.Grid.TableView)(target));
                    this.vwTripAssnOutbound.DataSourceRefresh += new System.EventHandler<DevExpress.Xpf.Grid.DataSourceRefreshEventArgs>(this.vwTripAssnOutbound_DataSourceRefresh);
                    return;
                case 158:
                    this.colTripAssnOutboundRecID = ((DevExpress.Xpf.Grid.GridColumn)(target));
                    return;
                case 159:
                    this.colTripAssnOutboundTIA_ID = ((DevExpress.Xpf.Grid.GridColumn)(target));
                    return;
                case 160:
                    this.colTripAssnOutboundDevID = ((DevExpress.Xpf.Grid.GridColumn)(target));
                    return;
                case 161:
                    this.colTripAssnOutboundRouteID = ((DevExpress.Xpf.Grid.GridColumn)(target));
                    return;
                case 162:
                    this.colTripAssnOutboundOriginID = ((DevExpress.Xpf.Grid.GridColumn)(target));
                    return;
                case 163:
                    this.colTripAssnOutboundDrivewayID = ((DevExpress.Xpf.Grid.GridColumn)(target));
                    return;
                case 164:
                    this.colTripAssnOutboundRoute = ((DevExpress.Xpf.Grid.GridColumn)(target));
                    return;
                case 165:
                    this.colTripAssnOutboundVolume = ((DevExpress.Xpf.Grid.GridColumn)(target));
                    return;
                case 166:
                    this.pnlTripDist = ((System.Windows.Controls.Border)(target));
                    return;
                case 167:
                    ((System.Windows.Controls.DockPanel)(target)).MouseDown += new System.Windows.Input.MouseButtonEventHandler(this.PanelHeaderMouseDown);
                    return;
                case 168:
                    this.btnRecalcDist = ((SynchroStudio.Common.UI.Controls.ExtendedButton)(target));
                    return;
                case 169:
                    this.spdTripDistClose = ((SynchroStudio.Common.UI.Controls.ExtendedButton)(target));
                    return;
                case 170:
                    this.pnlTripDistBottom = ((System.Windows.Controls.DockPanel)(target));
                    return;
                case 171:
                    this.pnlPassByText = ((System.Windows.Controls.StackPanel)(target));
                    return;
                case 172:
                    this.lblPBDist = ((System.Windows.Controls.Label)(target));
                    return;
                case 173:
                    this.rdoPBN = ((System.Windows.Controls.RadioButton)(target));
                    this.rdoPBN.Checked += new System.Windows.RoutedEventHandler(this.rdoPBNClick);
                    return;
                case 174:
                    this.rdoPBY = ((System.Windows.Controls.RadioButton)(target));
                    this.rdoPBY.Checked += new System.Windows.RoutedEventHandler(this.rdoPBYClick);
                    return;
                case 175:
                    this.PassBySeparator = ((System.Windows.Shapes.Rectangle)(target));
                    return;
                case 176:
                    this.dbgPassByPanel = ((System.Windows.Controls.Border)(target));
                    return;
                case 177:
                    this.lblTripDistPassByPercTotalError = ((System.Windows.Controls.Label)(target));
                    return;
                case 178:
                    this.dbgPassBy = ((DevExpress.Xpf.Grid.GridControl)(target));
                    this.dbgPassBy.SizeChanged += new System.Windows.SizeChangedEventHandler(this.dbgPassByResize);
                    return;
                case 179:
                    this.dbgPassByDBTableView1 = ((DevExpress.Xpf.Grid.TableView)(target));
                    this.dbgPassByDBTableView1.CellValueChanging += new DevExpress.Xpf.Grid.CellValueChangedEventHandler(this.dbgPassByDBTableView1Editing);
                    this.dbgPassByDBTableView1.DataSourceRefresh += new System.EventHandler<DevExpress.Xpf.Grid.DataSourceRefreshEventArgs>(this.dbgPassByDBTableView1_DataSourceRefresh);
                    this.dbgPassByDBTableView1.CellValueChanged += new DevExpress.Xpf.Grid.CellValueChangedEventHandler(this.dbgPassByDBTableView1EditValueChanged);
                    return;
                case 180:
                    this.dbgPassByPercInOutSummary = ((DevExpress.Xpf.Grid.GridSummaryItem)(target));
                    return;
                case 181:
                    this.dbgPassByDBTableView1DrivewayID = ((DevExpress.Xpf.Grid.GridColumn)(target));
                    return;
                case 182:
                    this.dbgPassByDBTableView1DevID = ((DevExpress.Xpf.Grid.GridColumn)(target));
                    return;
                case 183:
                    this.dbgPassByDBTableView1NodeID = ((DevExpress.Xpf.Grid.GridColumn)(target));
                    return;
                case 184:
                    this.dbgPassByDBTableView1ApprID = ((DevExpress.Xpf.Grid.GridColumn)(target));
                    return;
                case 185:
                    this.dbgPassByDBTableView1DrivewayDesc = ((DevExpress.Xpf.Grid.GridColumn)(target));
                    return;
                case 186:
                    this.dbgPassByDBTableView1Direction = ((DevExpress.Xpf.Grid.GridColumn)(target));
                    return;
                case 187:
                    this.dbgPassByDBTableView1PercInOut = ((DevExpress.Xpf.Grid.GridColumn)(target));
                    return;
                case 188:
                    this.dbgPassByDBTableView1Omit = ((DevExpress.Xpf.Grid.GridColumn)(target));
                    return;
                case 189:
                    this.dbgPassByDBTableView1RecID = ((DevExpress.Xpf.Grid.GridColumn)(target));
                    return;
                case 190:
                    this.pnlTripDistTop = ((System.Windows.Controls.Grid)(target));
                    return;
                case 191:
                    this.InboundTripDistTab = ((System.Windows.Controls.CheckBox)(target));
                    this.InboundTripDistTab.Checked += new System.Windows.RoutedEventHandler(this.TripDistributionViewChanged);
                    return;
                case 192:
                    this.OutboundTripDistTab = ((System.Windows.Controls.CheckBox)(target));
                    this.OutboundTripDistTab.Checked += new System.Windows.RoutedEventHandler(this.TripDistributionViewChanged);
                    return;
                case 193:
                    this.TripDistributionGridsBorder = ((System.Windows.Controls.Border)(target));
                    return;
                case 194:
                    this.TripDistInboundGridContainer = ((System.Windows.Controls.Grid)(target));
                    return;
                case 195:
                    this.lblTripDistInboundPercTotalError = ((System.Windows.Controls.Label)(target));
                    return;
                case 196:
                    this.grdTripDistInbound = ((DevExpress.Xpf.Grid.GridControl)(target));
                    this.grdTripDistInbound.CurrentItemChanged += new DevExpress.Xpf.Grid.CurrentItemChangedEventHandler(this.vwSharedFocusedRecordChanged);
                    return;
                case 197:
                    this.vwTripDistInbound = ((DevExpress.Xpf.Grid.TableView)(target));
                    this.vwTripDistInbound.CellValueChanging += new DevExpress.Xpf.Grid.CellValueChangedEventHandler(this.vwTripDistInboundEditing);
                    this.vwTripDistInbound.DataSourceRefresh += new System.EventHandler<DevExpress.Xpf.Grid.DataSourceRefreshEventArgs>(this.vwTripDistInbound_DataSourceRefresh);
                    this.vwTripDistInbound.CellValueChanged += new DevExpress.Xpf.Grid.CellValueChangedEventHandler(this.colTripDistSharedTripPercPropertiesEditValueChanged);
                    return;
                case 198:
                    this.grdTripDistInboundTripPercSummary = ((DevExpress.Xpf.Grid.GridSummaryItem)(target));
                    return;
                case 199:
                    this.colTripDistInboundRecID = ((DevExpress.Xpf.Grid.GridColumn)(target));
                    return;
                case 200:
                    this.colTripDistInboundTIA_ID = ((DevExpress.Xpf.Grid.GridColumn)(target));
                    return;
                case 201:
                    this.colTripDistInboundDevID = ((DevExpress.Xpf.Grid.GridColumn)(target));
                    return;
                case 202:
                    this.colTripDistInboundRouteID = ((DevExpress.Xpf.Grid.GridColumn)(target));
                    return;
                case 203:
                    this.colTripDistInboundOriginID = ((DevExpress.Xpf.Grid.GridColumn)(target));
                    return;
                case 204:
                    this.colTripDistInboundDrivewayID = ((DevExpress.Xpf.Grid.GridColumn)(target));
                    return;
                case 205:
                    this.colTripDistInboundRoute = ((DevExpress.Xpf.Grid.GridColumn)(target));
                    return;
                case 206:
                    this.colTripDistInboundTripPerc = ((DevExpress.Xpf.Grid.GridColumn)(target));
                    return;
                case 207:
                    this.TripDistOutboundGridContainer = ((System.Windows.Controls.Grid)(target));
                    return;
                case 208:
                    this.lblTripDistOutboundPercTotalError = ((System.Windows.Controls.Label)(target));
                    return;
                case 209:
                    this.grdTripDistOutbound = ((DevExpress.Xpf.Grid.GridControl)(target));
                    this.grdTripDistOutbound.CurrentItemChanged += new DevExpress.Xpf.Grid.CurrentItemChangedEventHandler(this.vwSharedFocusedRecordChanged);
                    return;
                case 210:
                    this.vwTripDistOutbound = ((DevExpress.Xpf.Grid.TableView)(target));
                    this.vwTripDistOutbound.CellValueChanging += new DevExpress.Xpf.Grid.CellValueChangedEventHandler(this.vwTripDistOutboundEditing);
                    this.vwTripDistOutbound.DataSourceRefresh += new System.EventHandler<DevExpress.Xpf.Grid.DataSourceRefreshEventArgs>(this.vwTripDistOutbound_DataSourceRefresh);
                    this.vwTripDistOutbound.CellValueChanged += new DevExpress.Xpf.Grid.CellValueChangedEventHandler(this.colTripDistSharedTripPercPropertiesEditValueChanged);
                    return;
                case 211:
                    this.grdTripDistOutboundTripPercSummary = ((DevExpress.Xpf.Grid.GridSummaryItem)(target));
                    return;
                case 212:
                    this.colTripDistOutboundRecID = ((DevExpress.Xpf.Grid.GridColumn)(target));
                    return;
                case 213:
                    this.colTripDistOutboundTIA_ID = ((DevExpress.Xpf.Grid.GridColumn)(target));
                    return;
                case 214:
                    this.colTripDistOutboundDevID = ((DevExpress.Xpf.Grid.GridColumn)(target));
                    return;
                case 215:
                    this.colTripDistOutboundRouteID = ((DevExpress.Xpf.Grid.GridColumn)(target));
                    return;
                case 216:
                    this.colTripDistOutboundOriginID = ((DevExpress.Xpf.Grid.GridColumn)(target));
                    return;
                case 217:
                    this.colTripDistOutboundDrivewayID = ((DevExpress.Xpf.Grid.GridColumn)(target));
                    return;
                case 218:
                    this.colTripDistOutboundRoute = ((DevExpress.Xpf.Grid.GridColumn)(target));
                    return;
                case 219:
                    this.colTripDistOutboundTripPerc = ((DevExpress.Xpf.Grid.GridColumn)(target));
                    return;
                case 220:
                    this.pnlManageDevelopments = ((System.Windows.Controls.Border)(target));
                    return;
                case 221:
                    this.ManageDevelopmentsControl = ((SynTIADevelopmentFrm)(target));
                    return;
                case 222:
                    this.InfoOverlay = ((System.Windows.Controls.Primitives.Popup)(target));
                    return;
            }
            this._contentLoaded = true;
        }
    }
}
