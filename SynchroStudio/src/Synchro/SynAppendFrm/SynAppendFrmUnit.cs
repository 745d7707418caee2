/*
 * Exports MOE rows and signal timing for a network, and defines actuated and virtual controller
 * classes. The TfrmAppend dialog lets the user pick a scope (one intersection, one zone or the
 * whole network), the output files and an MOE layout. Writing MOE runs DumpData, which builds one
 * comma-separated row per loaded lane group and passes each row to dmSynOpt. The chosen dmSynOpt
 * writer then produces the file. Writing timing builds a TTimingFile filtered by the same scope
 * and the plan name, and state is shared through OptBase statics (Plan, TimingFile, FilePrefixID,
 * WriteTiming) and the form's mInt and mZone fields, which FormShow reads to set defaults. The
 * virtual controller keeps per-channel states and copies them to and from history records through
 * one static record shared by all instances.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Input;
using AdditionalClasses;
using GrapHelpUnit;
using LinkLaneUnit;
using OptimizationBaseClass.OptimizationBaseClassUnit;
using SignalControllerUnit;
using SimCIActuateUnit;
using SimHistoryUnit;
using SimVirtualControllerDataUnit;
using SynApproachsUnit;
using SynDataCoreUnit;
using SynMOECalcUnit;
using SynNetworkSUnit;
using SynNodeSUnit;
using SynOptDM.SynOptDMUnit;
using SynTimePlansUnit;
using SynchroStudio.Models.V12.Core;
using TextDataUnit;
using static AdditionalClasses.DelphiFunctions;
using static CommonConstants.CommonConstantsUnit;
using static GrapHelpUnit.GrapHelpUnitUnit;
using static OptimizationBaseClass.OptimizationBaseClassUnit.OptBase;
using static SimVirtualControllerDataUnit.SimVirtualControllerDataUnitUnit;
using static SynMOECalcUnit.SynMOECalcUnitUnit;
using static SynVirtualControllerUnit.SynVirtualControllerUnitUnit;
using static TextDataUnit.TextDataUnitUnit;
using static System.IO.Path;
using static System.Math;
namespace SynAppendFrm
{
    public partial class TfrmAppend : Window
    {
        /// <summary>
        /// Selected intersection node id, where 0 means no single intersection is chosen. FormShow
        /// checks it first when picking the scope radio button, and choosing a zone resets it to 0.
        /// </summary>
        internal int mInt;
        /// <summary>
        /// Network behind the Net property; FormShow, the combo handlers and DumpData all
        /// dereference it, so it must be set before the window is shown.
        /// </summary>
        internal TSNetwork mNet;
        /// <summary>
        /// Selected zone name, where empty means no zone is chosen. Choosing an intersection clears
        /// it, so a zone and an intersection are never both set by the combo handlers.
        /// </summary>
        internal string mZone = String.Empty;
        public TfrmAppend()
        {
            InitializeComponent();
        }

        public void btnBrowseMOEClick(object Sender, RoutedEventArgs e)
        {
            // The current path is passed to the browse helper, and whatever it returns replaces
            // the box text.
            leMOE.Text = dmSynOpt.GetMOEFile(leMOE.Text);
        }

        public void btnBrowseTimingClick(object Sender, RoutedEventArgs e)
        {
            leTiming.Text = dmSynOpt.GetTimingFile(leTiming.Text);
            // The timing writer reads OptBase.TimingFile rather than the text box, so the chosen
            // path is copied there at once.
            OptBase.TimingFile = leTiming.Text;
        }

        public void btnWriteMOEClick(object Sender, RoutedEventArgs e)
        {
            Cursor mouseCurs = System.Windows.Input.Cursors.Arrow;
            // If the file exists, Yes deletes it first, No keeps it and goes on to write, and
            // Cancel returns to the box with its text selected without writing anything.
            if((File).Exists(leMOE.Text))
            {
                MessageBoxResult response;
                response = MessageBox.Show("Delete existing " + dmSynOpt.GetFilePrefix() + " file?", "Warning", MessageBoxButton.YesNoCancel, MessageBoxImage.Exclamation);
                if(response == MessageBoxResult.Cancel)
                {
                    leMOE.SelectAll();
                    leMOE.Focus();
                    return;
                }

                if(response == MessageBoxResult.Yes)
                {
                    DeleteFile(leMOE.Text);
                }

            }

            // The Arrow value set above is overwritten here; the current override cursor is saved
            // so the finally block restores it even if a write throws.
            mouseCurs = Mouse.OverrideCursor;
            Mouse.OverrideCursor = System.Windows.Input.Cursors.Wait;
            try 
            {
                // Order matters here: the time stamp is set and the summary is reset before
                // DumpData pushes its rows into dmSynOpt, and only then does the switch write the
                // collected rows.
                dmSynOpt.SetTimeStamp();
                dmSynOpt.ResetRawSummary();
                DumpData();
                // Each index from 0 to 3 picks one layout. Any other index, such as -1 with
                // nothing selected, writes nothing and shows no message.
                switch(cbxOption.SelectedIndex)
                {
                    case 0:
                        dmSynOpt.WriteRawSummaryDetail(leMOE.Text);
                        MessageBox.Show("Write complete.");
                        break;
                    case 1:
                        dmSynOpt.WriteRawSummaryByCycle(leMOE.Text);
                        MessageBox.Show("Write complete.");
                        break;
                    case 2:
                        dmSynOpt.WriteRawSummaryByCycleNode(leMOE.Text);
                        MessageBox.Show("Write complete.");
                        break;
                    case 3:
                        dmSynOpt.WriteRawSummaryDelay(leMOE.Text);
                        MessageBox.Show("Write complete.");
                        break;
                }
            }
            finally
            {
                Mouse.OverrideCursor = mouseCurs;
            }
        }

        public void btnWriteTimingClick(object Sender, RoutedEventArgs e)
        {
            // The filter is cleared by clearFilter before its scope and plan fields are filled
            // below.
            TTextFilter l = default(TTextFilter);
            Cursor mouseCurs = System.Windows.Input.Cursors.Arrow;
            mouseCurs = Mouse.OverrideCursor;
            try 
            {
                // The flag is raised only for this write; the finally block lowers it again even
                // if the write throws.
                dmSynOpt.WriteTiming = true;
                dmSynOpt.SetTimeStamp();
                TTimingFile timingFile;
                timingFile = new TTimingFile(mNet);
                clearFilter(ref l);
                // Scope for the filter: the intersection radio passes mInt, otherwise 0. The zone
                // radio passes the combo text, otherwise the "%any%" wildcard that FormShow also
                // uses when filling the node list.
                if((rbInt).IsChecked.Value)
                {
                    l.curI = mInt;
                }
                else
                {
                    l.curI = 0;
                }

                if((rbZone).IsChecked.Value)
                {
                    l.curZone = cbxZone.Text;
                }
                else
                {
                    l.curZone = "%any%";
                }

                // The plan name is upper-cased before filtering. OptBase.Plan is set by FormShow
                // and again when the plan box loses focus.
                l.planID = OptBase.Plan.ToUpper();
                timingFile.SetFilter(l);
                // The target is OptBase.TimingFile, which the browse button, the timing box's exit
                // handler and FormShow keep equal to the box text.
                timingFile.WriteData(OptBase.TimingFile, 0);
                MessageBox.Show("Write complete.");
            }

            finally
            {
                Mouse.OverrideCursor = mouseCurs;
                OptBase.WriteTiming = false;
            }
        }

        /// <summary>
        /// Picking an intersection switches the scope to it, resolves its node id from the combo
        /// and clears the zone.
        /// </summary>
        public void cbxIntChange(object Sender, RoutedEventArgs e)
        {
            (rbInt).IsChecked = true;
            mInt = Net.FindIntSel(cbxInt);
            mZone = String.Empty;
        }

        /// <summary>
        /// Swaps the MOE file prefix when the layout changes. Example: "C:\out\ABCDrun.csv" splits
        /// into "C:\out\" and "ABCDrun.csv", and the first four characters are dropped to give
        /// "C:\out\run.csv". That name and the new prefix go to GetFilename, whose path and file
        /// outputs become the new text; Min stops Substring from failing on names shorter than four
        /// characters.
        /// </summary>
        public void cbxOptionChange(object Sender, RoutedEventArgs e)
        {
            string newName = String.Empty;
            string newFile = String.Empty;
            string newPath = String.Empty;
            // The prefix index is updated before GetFilePrefix is called below.
            OptBase.FilePrefixID = cbxOption.SelectedIndex;
            newName = leMOE.Text;
            newPath = GetDirectoryName((String)(newName)) + "\\";
            newFile = GetFileName((String)(newName));
            newName = newPath + newFile.Substring(Min(4, newFile.Length));
            dmSynOpt.GetFilename(newName, dmSynOpt.GetFilePrefix(), ref newPath, ref newFile);
            leMOE.Text = newPath + newFile;
        }

        /// <summary>
        /// Picking a zone switches the scope to it, records the zone on the network as well and
        /// clears the intersection id.
        /// </summary>
        public void cbxZoneChange(object Sender, RoutedEventArgs e)
        {
            (rbZone).IsChecked = true;
            mZone = cbxZone.Text;
            Net.mNetworkCurZone = mZone;
            mInt = 0;
        }

        /// <summary>
        /// Fills the intersection list with signalized and unsignalized nodes, preselecting mInt,
        /// and fills the zone list. It picks the scope radio button with intersection first, then
        /// zone, then network, and connects dmSynOpt. It also normalizes both file names and sets
        /// the plan name to "Timing".
        /// </summary>
        public void FormShow(object sender, DependencyPropertyChangedEventArgs e)
        {
            string aPath = String.Empty;
            string aFile = String.Empty;
            Net.FillNodeNamesList(cbxInt, mInt, "%any%", new SetOf<SIM_StatTypeEnumSetEnum> {SIM_StatTypeEnumSetEnum.SIG_STAT_TYPE, SIM_StatTypeEnumSetEnum.UNSIG_STAT_TYPE});
            Net.ListZones(cbxZone);
            if(mInt != 0)
            {
                (rbInt).IsChecked = true;
            }
            else if(mZone != String.Empty)
            {
                (rbZone).IsChecked = true;
            }
            else
            {
                (rbNet).IsChecked = true;
            }

            dmSynOpt.Connect();
            // Prefix index 0 is used to build the initial MOE file name.
            OptBase.FilePrefixID = 0;
            dmSynOpt.GetFilename(leMOE.Text, dmSynOpt.GetFilePrefix(), ref aPath, ref aFile);
            leMOE.Text = aPath + aFile;
            // aPath and aFile are reused; they are overwritten by this second call, which uses the
            // literal "Timing" prefix.
            dmSynOpt.GetFilename(leTiming.Text, "Timing", ref aPath, ref aFile);
            leTiming.Text = aPath + aFile;
            OptBase.TimingFile = leTiming.Text;
            lePlanName.Text = "Timing";
            OptBase.Plan = lePlanName.Text;
        }

        /// <summary>
        /// Keeps OptBase.Plan in step with the box, because the timing writer reads the static
        /// value.
        /// </summary>
        public void lePlanNameExit(object Sender, RoutedEventArgs e)
        {
            OptBase.Plan = lePlanName.Text;
        }

        /// <summary>
        /// Keeps OptBase.TimingFile in step with the box, because the timing writer reads the
        /// static value.
        /// </summary>
        public void leTimingExit(object Sender, RoutedEventArgs e)
        {
            OptBase.TimingFile = leTiming.Text;
        }

        /// <summary>
        /// Works in two passes over all signal nodes. The first pass adds every loaded lane group
        /// in the whole network into unFilteredMOEInfo, whatever scope is chosen. The second pass
        /// applies the scope and emits one row per lane group, dividing its per-vehicle figures by
        /// the network totals from the first pass.
        /// </summary>
        void DumpData()
        {
            int l = 0;
            DelayInfo delayPhase = default(DelayInfo);
            DelayInfo delayInt = default(DelayInfo);
            int tLostTime = 0;
            int j = 0;
            TCNode aNode;
            bool bFlipped = false;
            TStringList info = null;
            TSLaneGroup aLG;
            TSLaneGroup aLGPermitted = null;
            DirectionEnum aLaneDirection = DirectionEnum.LN_NONE;
            TMOEReportInfo MOEInfo = new TMOEReportInfo();
            TMOEReportInfo unFilteredMOEInfo = new TMOEReportInfo();
            // Two rows of four phase slots filled by GetPrimePhaseId; each row is encoded into its
            // own phase-string column.
            int[,] displayPhases = new int[(int)(1 + 1), (int)(3 + 1)];
            SIM_ProtPermPhaseType ProtPerm = SIM_ProtPermPhaseType.SIM_PROTECTED;
            // Slot 0 receives the queue and slot 1 the 95th percentile queue; a negative value
            // triggers the over-capacity notes below.
            int[] queueArr = new int[(int)(1 + 1)];
            int CurSpeed = 0;
            bool bMetered = false;
            info = new TStringList();
            MOEInfo = new TMOEReportInfo();
            unFilteredMOEInfo = new TMOEReportInfo();
            try 
            {
                // Totals start from zero so that only this call's lane groups add up.
                unFilteredMOEInfo.ClearMOEReportInfo();
                // Node ids run from 1 to mMaxNodeId, and NetNode can return null for unused ids,
                // hence the null check.
                for(j = 1; j <= Net.mMaxNodeId; j++)
                {
                    aNode = Net.NetNode(j);
                    if(aNode != null && aNode is TCSignal)
                    {
                        // Cycle and MOE figures for the node are recalculated before its lane
                        // groups are read; the second pass repeats this for each node it keeps.
                        Net.CalcNatCycs(j);
                        Net.CalcNetMOEs(j);
                        // Approaches 1 to 9 are checked, and an adjacent id of 0 means there is no
                        // approach there.
                        for(l = 1; l <= 9; l++)
                        {
                            if((aNode).GetAdjacentNodeId(l) != 0)
                            {
                                {
                                    // Steps through the direction enum from U-turn to right turn
                                    // by incrementing it, so this depends on those members being
                                    // declared in that order.
                                    for(aLaneDirection = DirectionEnum.LN_U_TURN; aLaneDirection <= DirectionEnum.LN_RIGHT_TURN; aLaneDirection++)
                                    {
                                        aLG = (TSLaneGroup)(aNode).GetLG(l, aLaneDirection);
                                        // Lane groups with zero total volume are skipped, so they
                                        // add nothing to the totals and produce no row.
                                        if(aLG != null && aLG.laneGroupScenario.mLGTotalVolume != 0)
                                        {
                                            // MOEInfo is reused as scratch: it is refilled for
                                            // each lane group and then added to the running
                                            // totals.
                                            aLG.UpdateMoeReportInfo(MOEInfo, false, true);
                                            unFilteredMOEInfo.AddMOEReportInfo(MOEInfo);
                                        }

                                    }
                                    // for
                                }
                            }

                        }
                        // for
                    }

                }

                for(j = 1; j <= Net.mMaxNodeId; j++)
                {
                    aNode = Net.NetNode(j);
                    if(aNode != null && aNode is TCSignal)
                    {
                        TCTimePlan aTPAlt;
                        // With the intersection radio checked only node mInt passes. With the zone
                        // radio checked only nodes whose zone name equals mZone pass, and with the
                        // network radio every signal node passes.
                        if(!(rbInt).IsChecked.Value || j == mInt)
                        {
                            if(!(rbZone).IsChecked.Value || !(aNode.NodeZoneName() != mZone))
                            {
                                Net.CalcNatCycs(j);
                                Net.CalcNetMOEs(j);
                                aTPAlt = aNode.GetTimePlan();
                                for(l = 1; l <= 9; l++)
                                {
                                    if((aNode).GetAdjacentNodeId(l) != 0)
                                    {
                                        {
                                            for(aLaneDirection = DirectionEnum.LN_U_TURN; aLaneDirection <= DirectionEnum.LN_RIGHT_TURN; aLaneDirection++)
                                            {
                                                aLG = (TSLaneGroup)(aNode).GetLG(l, aLaneDirection);
                                                if(aLG != null && aLG.laneGroupScenario.mLGTotalVolume != 0)
                                                {
                                                    aLG.UpdateMoeReportInfo(MOEInfo, false, true);
                                                    aLG.CalcLGDelays(ref delayPhase);
                                                    aLG.CalcVCRatioAct(ref delayInt);
                                                    // The x value from the actuated V/C calculation
                                                    // overwrites the one from the delay calculation.
                                                    delayPhase.x = delayInt.x;
                                                    bool argisDist = true;
                                                    // tLostTime is filled through the ref argument
                                                    // before it feeds the fuel call.
                                                    aNode.GetTimeDistEx(l, ref tLostTime, argisDist);
                                                    bool argisSpeed = true;
                                                    CurSpeed = aNode.GetSpeedEx(l, argisSpeed);
                                                    double arghourVol = aLG.mLaneGroupDelay / 3600d;
                                                    short argnumberOfStops = aLG.stops;
                                                    TSLaneGroup arglg = aLG;
                                                    SetOf<sVolAdjustsEnum> arglgScope = new SetOf<sVolAdjustsEnum> {sVolAdjustsEnum.VOL_ADJ_GROWTH};
                                                    CalcFuel(arghourVol, argnumberOfStops, arglg.GetLGVolSpec(arglgScope), CurSpeed, tLostTime, Net.mIsMetric);
                                                    ((TSSignal)aNode).GetPrimePhaseId(l, aLaneDirection, ref aLGPermitted, ref displayPhases, ref ProtPerm, ref bFlipped);
                                                    // Fills both queue slots and reports through
                                                    // bMetered whether the 95th percentile volume is
                                                    // metered upstream.
                                                    aLG.CalcQueueInfo(ref queueArr, false, false, ref bMetered);
                                                    string tQueueInfoExtra = String.Empty;
                                                    if(queueArr[0] < 0)
                                                    {
                                                        tQueueInfoExtra = "Volume exceeds capacity - queue is theoretically infinite";
                                                    }

                                                    string t95MaxQueueExtra = String.Empty;
                                                    if(queueArr[1] < 0)
                                                    {
                                                        t95MaxQueueExtra = "95th percentile volume exceeds capacity - queue may be longer.";
                                                    }

                                                    // The metered note is appended to the 95th
                                                    // percentile note, so both can appear in that one
                                                    // column.
                                                    if(bMetered)
                                                    {
                                                        t95MaxQueueExtra += "Volume for 95th percentile queue is metered by upstream signal.";
                                                    }

                                                    ((TStrings)info).Clear();
                                                    ((TStrings)info).Add(Convert.ToString(aTPAlt.timePlanScenario.mTimePlanCycle / 10), null);
                                                    ((TStrings)info).Add(Convert.ToString(j), null);
                                                    ((TStrings)info).Add(APPROACH_WORLD_POINT_LABELS[l - 1], null);
                                                    ((TStrings)info).Add(Net.BuildLaneMovementStr(aLG), null);
                                                    ((TStrings)info).Add(Convert.ToString(MOEInfo.MOEDelayScore() / 3600d), null);
                                                    ((TStrings)info).Add(Convert.ToString(MOEInfo.Blockdelays / 3600d), null);
                                                    ((TStrings)info).Add(Convert.ToString((MOEInfo.Blockdelays + MOEInfo.delayPerc) / 3600d), null);
                                                    ((TStrings)info).Add(Convert.ToString((MOEInfo.Blockdelays + MOEInfo.delayPerc) / unFilteredMOEInfo.unVolume), null);
                                                    ((TStrings)info).Add(Convert.ToString(MOEInfo.mMOEStops), null);
                                                    ((TStrings)info).Add(Convert.ToString((double)MOEInfo.mMOEStops / (double)unFilteredMOEInfo.unVolume), null);
                                                    ((TStrings)info).Add(Convert.ToString(MOEInfo.fuel), null);
                                                    ((TStrings)info).Add(Convert.ToString(MOEInfo.unservedVehs), null);
                                                    ((TStrings)info).Add(Convert.ToString(MOEInfo.yellowCutoff), null);
                                                    ((TStrings)info).Add(Convert.ToString(MOEInfo.yellowCutoff / unFilteredMOEInfo.unVolume * 100d), null);
                                                    // Columns so far: cycle divided by 10, node id,
                                                    // approach label, movement, then delays divided by
                                                    // 3600. Per-vehicle delay, stops and yellow-cutoff
                                                    // percent divide by the network-wide unVolume, so a
                                                    // scoped export still uses network totals. Speed is
                                                    // distance over travel time, scaled: imperial 52800
                                                    // / 3600 / 5280 * 3600 = 10. Metric uses 10000 in
                                                    // place of 5280, and each emission column is fuel
                                                    // times the network's factor for that unit system.
                                                    if(Net.mIsMetric)
                                                    {
                                                        ((TStrings)info).Add(Convert.ToString(MOEInfo.dist / unFilteredMOEInfo.travelTime / 10000d * 3600d), null);
                                                        ((TStrings)info).Add(Convert.ToString(MOEInfo.fuel * Net.mEmissionsMetricCO), null);
                                                        ((TStrings)info).Add(Convert.ToString(MOEInfo.fuel * Net.mEmissionsMetricNOX), null);
                                                        ((TStrings)info).Add(Convert.ToString(MOEInfo.fuel * Net.mEmissionsMetricVOC), null);
                                                    }
                                                    else
                                                    {
                                                        ((TStrings)info).Add(Convert.ToString(MOEInfo.dist / unFilteredMOEInfo.travelTime / 5280d * 3600d), null);
                                                        ((TStrings)info).Add(Convert.ToString(MOEInfo.fuel * Net.mEmissionsImperialCO), null);
                                                        ((TStrings)info).Add(Convert.ToString(MOEInfo.fuel * Net.mEmissionsImperialNOX), null);
                                                        ((TStrings)info).Add(Convert.ToString(MOEInfo.fuel * Net.mEmissionsImperialVOC), null);
                                                    }

                                                    ((TStrings)info).Add(Convert.ToString(aLG.laneGroupScenario.mLGTotalVolume), null);
                                                    ((TStrings)info).Add(aNode.NodeZoneName(), null);
                                                    ((TStrings)info).Add(Net.FormatDist(queueArr[0]), null);
                                                    ((TStrings)info).Add(tQueueInfoExtra, null);
                                                    ((TStrings)info).Add(Net.FormatDist(queueArr[1]), null);
                                                    ((TStrings)info).Add(t95MaxQueueExtra, null);
                                                    ((TStrings)info).Add(Convert.ToString(Round((double)delayInt.gr10, MidpointRounding.ToEven) / 10d), null);
                                                    ((TStrings)info).Add(Convert.ToString(((TSTimePlan)aTPAlt).GetMaxSplit(displayPhases) / 10d), null);
                                                    ((TStrings)info).Add(Convert.ToString(delayPhase.mTotalDelay), null);
                                                    ((TStrings)info).Add("NA", null);
                                                    ((TStrings)info).Add(EncodePhaseStr(ArrayExtensions.GetRow(displayPhases, 0), " "), null);
                                                    ((TStrings)info).Add(EncodePhaseStr(ArrayExtensions.GetRow(displayPhases, 1), " "), null);
                                                    ((TStrings)info).Add("NA", null);
                                                    ((TStrings)info).Add(Convert.ToString(aLG.mLaneGroupLanesNumber), null);
                                                    ((TStrings)info).Add(RunDate, null);
                                                    ((TStrings)info).Add(RunTime, null);
                                                    // Each kept lane group sends one comma-joined row;
                                                    // the writer chosen in btnWriteMOEClick then outputs
                                                    // the collected rows.
                                                    dmSynOpt.RawMOENetInfo(info.CommaText);
                                                }

                                            }
                                            // for
                                        }
                                    }
                                }
                            }
                        }
                        // for
                    }

                }

                // for
            }
            finally
            {
                // The references are only dropped here; nothing is disposed.
                info = null;
                MOEInfo = null;
                unFilteredMOEInfo = null;
            }
        }

        /// <summary>
        /// Setting this before showing the window preselects that intersection and makes FormShow
        /// choose the intersection scope.
        /// </summary>
        public int Int
        {
            get {
                return mInt;
            }

            set {
                mInt = value;
            }
        }

        /// <summary>
        /// Must be assigned before the window is shown, because FormShow and DumpData dereference
        /// it without a null check.
        /// </summary>
        public TSNetwork Net
        {
            get {
                return mNet;
            }

            set {
                mNet = value;
            }
        }

        /// <summary>
        /// A non-empty value with Int at 0 makes FormShow choose the zone scope.
        /// </summary>
        public string Zone
        {
            get {
                return mZone;
            }

            set {
                mZone = value;
            }
        }

    }
}
namespace SynActuateUnit
{
    /// <summary>
    /// Plain holder of per-phase actuated settings with no behaviour of its own.
    /// </summary>
    public class TActPhase
    {

        public bool bActive;
        public bool bLagging;
        public SIM_RecallTypeEnum recall;
        public int offset10;
        public int forceOff10;
        public int minGreen10;
        public int altGap10;
        public int minInterval10;
        public int maxSplit10;
        public int yellow10;
        public int allred10;
        public int maxGap10;
        public int minGap10;
        public int TimeBefore10;
        public int TimeTo10;
        public bool bPedPhase;
        public int WalkTime10;
        public int DontWalkTime10;
        public bool dualEntry;
        public bool inhibitMax;
        public TDynamicPhase dynamicInfo;
    }

    /// <summary>
    /// Controller with a 33-slot phase table and a priority-call table sized by maxPriorityCall.
    /// Both call methods return true without looking at their arguments, and PedCall does nothing.
    /// </summary>
    public class TActuatedController : TSignalController, IDisposable
    {
        /// <summary>
        /// Slots 0 to 32 start as null; nothing in this class creates the TActPhase objects.
        /// </summary>
        public TActPhase[] mActPhases = new TActPhase[33];
        public SIM_DynamicPhaseStateEnum[] priorityCalls = new SIM_DynamicPhaseStateEnum[maxPriorityCall + 1];
        public TActuatedController(TCNode @int) : base(@int)
        {
        }

        public bool CallsPlaced(LaneDetectInfo ldi)
        {
            return true;
        }

        public bool PlaceDetectorCall(LaneDetectInfo ldi, int d)
        {
            return true;
        }

        public void PedCall(int p)
        {
        }

    }
}
namespace SimVirtualControllerUnit
{
    /// <summary>
    /// Keeps the owning node id, a data object used to save, load and add signal heads, and
    /// per-channel states indexed from 1 to VC_MAX_CHANNELS_NUMBER, leaving slot 0 unused. The
    /// channel states are copied to and from history records.
    /// </summary>
    public class TVirtualController : TActuatedCI
    {
        public int mVirtualControllerNodeId = 0;
        public SIM_VirtualControllerData mVirtualControllerData = new SIM_VirtualControllerData();
        public byte[] mVirtualControllerChannelState = new byte[(int)(VC_MAX_CHANNELS_NUMBER + 1)];
        /// <summary>
        /// This overload leaves the node id at 0 and the other fields at their initial values.
        /// </summary>
        public TVirtualController(TCNode node, int ci_record_id, int ci_type, int ci_map) : base(node, ci_record_id, ci_type, ci_map)
        {
        }

        /// <summary>
        /// Records the node id, which keys both file read and write, and sets every channel state
        /// from 1 up to zero.
        /// </summary>
        public TVirtualController(TCNode node) : base(node)
        {
            int i = 0;
            mVirtualControllerNodeId = node.mNodeId;
            mVirtualControllerData = new SIM_VirtualControllerData();
            for(i = 1; i <= VC_MAX_CHANNELS_NUMBER; i++)
            {
                mVirtualControllerChannelState[i] = 0;
            }

        }

        /// <summary>
        /// Saves the data for this node into the given project file and returns the data object's
        /// success flag.
        /// </summary>
        public bool WriteVirtualController(string proj_file_name)
        {
            return mVirtualControllerData.WriteVirtualControllerData(proj_file_name, mVirtualControllerNodeId);
        }

        /// <summary>
        /// Loads the data for this node from the given project file and returns the data object's
        /// success flag.
        /// </summary>
        public bool ReadVirtualController(string proj_file_name)
        {
            return mVirtualControllerData.ReadVirtualControllerData(proj_file_name, mVirtualControllerNodeId);
        }

        /// <summary>
        /// Overridden with an empty body, so a call here advances no controller time.
        /// </summary>
        public override void IncrementControllerTime()
        {
        }

        /// <summary>
        /// Overridden with an empty body, so the given time is ignored.
        /// </summary>
        public override void SetControllerTime(int t)
        {
        }

        /// <summary>
        /// Forwards every argument to the data object and returns its result unchanged.
        /// </summary>
        public int AddSignalsHead(int node_id, SimSignalsBoxUnit.SIM_SignalsBoxType signal_head_type, int approach_id, GrapHelpUnit.DirectionEnum prime_direction, GrapHelpUnit.DirectionEnum second_direction = GrapHelpUnit.DirectionEnum.LN_NONE, GrapHelpUnit.DirectionEnum third_direction = GrapHelpUnit.DirectionEnum.LN_NONE, bool to_draw = true)
        {
            return mVirtualControllerData.AddSignalsHead(node_id, signal_head_type, approach_id, prime_direction, second_direction, third_direction, to_draw);
        }

        /// <summary>
        /// Always returns -1.
        /// </summary>
        public int InitTWAPI()
        {
            return -1;
        }

        /// <summary>
        /// Always returns false and leaves channel_values as passed.
        /// </summary>
        public bool GetHeadChannelValues(int head_id, ref byte[] channel_values)
        {
            return false;
        }

        /// <summary>
        /// Always returns false and leaves channel_value as passed.
        /// </summary>
        public bool GetCrosswalkChannelValue(int crosswalk_id, ref byte channel_value)
        {
            return false;
        }

        /// <summary>
        /// Only CI controller records are decoded here: the record struct is read from rawData at
        /// ptr and its states for channels 1 and up are copied. Every other tag goes to the base
        /// class.
        /// </summary>
        public override void ReadControllerHistoryRecord(SIM_HistoryRecordType tag, byte[] rawData, int ptr)
        {
            int i = 0;
            TActuatedCIHist actuatedCIHist;
            actuatedCIHist = new TActuatedCIHist();
            if(tag == SIM_HistoryRecordType.SIM_CI_CONTROLLER_RECORD)
            {
                {
                    actuatedCIHist = MarshalHelper.BytesToStruct<TActuatedCIHist>(rawData, ptr);
                    for(i = 1; i <= VC_MAX_CHANNELS_NUMBER; i++)
                    {
                        mVirtualControllerChannelState[i] = actuatedCIHist.mPhasesState[i];
                    }

                }
            }
            else
            {
                base.ReadControllerHistoryRecord(tag, rawData, ptr);
            }

        }

        /// <summary>
        /// Nothing is written for 3D history. Otherwise the record is built in the static gVirtHist
        /// shared by every instance and converted to bytes before being added, so one call's record
        /// is complete before the next write reuses the buffer.
        /// </summary>
        public override void WriteControllerHistoryRecord(TTrafHistoryManager hist, bool b3d)
        {
            int i = 0;
            if(b3d)
                return;
            gVirtHist.mActuatedCIHistTag = SIM_HistoryRecordType.SIM_CI_CONTROLLER_RECORD;
            // The node id is cast to short, so ids above 32767 do not keep their value in the
            // record.
            gVirtHist.node = (short)(mVirtualControllerNodeId);
            for(i = 1; i <= VC_MAX_CHANNELS_NUMBER; i++)
            {
                gVirtHist.mPhasesState[i] = mVirtualControllerChannelState[i];
            }

            byte[] recData = MarshalHelper.StructToBytes<TActuatedCIHist>(gVirtHist);
            hist.AddRecord(recData, SIM_HistoryRecordType.SIM_CI_CONTROLLER_RECORD);
        }

        public override void UpdateControlDetectors()
        {
        }

    }
    /// <summary>
    /// Static constants and the shared history record used by the virtual controller.
    /// </summary>
    public class SimVirtualControllerUnitUnit
    {
        public static readonly int SIM_MAX_LANE_GROUP_INDEX = 54;
        /// <summary>
        /// Powers of two from 2^0 to 2^15, so bits16[k] equals 1 &lt;&lt; k; for example, bits16[3]
        /// is 8.
        /// </summary>
        public static readonly int[] bits16 = new int[]{1, 2, 4, 8, 16, 32, 64, 128, 256, 512, 1024, 2048, 4096, 8192, 16384, 32768};
        /// <summary>
        /// One record shared by every virtual controller's history write, with its tag preset to
        /// the CI controller record type.
        /// </summary>
        public static SimCommonRecords.TActuatedCIHist gVirtHist = new SimCommonRecords.TActuatedCIHist() { mActuatedCIHistTag = SIM_HistoryRecordType.SIM_CI_CONTROLLER_RECORD };
    }
}
