/*
 * Builds the HCM 6th signalized intersection summary report for one signal node. It runs the HCM
 * 6th computation, lays out a first column of row labels, then fills one value column per
 * lane-group column chosen by DoReportSetupColumns, reading from the signal's mHCM6th result
 * arrays. A second section gives per-phase timer data, followed by the intersection delay and LOS
 * and an optional Notes block. All output goes through bhn.FReportImage, whose row cursor advances
 * one row per Add call, so value columns must add rows in the same order as the labels and use
 * empty strings where there is no value. If the computation returns an error message, only that
 * message is rendered.
 */
using System;
using System.Linq;
using AdditionalClasses;
using CommonConstants;
using GrapHelpUnit;
using HCM6thSignalSupport;
using HCM6thSignalSupport_ParseData;
using SynApproachsUnit;
using SynReportImgUnit;
using SynTIAIntegrationDM;
using SynchroStudio.Models.V12.Core;
using SynNetworkSUnit;
using SynNodeSUnit;
using SynTimePlansUnit;

namespace SynReportUnit
{
public partial class TReportWriter : IDisposable
{
private sealed partial class lt
{
/// <summary>
/// Precondition: oNode must be a TSSignal. For any other node the method returns after clearing the
/// report image and renders nothing.
/// </summary>
internal void DoSignalHCM6thSummary( TCIntersection oNode )
{
string errorMsg = string.Empty;
int colCount = 0;
int curAppId = 0;
DirectionEnum curAppDir = DirectionEnum.LN_NONE;
DirectionEnum rightShareDir = DirectionEnum.LN_NONE;
DirectionEnum leftShareDir = DirectionEnum.LN_NONE;
DirectionEnum primeDir = DirectionEnum.LN_NONE;
int k = 0;
int i = 0;
int j = 0;
TSApproach curApproach;
string laneConfig = string.Empty;
float approachDelay = 0f;
int curNema = 0;
int primeNema = 0;
int thruNema = 0;
TSSignal oSignal;
TSLaneGroup curLaneGroup;
double platoonRatio = 0d;
double backOfQueue = 0d;
int queuePercentile = 0;
SignalHCM6thSupport hcm6thSupport = new SignalHCM6thSupport();
int phase = 0;
int timerIdx = 0;
long capacity = 0L;
string excludedMovements = string.Empty;
string includedMovements = string.Empty;
int appIdx = 0;
// The image is cleared before the type check, so a non-signal node leaves it empty rather than
// holding a previous report.
bhn.FReportImage.clear();
if (!(oNode is TSSignal))
return;
bhn.FPrintContext.SetTitle2(oNode.GetIntNameEx(true));
oSignal = (TSSignal)oNode;
// PerformComputation fills oSignal.mHCM6th, which every later read depends on. A non-empty return
// is treated as an error, and the report then holds just that text.
errorMsg = hcm6thSupport.PerformComputation(ref oSignal, false);
if (errorMsg != string.Empty)
 {
 bhn.FReportImage.title = string.Empty;
 bhn.FPrintContext.SetTitle("HCM 6th Signalized Intersection Summary");
 bhn.FReportImage.NoColumnHeader();
 bhn.FReportImage.AddRowString(errorMsg);
 bhn.FReportImage.Render(bhn.FPrintContext, bhn.FReportInfo);
 return;
 }
// Runs only after the computation succeeds.
oSignal.CalcHCMDelay();
bhn.FReportImage.title = " ";
bhn.FPrintContext.SetTitle("HCM 6th Signalized Intersection Summary");
bhn.FReportImage.AddRowString("Movement");
bhn.FReportImage.bDoColumnPic = true;
// Records the index of the row about to be added, so laneConfigRow points at the "Lane
// Configurations" row where bDoColumnPic places lane pictures.
bhn.FReportImage.laneConfigRow = bhn.FReportImage.UsedRows();
bhn.FReportImage.AddRowString("Lane Configurations");
bhn.FReportImage.AddRowString("Traffic Volume (veh/h)");
bhn.FReportImage.AddRowString("Future Volume (veh/h)");
bhn.FReportImage.AddRowString("Initial Q (Qb), veh");
bhn.FReportImage.AddRowString("Ped-Bike Adj(A_pbT)");
bhn.FReportImage.AddRowString("Parking Bus, Adj");
bhn.FReportImage.AddRowString("Work Zone On Approach");
bhn.FReportImage.AddRowString("Adj Sat Flow, veh/h/ln");
bhn.FReportImage.AddRowString("Adj Flow Rate, veh/h");
bhn.FReportImage.AddRowString("Peak Hour Factor");
bhn.FReportImage.AddRowString("Percent Heavy Veh, %");
bhn.FReportImage.AddRowString("Cap, veh/h");
bhn.FReportImage.AddRowString("Arrive On Green");
bhn.FReportImage.AddRowString("Sat Flow, veh/h");
bhn.FReportImage.AddCurRowFormat(TLineFormat.lfLine);
bhn.FReportImage.AddRowString("Grp Volume(v), veh/h");
bhn.FReportImage.AddRowString("Grp Sat Flow(s),veh/h/ln");
bhn.FReportImage.AddRowString("Q Serve(g_s), s");
bhn.FReportImage.AddRowString("Cycle Q Clear(g_c), s");
bhn.FReportImage.AddRowString("Prop In Lane");
bhn.FReportImage.AddRowString("Lane Grp Cap(c), veh/h");
bhn.FReportImage.AddRowString("V/C Ratio(X)");
bhn.FReportImage.AddRowString("Avail Cap(c_a), veh/h");
bhn.FReportImage.AddRowString("HCM Platoon Ratio");
bhn.FReportImage.AddRowString("Upstream Filter(I)");
bhn.FReportImage.AddRowString("Uniform Delay (d), s/veh");
bhn.FReportImage.AddRowString("Incr Delay (d2), s/veh");
bhn.FReportImage.AddRowString("Initial Q Delay(d3), s/veh");
// The queue percentile is read from the owning network and written into the label, so the label
// always matches the percentile used for the network.
queuePercentile = ((TSNetwork)oSignal.GetNodeNet()).GetQueueLengthPercentile();
bhn.FReportImage.AddRowString("%ile BackOfQ(" + System.Convert.ToString(queuePercentile) + "%),veh/ln");
bhn.FReportImage.AddRowString("Unsig. Movement Delay, s/veh");
bhn.FReportImage.AddRowString("LnGrp Delay(d), s/veh");
bhn.FReportImage.AddRowString("LnGrp LOS");
bhn.FReportImage.AddCurRowFormat(TLineFormat.lfLine);
bhn.FReportImage.AddRowString("Approach Vol, veh/h");
bhn.FReportImage.AddRowString("Approach Delay, s/veh");
bhn.FReportImage.AddRowString("Approach LOS");
bhn.FReportImage.SetSectionBottom();
bhn.FReportImage.FinishFirstColumn();
// Fills mReportColumnAppId, mReportColumnDir and mReportImageColNum, which drive the column loop
// below.
bhn.DoReportSetupColumns(TReportType.rptSignalizedIntersectionSummaryReport, new SetOf<TReportOptionsEnum> {TReportOptionsEnum.irVolumeInputs}, oSignal);
colCount = bhn.FReportImage.mReportImageColNum;
bhn.FFootNotes = new SetOf<TFootNotesEnum> {};
GrapHelpUnitUnit.ResetbOverridden();
for (k = 0; k <= colCount - 1; k++)
{
 bhn.FReportImage.StartColumn();
 // Resets the cursor to the first row for each column so its values line up with the label column.
 bhn.FReportImage.SetCurFirstRow();
 curAppId = bhn.FReportImage.mReportColumnAppId[k];
 curAppDir = bhn.FReportImage.mReportColumnDir[k];
 // When no lane group exists for this approach and direction, the column is left without values.
 curLaneGroup = (TSLaneGroup)oSignal.GetLG(curAppId, curAppDir);
 if (curLaneGroup != null)
 {
  bhn.FReportImage.AddRowString(GrapHelpUnitUnit.MovementStr(curAppId, curAppDir));
  curApproach = curLaneGroup.SLaneGroupSApproach();
  laneConfig = GrapHelpUnitUnit.dStr(curLaneGroup.mLaneGroupLanesNumber);
  // GetShareDirections returns the neighbouring directions through its ref arguments. A shared
  // left neighbour adds a "<" prefix and a shared right neighbour a ">" suffix, so if dStr gives
  // "2" and both neighbours are shared, the cell reads "<2>".
  curLaneGroup.SLaneGroupSApproach().GetShareDirections(curAppDir, ref rightShareDir, ref leftShareDir);
  if (leftShareDir != DirectionEnum.LN_NONE && curApproach.lngrps[(int)leftShareDir].mIsSharedBySettings)
   laneConfig = "<" + laneConfig;
  if (rightShareDir != DirectionEnum.LN_NONE && curApproach.lngrps[(int)rightShareDir].mIsSharedBySettings)
   laneConfig += ">";
  bhn.FReportImage.AddRowString(laneConfig);
  bhn.FReportImage.AddRowInteger(curLaneGroup.laneGroupScenario.mLaneGroupVolume, 0);
  bhn.FReportImage.AddRowInteger(SynTIAIntegrationDMUnit.GetFutureVolume(curLaneGroup), 0);
  // A NEMA number of 0 means no phase is mapped to this movement. That column then gets only the
  // movement, lane configuration and two volume rows.
  curNema = oSignal.mHCM6th.ApproachMovementToNema(curAppId, curAppDir);
  if (curNema != 0)
  {
   primeDir = curApproach.FindPrimeDirection();
   primeNema = oSignal.mHCM6th.ApproachMovementToNema(curAppId, primeDir);
   thruNema = oSignal.mHCM6th.ApproachMovementToNema(curAppId, DirectionEnum.LN_THRU);
   // Rounding away from zero turns 2.5 into 3 rather than the banker's 2.
   bhn.FReportImage.AddRowInteger((int)Math.Round(System.Convert.ToDouble(oSignal.mHCM6th.IntInitialQueN[1, curNema]), MidpointRounding.AwayFromZero), 0);
   // For NEMA 2, 4, 6 and 8 the ped-bike row is left blank; every other number shows the
   // adjustment to two decimals.
   switch (curNema)
   {
    case 2:
    case 4:
    case 6:
    case 8:
     bhn.FReportImage.AddRowString(string.Empty);
     break;
    default:
     bhn.FReportImage.AddRowFloat(oSignal.mHCM6th.IntPedBikeSatFlowAdjN[1, curNema], 2);
     break;
   }
   bhn.FReportImage.AddRowFloat(oSignal.mHCM6th.IntParkBusSatFlowAdjN[1, curNema], 2);
   // The work-zone answer is shown only in the approach's prime-direction column; other columns
   // get a blank.
   if (curLaneGroup.LaneGroupApproach().FindPrimeDirection() == curLaneGroup.mLaneGroupDirection)
   {
    if (curLaneGroup.LaneGroupApproach().approachScenario.mHCM6thWorkZonePresentOnIntersectionApproach)
     bhn.FReportImage.AddRowString("Yes");
    else
     bhn.FReportImage.AddRowString("No");
   }
   else
    bhn.FReportImage.AddRowString(string.Empty);
   bhn.FReportImage.AddRowInteger((int)Math.Round(System.Convert.ToDouble(oSignal.mHCM6th.IntSatFlowN[1, curNema]), MidpointRounding.AwayFromZero), 0);
   bhn.FReportImage.AddRowFloat(oSignal.mHCM6th.IntVolumeN[1, curNema], 0);
   // The peak hour factor is stored scaled by 100, so 92 prints as 0.92.
   bhn.FReportImage.AddRowFloat(curLaneGroup.laneGroupScenario.mPeakHourFactor / 100d, 2);
   bhn.FReportImage.AddRowFloat(oSignal.mHCM6th.IntPctHeavyVehN[1, curNema], 0);
   // Capacity is rounded, then capped at HCM6th_MAX_CAPACITY.
   capacity = (int)Math.Round(System.Convert.ToDouble(oSignal.mHCM6th.IntCapacityN[1, curNema]), MidpointRounding.AwayFromZero);
   if (capacity > CommonConstantsUnit.HCM6th_MAX_CAPACITY)
    capacity = CommonConstantsUnit.HCM6th_MAX_CAPACITY;
   // Right-turn groups for which unsignalized volume applies show a blank capacity.
   if (new DirectionEnum[] {DirectionEnum.LN_RIGHT_TURN, DirectionEnum.LN_RIGHT_TURN_2}.Contains(curLaneGroup.mLaneGroupDirection) && curLaneGroup.IsUnsigVolumeApplicable())
    bhn.FReportImage.AddRowString(string.Empty);
   else
    bhn.FReportImage.AddRowInteger((int)capacity, 0);
   bhn.FReportImage.AddRowFloat(oSignal.mHCM6th.IntPortionOnGreenN[1, curNema], 2);
   // Scans timer slots 0 to 8 and lane positions 1 to 3, and adds one saturation-flow row for each
   // slot whose phase assignment equals curNema.
   for (i = 0; i <= 8; i++)
    for (j = 1; j <= 3; j++)
     if (oSignal.mHCM6th.TimerPhaseAssign[1, i, j] == curNema)
      bhn.FReportImage.AddRowFloat(oSignal.mHCM6th.TimerMvmtSatFlow[1, i, j], 0);
   // The same timer-and-lane search produces the block of lane-group rows, from group volume down
   // to LOS.
   for (i = 0; i <= 8; i++)
   {
    for (j = 1; j <= 3; j++)
    {
     if (oSignal.mHCM6th.TimerPhaseAssign[1, i, j] == curNema)
     {
      bhn.FReportImage.AddRowFloat(oSignal.mHCM6th.TimerGroupVolume[1, i, j], 0);
      bhn.FReportImage.AddRowFloat(oSignal.mHCM6th.TimerGroupSatFlow[1, i, j], 0);
      bhn.FReportImage.AddRowFloat(oSignal.mHCM6th.TimerQueServeTime[1, i, j], 1);
      bhn.FReportImage.AddRowFloat(oSignal.mHCM6th.TimerQueClearTime[1, i, j], 1);
      // The lane position selects the proportion row: position 1 shows the left-turn share of the
      // inside lane, position 3 the right-turn share of the outside lane, and position 2 a blank.
      switch (j)
      {
       case 1:
        bhn.FReportImage.AddRowFloat(oSignal.mHCM6th.TimerPortionLeftsInsideLane[1, i], 2);
        break;
       case 3:
        bhn.FReportImage.AddRowFloat(oSignal.mHCM6th.TimerPortionRightsOutsideLane[1, i], 2);
        break;
       default:
        bhn.FReportImage.AddRowString(string.Empty);
        break;
      }
      // Blanks capacity, v/c and available capacity for unsignalized right turns, matching the
      // blank Cap row above.
      if (new DirectionEnum[] {DirectionEnum.LN_RIGHT_TURN, DirectionEnum.LN_RIGHT_TURN_2}.Contains(curLaneGroup.mLaneGroupDirection) && curLaneGroup.IsUnsigVolumeApplicable())
      {
       bhn.FReportImage.AddRowString(string.Empty);
       bhn.FReportImage.AddRowString(string.Empty);
       bhn.FReportImage.AddRowString(string.Empty);
      }
      else
      {
       bhn.FReportImage.AddRowFloat(oSignal.mHCM6th.TimerGroupCapacity[1, i, j], 0);
       bhn.FReportImage.AddRowFloat(oSignal.mHCM6th.TimerVolumeToCapacity(i, j), 2);
       bhn.FReportImage.AddRowFloat(oSignal.mHCM6th.TimerGroupAvailCapacity[1, i, j], 0);
      }
      platoonRatio = oSignal.mHCM6th.GetMovementPlatoonRatio(SignalHCM6thSupportParseData.GetCurrentLocalIndex(oSignal, curLaneGroup));
      // Rounds half up to two decimals. For example, 0.876 becomes floor(88.1) / 100 = 0.88.
      bhn.FReportImage.AddRowFloat(Math.Floor(0.5 + platoonRatio * 100d) / 100d, 2);
      bhn.FReportImage.AddRowFloat(oSignal.mHCM6th.TimerGroupFilterFactor[1, i, j], 2);
      bhn.FReportImage.AddRowFloat(oSignal.mHCM6th.TimerGroupUniformDelay[1, i, j], 1);
      bhn.FReportImage.AddRowFloat(oSignal.mHCM6th.TimerGroupIncDelay[1, i, j], 1);
      bhn.FReportImage.AddRowFloat(oSignal.mHCM6th.TimerGroupD3Delay[1, i, j], 1);
      // Back of queue is (uniform + incremental) × queue factor + initial-queue term. For example,
      // (4 + 1) × 1.2 + 0.5 = 6.5 veh/ln.
      backOfQueue = (oSignal.mHCM6th.TimerGroupUniformQueue[1, i, j] + oSignal.mHCM6th.TimerGroupIncQueue[1, i, j]) * oSignal.mHCM6th.TimerGroupQueFactor[1, i, j] + oSignal.mHCM6th.TimerGroupQ3Queue[1, i, j];
      bhn.FReportImage.AddRowFloat(backOfQueue, 1);
      // Unsignalized delay is shown only when it applies and the user chose to include it.
      if (curLaneGroup.IsUnsigVolumeApplicable() && curLaneGroup.laneGroupScenario.mHCM6thUnsigDelayChooseToInclude)
       bhn.FReportImage.AddRowFloat(oSignal.mHCM6th.IntUnsigDelayN[1, curNema], 2);
      else
       bhn.FReportImage.AddRowString(string.Empty);
      // For unsignalized movements the lane-group delay comes from the scenario value stored ×100,
      // so 1250 shows as 12.5 s with a delay-based LOS. When that delay is excluded, the row shows
      // 0.0 and the LOS is blank.
      if (curLaneGroup.IsUnsigVolumeApplicable())
      {
       if (curLaneGroup.laneGroupScenario.mHCM6thUnsigDelayChooseToInclude)
       {
        bhn.FReportImage.AddRowFloat(curLaneGroup.laneGroupScenario.mHCM6thIntUnsigDelayN / 100d, 1);
        bhn.FReportImage.AddRowString(oSignal.mHCM6th.LOSByDelay(curLaneGroup.laneGroupScenario.mHCM6thIntUnsigDelayN / 100f));
       }
       else
       {
        bhn.FReportImage.AddRowFloat(0d, 1);
        bhn.FReportImage.AddRowString(string.Empty);
       }
      }
      else
      {
       bhn.FReportImage.AddRowFloat(oSignal.mHCM6th.TimerControlDelay(i, j), 1);
       // A v/c above 1 forces LOS "F" whatever the delay. A positive v/c uses MovementLOS, and
       // zero or less leaves the LOS blank.
       if (oSignal.mHCM6th.TimerVolumeToCapacity(i, j) > 1d)
        bhn.FReportImage.AddRowString("F");
       else if (oSignal.mHCM6th.TimerVolumeToCapacity(i, j) > 0f)
        bhn.FReportImage.AddRowString(oSignal.mHCM6th.MovementLOS(curAppId, curAppDir));
       else
        bhn.FReportImage.AddRowString(string.Empty);
      }
     }
    }
   }
   // The approach totals appear only in the prime-direction column and are indexed by the
   // approach's through NEMA. Other columns add three blanks to keep their rows aligned.
   if (curNema == primeNema)
   {
    bhn.FReportImage.AddRowInteger((int)Math.Round(System.Convert.ToDouble(oSignal.mHCM6th.IntApproachVolume[1, thruNema]), MidpointRounding.AwayFromZero), 0);
    approachDelay = oSignal.mHCM6th.IntApproachDelay[1, thruNema];
    bhn.FReportImage.AddRowFloat(approachDelay, 1);
    // A zero approach volume leaves the approach LOS blank even though the delay is printed.
    if (oSignal.mHCM6th.IntApproachVolume[1, thruNema] == 0f)
     bhn.FReportImage.AddRowString(string.Empty);
    else
     bhn.FReportImage.AddRowString(oSignal.mHCM6th.LOSByDelay(approachDelay));
   }
   else
   {
    bhn.FReportImage.AddRowString(string.Empty);
    bhn.FReportImage.AddRowString(string.Empty);
    bhn.FReportImage.AddRowString(string.Empty);
   }
   bhn.FReportImage.ToSectionTopRow();
  }
 }
}
// Moves past the lane-group section and opens the timer section, which gets its own label column.
bhn.FReportImage.ToSectionBottomRow();
bhn.FReportImage.StartNewSection();
bhn.FReportImage.AddRowString("Timer - Assigned Phs");
bhn.FReportImage.AddRowString("Phs Duration (G+Y+Rc), s");
bhn.FReportImage.AddRowString("Change Period (Y+Rc), s");
bhn.FReportImage.AddRowString("Max Green Setting (Gmax), s");
bhn.FReportImage.AddRowString("Max Q Clear Time (g_c+I1), s");
bhn.FReportImage.AddRowString("Green Ext Time (p_c), s");
bhn.FReportImage.SetSectionBottom();
bhn.FReportImage.FinishFirstColumn();
// Adds one column per NEMA phase 1 to 8 and fills it from the timer whose slot-0 assignment equals
// that phase. A phase with no matching timer gets an empty column.
for (phase = 1; phase <= 8; phase++)
{
 bhn.FReportImage.ToSectionTopRow();
 bhn.FReportImage.StartColumn();
 for (timerIdx = 0; timerIdx <= 8; timerIdx++)
 {
 if (( oSignal.mHCM6th.TimerPhaseAssign[1, timerIdx, 0] == phase ))
 {
 bhn.FReportImage.AddRowInteger(oSignal.mHCM6th.TimerPhaseAssign[1, timerIdx, 0], 0);
 bhn.FReportImage.AddRowFloat(oSignal.mHCM6th.TimerDuration[1, timerIdx], 1);
 // When this check fails, the change period and max green are printed as text prefixed with "*",
 // which ties them to the "*" clearance-time note in the Notes block.
 if (SynReportUnitUnit.DoHCM6thIsCurrentPhaseInterGreenEqualToSumOfRedAndYellowTimes( timerIdx, oSignal.mHCM6th ))
 {
 bhn.FReportImage.AddRowFloat(oSignal.mHCM6th.TimerIntergreen[1, timerIdx], 1);
 bhn.FReportImage.AddRowFloat(oSignal.mHCM6th.TimerMaxGreen[1, timerIdx], 1);
 }
 else
 {
 bhn.FReportImage.AddRowString((("* " + oSignal.mHCM6th.TimerIntergreen[1, timerIdx].ToString("F1"))));
 bhn.FReportImage.AddRowString((("* " + oSignal.mHCM6th.TimerMaxGreen[1, timerIdx].ToString("F1"))));
 }
 bhn.FReportImage.AddRowFloat(oSignal.mHCM6th.TimerQueClearTime[1, timerIdx, 0], 1);
 bhn.FReportImage.AddRowFloat(oSignal.mHCM6th.TimerGreenExtension[1, timerIdx], 1);
 }
 }
}
bhn.FReportImage.ToSectionBottomRow();
bhn.FReportImage.AddCurRowFormat(TLineFormat.lfNewSection);
bhn.FReportImage.AddRowString("Intersection Summary");
// The delay is printed to one decimal, and the LOS is derived from the same NodeDelay value.
bhn.FReportImage.AddRowString("HCM 6th Ctrl Delay, s/veh\t\t\t\u0006" + oSignal.mHCM6th.NodeDelay().ToString("F1"));
bhn.FReportImage.AddRowString("HCM 6th LOS\t\t\t\u0006" + oSignal.mHCM6th.LOSByDelay(oSignal.mHCM6th.NodeDelay()));
excludedMovements = string.Empty;
includedMovements = string.Empty;
// For approaches 1 to 9, the rightmost lane group is collected only when it is a right channel
// whose channel type is not RT_CHANNELIZED_SIGNAL. The user's include choice puts its movement
// into the included or the excluded list, joined as "A, B".
for (appIdx = 1; appIdx <= 9; appIdx++)
{
 if (oSignal.mApproachs[appIdx] != null)
 {
  curLaneGroup = (TSLaneGroup)oSignal.mApproachs[appIdx].lngrps[(int)oSignal.mApproachs[appIdx].FindRightestDirection()];
  if (oSignal.mApproachs[appIdx].LaneGroupIsRightChannel(oSignal.mApproachs[appIdx].FindRightestDirection()) && oSignal.mApproachs[appIdx].mRightChannelType != GrapHelpUnitUnit.RT_CHANNELIZED_SIGNAL)
  {
   if (curLaneGroup.laneGroupScenario.mHCM6thUnsigDelayChooseToInclude)
   {
    if (includedMovements != string.Empty)
     includedMovements += ", ";
    includedMovements += GrapHelpUnitUnit.MovementStr(oSignal.mApproachs[appIdx].mApproachId, curLaneGroup.mLaneGroupDirection);
   }
   else
   {
    if (excludedMovements != string.Empty)
     excludedMovements += ", ";
    excludedMovements += GrapHelpUnitUnit.MovementStr(oSignal.mApproachs[appIdx].mApproachId, curLaneGroup.mLaneGroupDirection);
   }
  }
 }
}
// The Notes heading appears only when some note will follow: either a note check passes or an
// unsignalized-delay list is non-empty.
if (bhn.DoAreAnyNotesApplicableToSignalHCM6thReport(oSignal) || includedMovements != string.Empty || excludedMovements != string.Empty)
{
bhn.FReportImage.AddCurRowFormat(TLineFormat.lfNewSection);
bhn.FReportImage.AddRowString("Notes");
if (oSignal.nodeScenario.mHCM6th_flagUserApprovedReducingPedGreenToBeLessThanMaxGreen)
bhn.FReportImage.AddRowString("User approved pedestrian interval to be less than phase max green.");
if (oSignal.nodeScenario.mHCM6thTurningMovementVolumeAdjustmentsApprovedByUser)
bhn.FReportImage.AddRowString("User approved volume balancing among the lanes for turning movement.");
if (oSignal.nodeScenario.mHCM6thPermittedProtectedFromSharedLaneConvertedToProtected)
bhn.FReportImage.AddRowString("User approved coversion from 'Pt-Pm' to 'Perm' turn type from shared lane.");
if (oSignal.nodeScenario.mHCM6thUserApproavedIgnoreUTurns)
bhn.FReportImage.AddRowString("User approved ignoring U-Turning movement.");
if (SynReportUnitUnit.DoHCM6thIsClearanceTimesChanged( oSignal.mHCM6th ))
bhn.FReportImage.AddRowString("* HCM 6th computational engine requires equal clearance times for the phases crossing the barrier.");
if (oSignal.nodeScenario.mHCM6thUserApprovedOverlapModification)
bhn.FReportImage.AddRowString("User approved changes to right turn type.");
// Adds one line per flagged approach, so the same sentence can appear several times.
for (i = 1; i <= 9; i++)
if (oSignal.mApproachs[i] != null && oSignal.mApproachs[i].approachScenario.mHCM6thFlagUserApprovedThruOnSharedLR)
bhn.FReportImage.AddRowString("Shared L-R not supported by HCM Engine. Results calculated based on Fabrikam's interpretation of HCM 6th to continue analysis.");
if (includedMovements != string.Empty)
bhn.FReportImage.AddRowString("Unsignalized Delay for [" + includedMovements + "] is included in calculations of the approach delay and intersection delay.");
if (excludedMovements != string.Empty)
bhn.FReportImage.AddRowString("Unsignalized Delay for [" + excludedMovements + "] is excluded from calculations of the approach delay and intersection delay.");
}
bhn.FReportImage.bDoColumnPic = true;
// Attaches the node and its time plan to the image, with colour picked from the report display
// mode, before the single final Render.
bhn.FReportImage.SetReportImageNode( oSignal, (TSTimePlan)oSignal.GetTimePlan(), bhn.FReportInfo.Display == CommonEnumerations.eReportDisplay.rptColor );
bhn.FReportImage.Render(bhn.FPrintContext, bhn.FReportInfo);
}
}
}
}
