namespace SynchroStudio.Synchro.Views;

using Microsoft.Win32;
using SynchroStudio.Common;
using SynchroStudio.Common.SupportClasses;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Synchro;
using SynchroStudioCore.Synchro.Constants;
using SynchroStudioCore.Synchro.Models.Optimization;
using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

public class TOptCycleWnd : Window, IComponentConnector {
    internal bool mOptCycleWndOptSequence;
    internal int mOptCycleWndMinCyc;
    internal int mOptCycleWndMaxCyc;
    internal int mOptCycleWndIncrCyc;
    internal int mOptCycleWndOffsetDetail;
    internal int mAllowUnCoordFactor;
    internal SynchroStudioCore.Synchro.TSNetwork mOptCycleWndNet;
    internal string mOptCycleWndCurZone = string.Empty;
    internal Label Label13;
    internal Label Label12;
    internal Label Label9;
    internal Label Label10;
    internal Label Label11;
    internal Label Label1;
    internal GroupBox Frame3D3;
    internal RadioButton ZoneRad;
    internal RadioButton NetRad;
    internal ComboBox ZoneList;
    internal Button Return;
    internal TRangeEdit MinCycle;
    internal TRangeEdit MaxCycle;
    internal TRangeEdit IncrCycle;
    internal ComboBox UnCoordBox;
    internal CheckBox HalfChk;
    internal Button ManualBtn;
    internal CheckBox PreserveChk;
    internal ComboBox OffsetOpts;
    internal Button Button1;
    internal CheckBox Sequence;
    internal GroupBox Frame3DW;
    internal RadioButton optNoWeight;
    internal RadioButton optRefPhase;
    internal RadioButton optPhaseWeight;
    internal TextBox edtRefPhase;
    internal GroupBox gbTimingFile;
    internal CheckBox cbWriteTiming;
    internal TextBox leTimingFile;
    internal Button btnBrowse;
    internal TextBox lePlan;
    private bool _contentLoaded;

    public TOptCycleWnd() {
        this.InitializeComponent();
    }

    public void ManualBtnClick(object Sender, RoutedEventArgs e) {
        SynchroDesktopSession.ProjectModel.DatabaseSynOpt.SetTimeStamp();
        if (SynchroDesktopSession.ProjectModel.DatabaseSynOpt.WriteTiming) {
            if (this.leTimingFile.Text.Trim() == string.Empty) {
                MessageBox.Show("Timing file name required.");
                this.leTimingFile.Focus();
                return;
            }

            if (SynchroDesktopSession.ProjectModel.DatabaseSynOpt.Plan.Trim() == string.Empty) {
                MessageBox.Show("Timing plan name required.");
                this.lePlan.Focus();
                return;
            }

            if (File.Exists(this.leTimingFile.Text)) {
                var YesResult = MessageBox.Show("Delete existing timing file?", "Warning", MessageBoxButton.YesNoCancel, MessageBoxImage.Exclamation);
                if (YesResult == MessageBoxResult.Cancel) {
                    this.leTimingFile.SelectAll();
                    this.leTimingFile.Focus();
                    return;
                }

                if (YesResult == MessageBoxResult.Yes) {
                    DelphiFunctions.DeleteFile(this.leTimingFile.Text);
                }
            }
        }

        this.SaveCtls();
        if (this.mAllowUnCoordFactor == 0) {
            if (this.mOptCycleWndNet.CheckMinCycleOptimizationRequirement(this.mOptCycleWndMinCyc, this.mOptCycleWndCurZone)) {
                var result = MessageBox.Show("\"Never Uncoordinate\" was selected, however, one or more nodes have a minimum cycle length that exceeds the minimum optimization cycle." +
                    Environment.NewLine + "Some nodes may be set to \"Uncoordinated\". Would you like to continue?", "Node type conversion", MessageBoxButton.YesNo, MessageBoxImage.Exclamation);
                if (result == MessageBoxResult.No) {
                    return;
                }
            }
        }

        try {
            SynchroDesktopSession.ProjectModel.DatabaseSynOpt.TimingFile = this.leTimingFile.Text;
            this.OptimizeCycles(Sender == this.ManualBtn);
        }
        catch (Exception ex) {
            CommonExceptions.PrepareAndRaiseException(SynchroDesktopSession.ProjectModel, ex.Message, "TOptCycleWnd.ManualBtnClick", TExceptionLevel.exLocal, "Main");
        }
    }

    public void optNoWeightClick(object Sender, RoutedEventArgs e) {
        this.edtRefPhase.Text = string.Empty;
    }

    public void optPhaseWeightClick(object Sender, RoutedEventArgs e) {
        this.edtRefPhase.Text = string.Empty;
    }

    public void edtRefPhaseExit(object Sender, RoutedEventArgs e) {
        var iRefPhase = 0.0;
        iRefPhase = DelphiFunctions.StrToFloatDef(this.edtRefPhase.Text, 0.0);
        if (iRefPhase < 0.1) {
            this.edtRefPhase.Text = "0.1";
        }
        else if (iRefPhase > 5.0) {
            this.edtRefPhase.Text = "5.0";
        }

        if (this.edtRefPhase.Text.Length == 1) {
            this.edtRefPhase.Text = this.edtRefPhase.Text + ".0";
        }
        else if (this.edtRefPhase.Text.Substring(this.edtRefPhase.Text.Length - 1) == ".") {
            this.edtRefPhase.Text = this.edtRefPhase.Text + "0";
        }
    }

    public void edtRefPhaseClick(object Sender, RoutedEventArgs e) {
        this.optRefPhase.IsChecked = true;
    }

    public void optRefPhaseClick(object Sender, RoutedEventArgs e) {
        this.edtRefPhase.Text = "1.0";
    }

    public void btnBrowseClick(object Sender, RoutedEventArgs e) {
        this.leTimingFile.Text = SynOptDialogs.GetTimingFile(this.leTimingFile.Text);
    }

    public void cbWriteTimingClick(object Sender, RoutedEventArgs e) {
        this.UpdateWriteTiming();
    }

    /// <summary>makes controls writable, update data</summary>
    private void UpdateWriteTiming() {
        var Path = String.Empty;
        var Root = String.Empty;
        this.leTimingFile.IsEnabled = this.cbWriteTiming.IsChecked.Value;
        this.lePlan.IsEnabled = this.cbWriteTiming.IsChecked.Value;
        this.btnBrowse.IsEnabled = this.cbWriteTiming.IsChecked.Value;
        SynOptDialogs.GetFilename(this.leTimingFile.Text, "Timing", ref Root, ref Path);
        this.leTimingFile.Text = Root + Path;
        this.lePlan.Text = SynchroDesktopSession.ProjectModel.DatabaseSynOpt.Plan;
        SynchroDesktopSession.ProjectModel.DatabaseSynOpt.WriteTiming = this.cbWriteTiming.IsChecked.Value;
        if (!this.cbWriteTiming.IsChecked.GetValueOrDefault()) {
            SynchroDesktopSession.ProjectModel.DatabaseSynOpt.Plan = string.Empty;
        }
        else {
            SynchroDesktopSession.ProjectModel.DatabaseSynOpt.Plan = "OptCycle";
            this.lePlan.Text = SynchroDesktopSession.ProjectModel.DatabaseSynOpt.Plan;
        }
    }

    public void lePlanExit(object Sender, RoutedEventArgs e) {
        SynchroDesktopSession.ProjectModel.DatabaseSynOpt.Plan = this.lePlan.Text;
    }

    private void SaveCtls() {
        RegistryKey iniFile = null;
        iniFile = Registry.CurrentUser.CreateSubKey(SynConstants.INISect).CreateSubKey("CycleOpt60", true);

        this.mOptCycleWndMaxCyc = this.MaxCycle.OutputValue;
        this.mOptCycleWndMinCyc = this.MinCycle.OutputValue;
        this.mOptCycleWndIncrCyc = this.IncrCycle.OutputValue;
        this.mOptCycleWndOffsetDetail = this.OffsetOpts.SelectedIndex;
        this.mOptCycleWndOptSequence = this.Sequence.IsChecked.Value;
        switch (this.UnCoordBox.SelectedIndex) {
            case 0:
                this.mAllowUnCoordFactor = 0;
                break;
            case 1:
                this.mAllowUnCoordFactor = 30;
                break;
            case 2:
                this.mAllowUnCoordFactor = 50;
                break;
            default:
                this.mAllowUnCoordFactor = 70;
                break;
        }

        if (iniFile == null) {
            iniFile = Registry.CurrentUser.CreateSubKey(SynConstants.INISect).CreateSubKey("CycleOpt60", true);
        }

        iniFile.SetValue("MaxCyc", this.mOptCycleWndMaxCyc);
        iniFile.SetValue("MinCyc", this.mOptCycleWndMinCyc);
        iniFile.SetValue("Incr", this.mOptCycleWndIncrCyc);
        iniFile.SetValue("Uncoord", this.UnCoordBox.SelectedIndex);
        iniFile.SetValue("Half", this.HalfChk.IsChecked.Value);
        iniFile.SetValue("Preserve", this.PreserveChk.IsChecked.Value);
        iniFile.SetValue("offsets", this.OffsetOpts.SelectedIndex);
        iniFile.SetValue("Sequence", this.Sequence.IsChecked.Value);
        if (this.ZoneRad.IsChecked.GetValueOrDefault()) {
            this.mOptCycleWndCurZone = this.ZoneList.Text;
        }
        else {
            this.mOptCycleWndCurZone = "%any%";
        }

        if (this.ZoneRad.IsChecked.GetValueOrDefault()) {
            this.mOptCycleWndNet.mNetworkCurZone = this.ZoneList.Text;
        }
        else {
            this.mOptCycleWndNet.mNetworkCurZone = string.Empty;
        }

        if (this.optNoWeight.IsChecked.GetValueOrDefault()) {
            iniFile.SetValue("optNoWeight", Convert.ToInt32(this.optNoWeight.Tag));
        }
        else {
            iniFile.SetValue("optNoWeight", 0);
        }

        if (this.optRefPhase.IsChecked.GetValueOrDefault()) {
            iniFile.SetValue("optRefPhase", Convert.ToInt32(this.optRefPhase.Tag));
        }
        else {
            iniFile.SetValue("optRefPhase", 0);
        }

        if (this.optPhaseWeight.IsChecked.GetValueOrDefault()) {
            iniFile.SetValue("optPhaseWeight", Convert.ToInt32(this.optPhaseWeight.Tag));
        }
        else {
            iniFile.SetValue("optPhaseWeight", 0);
        }

        iniFile.SetValue("edtRefPhase", this.edtRefPhase.Text);
        iniFile = null;
    }

    private void OptimizeCycles(bool bManual) {
        var at_net = new TNetNodesTimePlans();
        at_net.Assign(this.mOptCycleWndNet);
        var currentNetwork = this.mOptCycleWndNet;
        var data = new OptimizeCyclesData() {
            IsHalfChk = this.HalfChk.IsChecked.GetValueOrDefault(),
            IsPreserveChk = this.PreserveChk.IsChecked.GetValueOrDefault(),
            IsManual = bManual,
            CyclesOptInfos = (TCicleOptimizationMOEInfo[])Array.CreateInstance(typeof(TCicleOptimizationMOEInfo), 0),
            OptimizedNetTimePlans = (TNetNodesTimePlans[])Array.CreateInstance(typeof(TNetNodesTimePlans), 0),
            NodesMoeType = (SIM_NodeMOEType[])Array.CreateInstance(typeof(SIM_NodeMOEType), GrapHelpUnitUnit.MAX_NODE_ID + 1),
            TimePlansBackup = at_net,
            Iteration = 0,
            MaxIterations = 0,
            OptCycleWndMinCyc = this.mOptCycleWndMinCyc,
            OptCycleWndMaxCyc = this.mOptCycleWndMaxCyc,
            OptCycleWndIncrCyc = this.mOptCycleWndIncrCyc,
            AllowUnCoordFactor = this.mAllowUnCoordFactor,
            OptCycleWndOffsetDetail = this.mOptCycleWndOffsetDetail,
            OptCycleWndCurZone = this.mOptCycleWndCurZone,
            OptCycleWndOptSequence = this.mOptCycleWndOptSequence,
        };

        if (CommonLicensingUnit.NotAllowedForVersionMessage(true)) {
            return;
        }

        try {
            if ((this.mOptCycleWndIncrCyc & 1) == 1) {
                if (this.HalfChk.IsChecked.Value) {
                    SynCustMessage.MessageDlgAsk("Cycle Length Optimizer will not evaluate odd numbered cycle lengths\nwhen half cycles are allowed.", TMsgDlgType.mtInformation, new SetOf<TMsgDlgBtn> { TMsgDlgBtn.mbOK }, 0, "OddHalf");
                }
            }

            var worker = new SynProgressWindow((sender, e) => {
                currentNetwork.OptimizeCycles(sender as BackgroundWorker,
                        data);
            });
            worker.Owner = Application.Current.MainWindow;

            SynchroDesktopSession.ProjectModel.ErrorLog.AddError("OptCycles", "Optimizing Cycle Length.");

            SynchroDesktopSession.ProjectModel.DatabaseSynOpt.InOpt = true;
            if (this.optNoWeight.IsChecked.GetValueOrDefault()) {
                SynchroDesktopSession.ProjectModel.DatabaseSynOpt.PhaseChoice = Convert.ToInt32(this.optNoWeight.Tag);
            }
            else if (this.optRefPhase.IsChecked.GetValueOrDefault()) {
                SynchroDesktopSession.ProjectModel.DatabaseSynOpt.Weight = DelphiFunctions.StrToIntDef(this.edtRefPhase.Text, 1) * GrapHelpUnitUnit.RefPhase10(this.edtRefPhase.Text);
                SynchroDesktopSession.ProjectModel.DatabaseSynOpt.PhaseChoice = Convert.ToInt32(this.optRefPhase.Tag);
            }
            else if (this.optPhaseWeight.IsChecked.GetValueOrDefault()) {
                SynchroDesktopSession.ProjectModel.DatabaseSynOpt.PhaseChoice = Convert.ToInt32(this.optPhaseWeight.Tag);
            }

            SynchroDesktopSession.ProjectModel.DatabaseSynOpt.Connect();
            SynchroDesktopSession.ProjectModel.DatabaseSynOpt.Clear();
            if (SynchroDesktopSession.ProjectModel.DatabaseSynOpt.WriteTiming) {
                SynchroDesktopSession.ProjectModel.DatabaseSynOpt.CreateTimingFile(currentNetwork, this.mOptCycleWndCurZone, SynDataListFrmUnit.DataAcc);
            }

            worker.RunInDialog();
        }
        finally {
            var at_cycle_MO_count = data.Iteration;
            currentNetwork.BeginTrans();
            currentNetwork.RestoreNetNodesTimePlans(at_net);
            currentNetwork.EndTrans();
            if (at_cycle_MO_count > 0) {
                var cycles_opt_infos = new TCicleOptimizationMOEInfo[at_cycle_MO_count];
                var a_plans = new TNetNodesTimePlans[at_cycle_MO_count];
                Array.Copy(data.CyclesOptInfos, cycles_opt_infos, at_cycle_MO_count);
                Array.Copy(data.OptimizedNetTimePlans, a_plans, at_cycle_MO_count);
                if (bManual) {
                    var CycleSelectWnd = new TCycleSelectWnd();
                    CycleSelectWnd.Owner = Application.Current.MainWindow;
                    if (CycleSelectWnd.Show(currentNetwork, cycles_opt_infos, a_plans, at_net, this.mOptCycleWndCurZone)) {
                        this.DialogResult = true;
                    }
                }
                else {
                    if (this.findCycle(currentNetwork, cycles_opt_infos, a_plans, at_net, this.mOptCycleWndCurZone)) {
                        this.DialogResult = true;
                    }
                }
            }

            for (int i = 0; i <= data.MaxIterations && i < data.CyclesOptInfos.Length && i < data.OptimizedNetTimePlans.Length; i++) {
                DelphiFunctions.FreeAndNil(ref data.CyclesOptInfos[i]);
                DelphiFunctions.FreeAndNil(ref data.OptimizedNetTimePlans[i]);
            }

            if (at_net != null) {
                DelphiFunctions.FreeAndNil(ref at_net);
            }

            var ErrorWindow = ErrorWindowReference.ErrorActivityLogWindow;
            ErrorWindow?.Activate();
            if (SynchroDesktopSession.ProjectModel.DatabaseSynOpt.WriteTiming) {
                SynchroDesktopSession.ProjectModel.DatabaseSynOpt.FreeTimingFile();
            }

            SynchroDesktopSession.ProjectModel.DatabaseSynOpt.InOpt = false;
        }

        SynMainFrmModel.frmSynchroMain.SetStatus(string.Empty);
    }

    private bool findCycle(SynchroStudioCore.Synchro.TSNetwork net,
                 TCicleOptimizationMOEInfo[] cycles_opt_infos,
                 TNetNodesTimePlans[] a_plans,
                 TNetNodesTimePlans a_orig,
                 string zones_scope) {
        bool bMemo = false;
        var IId = new int[GrapHelpUnitUnit.MAX_NODE_ID + 1];
        net.findCycle2(cycles_opt_infos, IId, zones_scope);
        var bAnyChanges = net.UpdatePlans(IId.Take(cycles_opt_infos[0].mCicleOptimizeZonesNumber).ToArray(), cycles_opt_infos, a_plans, zones_scope);
        var errorWindow = SynErrorMemoWnd.InitErrorCheckWindow(this, "Synchro Optimization: Errors and Warnings", "", true);
        var improvementOptWorker = new SynProgressWindow((sender, e) => {
            bMemo = net.ImprovementOpt(sender as BackgroundWorker, errorWindow.ErrorCheck, zones_scope, true);
        }) {
            Owner = Application.Current.MainWindow,
            Title = "Checking Phase Order Improvements"
        };
        improvementOptWorker.RunInDialog();

        if (bMemo)
            SynErrorMemoWnd.ErrorMemoWnd.Focus();
        return bAnyChanges;
    }

    public void Show(SynchroStudioCore.Synchro.TSNetwork a_net) {
        RegistryKey iniFile = null;
        this.mOptCycleWndNet = a_net;
        iniFile = Registry.CurrentUser.CreateSubKey(SynConstants.INISect).CreateSubKey("CycleOpt60");
        this.ZoneList.Items.SortDescriptions.Clear();
        NetworkUIExtensions.ListZones(this.mOptCycleWndNet, this.ZoneList);
        this.ZoneList.Items.SortDescriptions.Add(new SortDescription("", ListSortDirection.Ascending));
        this.ZoneList.Text = this.mOptCycleWndNet.mNetworkCurZone;
        if (this.mOptCycleWndNet.mNetworkCurZone != string.Empty) {
            this.ZoneRad.IsChecked = true;
        }
        else {
            this.NetRad.IsChecked = true;
        }

        this.MaxCycle.Value = (int)iniFile.GetValue("MaxCyc", 150);
        this.MinCycle.Value = (int)iniFile.GetValue("MinCyc", 50);
        this.IncrCycle.Value = (int)iniFile.GetValue("Incr", 10);
        this.UnCoordBox.SelectedIndex = (int)iniFile.GetValue("Uncoord", 2);
        this.HalfChk.IsChecked = DelphiFunctions.checkIfBool(iniFile.GetValue("Half", true).ToString());
        this.PreserveChk.IsChecked = DelphiFunctions.checkIfBool(iniFile.GetValue("Preserve", false).ToString());
        this.OffsetOpts.SelectedIndex = (int)iniFile.GetValue("offsets", 1);
        this.Sequence.IsChecked = DelphiFunctions.checkIfBool(iniFile.GetValue("Sequence", true).ToString());
        if ((int)iniFile.GetValue("optNoWeight", 0) == 1) {
            this.optNoWeight.IsChecked = true;
        }
        else if ((int)iniFile.GetValue("optRefPhase", 0) == 2) {
            this.optRefPhase.IsChecked = true;
        }
        else if ((int)iniFile.GetValue("optPhaseWeight", 0) == 3) {
            this.optPhaseWeight.IsChecked = true;
        }

        this.edtRefPhase.Text = (string)iniFile.GetValue("edtRefPhase", string.Empty);
        this.cbWriteTiming.IsChecked = true;
        this.UpdateWriteTiming();
        iniFile = null;
        this.ShowDialog();
        this.Close();
    }

    [DebuggerNonUserCode]
    [GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
    public void InitializeComponent() {
        if (this._contentLoaded) {
            return;
        }

        this._contentLoaded = true;
        var resourceLocater = new Uri("/SynchroStudio;component/synchro/views/synoptcyclesfrm.xaml", UriKind.Relative);
        Application.LoadComponent(this, resourceLocater);
    }

    [DebuggerNonUserCode]
    [GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
    internal Delegate _CreateDelegate(Type delegateType, string handler) {
        return Delegate.CreateDelegate(delegateType, this, handler);
    }

    [DebuggerNonUserCode]
    [GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
    [EditorBrowsable(EditorBrowsableState.Never)]
    void IComponentConnector.Connect(int connectionId, object target) {
        switch (connectionId) {
            case 1:
                this.Label13 = ((Label)(target));
                break;
            case 2:
                this.Label12 = ((Label)(target));
                break;
            case 3:
                this.Label9 = ((Label)(target));
                break;
            case 4:
                this.Label10 = ((Label)(target));
                break;
            case 5:
                this.Label11 = ((Label)(target));
                break;
            case 6:
                this.Label1 = ((Label)(target));
                break;
            case 7:
                this.Frame3D3 = ((GroupBox)(target));
                break;
            case 8:
                this.ZoneRad = ((RadioButton)(target));
                break;
            case 9:
                this.NetRad = ((RadioButton)(target));
                break;
            case 10:
                this.ZoneList = ((ComboBox)(target));
                break;
            case 11:
                this.Return = ((Button)(target));
                break;
            case 12:
                this.MinCycle = ((TRangeEdit)(target));
                break;
            case 13:
                this.MaxCycle = ((TRangeEdit)(target));
                break;
            case 14:
                this.IncrCycle = ((TRangeEdit)(target));
                break;
            case 15:
                this.UnCoordBox = ((ComboBox)(target));
                break;
            case 16:
                this.HalfChk = ((CheckBox)(target));
                break;
            case 17:
                this.ManualBtn = ((Button)(target));
                this.ManualBtn.Click += new RoutedEventHandler(this.ManualBtnClick);
                break;
            case 18:
                this.PreserveChk = ((CheckBox)(target));
                break;
            case 19:
                this.OffsetOpts = ((ComboBox)(target));
                break;
            case 20:
                this.Button1 = ((Button)(target));
                this.Button1.Click += new RoutedEventHandler(this.ManualBtnClick);
                break;
            case 21:
                this.Sequence = ((CheckBox)(target));
                break;
            case 22:
                this.Frame3DW = ((GroupBox)(target));
                break;
            case 23:
                this.optNoWeight = ((RadioButton)(target));
                this.optNoWeight.Click += new RoutedEventHandler(this.optNoWeightClick);
                break;
            case 24:
                this.optRefPhase = ((RadioButton)(target));
                this.optRefPhase.Click += new RoutedEventHandler(this.optRefPhaseClick);
                break;
            case 25:
                this.optPhaseWeight = ((RadioButton)(target));
                this.optPhaseWeight.Click += new RoutedEventHandler(this.optPhaseWeightClick);
                break;
            case 26:
                this.edtRefPhase = ((TextBox)(target));
                this.edtRefPhase.MouseUp += new System.Windows.Input.MouseButtonEventHandler(this.edtRefPhaseClick);
                this.edtRefPhase.LostFocus += new RoutedEventHandler(this.edtRefPhaseExit);
                break;
            case 27:
                this.gbTimingFile = ((GroupBox)(target));
                break;
            case 28:
                this.cbWriteTiming = ((CheckBox)(target));
                this.cbWriteTiming.Click += new RoutedEventHandler(this.cbWriteTimingClick);
                break;
            case 29:
                this.leTimingFile = ((TextBox)(target));
                break;
            case 30:
                this.btnBrowse = ((Button)(target));
                this.btnBrowse.Click += new RoutedEventHandler(this.btnBrowseClick);
                break;
            case 31:
                this.lePlan = ((TextBox)(target));
                this.lePlan.LostFocus += new RoutedEventHandler(this.lePlanExit);
                break;
            default:
                this._contentLoaded = true;
                break;
        }
    }
}
