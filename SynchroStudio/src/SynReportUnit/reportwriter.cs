/*
 * Builds the HCM 2010 signalized-intersection capacity report for one node into the shared report
 * image held by bhn, then renders it through bhn's print context. The node's HCM computation runs
 * first. If it returns a non-empty string, that text is rendered alone as the report. Otherwise
 * the report is built in sections, each as a label column followed by data columns: a per-movement
 * section, a per-timer section of eight columns, and an intersection summary with optional notes.
 * Rows are placed by position only, so each data column must add or skip exactly as many rows as
 * its label column has, and label and value code have to be changed together.
 */
using System;
using SynApproachsUnit;
using SynchroStudio.Models.V12.Core;
using SynNetworkSUnit;
using SynNodeSUnit;
using SynReportImgUnit;
using SynTIAIntegrationDM;

namespace SynReportUnit
{
  public partial class TReportWriter :
      IDisposable
  {
    private sealed partial class lt
    {
      /// <summary>
      /// Fills bhn.FReportImage for node and renders it. Nothing is rendered unless node is a
      /// TSSignal.
      /// </summary>
      internal void bis(TCIntersection node)
      {
        // left and right are filled by reference from GetShareDirections for each column. LN_NONE
        // means there is no neighbouring lane group on that side.
        GrapHelpUnit.DirectionEnum left = GrapHelpUnit.DirectionEnum.LN_NONE;
        GrapHelpUnit.DirectionEnum right = GrapHelpUnit.DirectionEnum.LN_NONE;
        // The image is cleared before the type check, so a node that is not a signal also leaves
        // the image empty.
        this.bhn.FReportImage.clear();
        if (!(node is TSSignal))
          return;
        // The secondary title comes from oCNode's name rather than from the node argument.
        this.bhn.FPrintContext.SetTitle2(this.oCNode.GetIntNameEx(true));
        TSSignal intersection = (TSSignal) node;
        HCM2010SignalSupport.SignalHCM2010Support signalHcM2010Support = new HCM2010SignalSupport.SignalHCM2010Support();
        // intersection is passed by ref, so the call may replace the reference used after this
        // point. A non-empty return is treated as a message to show in place of the analysis.
        string str3 = signalHcM2010Support.PerformComputation(ref intersection, false);
        if (str3 != string.Empty)
        {
          // The error path renders one row with no column header and skips every section below.
          this.bhn.FReportImage.title = string.Empty;
          this.bhn.FPrintContext.SetTitle("HCM 2010 Signalized Intersection Capacity Analysis");
          this.bhn.FReportImage.NoColumnHeader();
          this.bhn.FReportImage.AddRowString(str3);
          this.bhn.FReportImage.Render(this.bhn.FPrintContext, this.bhn.FReportInfo);
        }
        else
        {
          // Delays are calculated here, before any delay or LOS value is read into the report.
          intersection.CalcHCMDelay();
          this.bhn.FReportImage.title = string.Empty;
          this.bhn.FPrintContext.SetTitle("HCM 2010 Signalized Intersection Capacity Analysis");
          this.bhn.FReportImage.AddRowString("Movement");
          this.bhn.FReportImage.bDoColumnPic = true;
          // The row index is read before the "Lane Configurations" label is added. It therefore
          // points at that label's row, not the one after it.
          this.bhn.FReportImage.laneConfigRow = this.bhn.FReportImage.UsedRows();
          this.bhn.FReportImage.AddRowString("Lane Configurations");
          // From here on, the order of labels sets the row every data column writes into. There
          // are 15 rows from "Number" through "Ln Grp LOS", then three approach rows.
          this.bhn.FReportImage.AddRowString("Traffic Volume (veh/h)");
          this.bhn.FReportImage.AddRowString("Future Volume (veh/h)");
          this.bhn.FReportImage.AddRowString("Number");
          this.bhn.FReportImage.AddRowString("Initial Q, veh");
          this.bhn.FReportImage.AddRowString("Ped-Bike Adj (A_pbT)");
          this.bhn.FReportImage.AddRowString("Parking Bus Adj");
          this.bhn.FReportImage.AddRowString("Adj Sat Flow, veh/h/ln");
          this.bhn.FReportImage.AddRowString("Adj Flow Rate, veh/h");
          this.bhn.FReportImage.AddRowString("Adj No. of Lanes");
          this.bhn.FReportImage.AddRowString("Peak Hour Factor");
          this.bhn.FReportImage.AddRowString("Percent Heavy Veh, %");
          this.bhn.FReportImage.AddRowString("Opposing Right Turn Influence");
          this.bhn.FReportImage.AddRowString("Cap, veh/h");
          this.bhn.FReportImage.AddRowString("HCM Platoon Ratio");
          this.bhn.FReportImage.AddRowString("Prop Arrive On Green");
          this.bhn.FReportImage.AddRowString("Ln Grp Delay, s/veh");
          this.bhn.FReportImage.AddRowString("Ln Grp LOS");
          this.bhn.FReportImage.AddRowString("Approach Vol, veh/h");
          this.bhn.FReportImage.AddRowString("Approach Delay, s/veh");
          this.bhn.FReportImage.AddRowString("Approach LOS");
          // Marks the end of this section and closes the label column, so data columns can restart
          // at the section's first row.
          this.bhn.FReportImage.SetSectionBottom();
          this.bhn.FReportImage.FinishFirstColumn();
          AdditionalClasses.SetOf<TReportOptionsEnum> setOf1 = new AdditionalClasses.SetOf<TReportOptionsEnum>();
          setOf1.Add(TReportOptionsEnum.irVolumeInputs);
          // Column setup has to happen here because the loop below reads mReportImageColNum,
          // mReportColumnAppId and mReportColumnDir for each column.
          this.bhn.DoReportSetupColumns(TReportType.rtHCM2010Signal, setOf1, intersection);
          for (int index2 = 0; index2 <= this.bhn.FReportImage.mReportImageColNum - 1; ++index2)
          {
            this.bhn.FReportImage.StartColumn();
            // Each data column restarts at the section's first row so that its values line up with
            // the labels.
            this.bhn.FReportImage.SetCurFirstRow();
            int num2 = this.bhn.FReportImage.mReportColumnAppId[index2];
            GrapHelpUnit.DirectionEnum mReportColumnDir = this.bhn.FReportImage.mReportColumnDir[index2];
            // If the approach has no lane group for this direction, the column gets no rows at
            // all.
            TSLaneGroup laneGroup1 = (TSLaneGroup) intersection.GetLG(num2, mReportColumnDir);
            if (laneGroup1 != null)
            {
              this.bhn.FReportImage.AddRowString(GrapHelpUnit.GrapHelpUnitUnit.MovementStr(num2, mReportColumnDir));
              TSApproach tsApproach2 = laneGroup1.SLaneGroupSApproach();
              // str4 holds the lane count. A "<" prefix marks a shared right-hand neighbour and a
              // ">" suffix a shared left-hand one, so a lane group shared on both sides shows as
              // "<" + count + ">".
              string str4 = GrapHelpUnit.GrapHelpUnitUnit.dStr(laneGroup1.mLaneGroupLanesNumber);
              // left and right are declared outside the loop. Each column reads whatever this call
              // leaves in them.
              laneGroup1.SLaneGroupSApproach().GetShareDirections(mReportColumnDir, ref left, ref right);
              if (right != GrapHelpUnit.DirectionEnum.LN_NONE && tsApproach2.lngrps[(int) right].mIsSharedBySettings)
                str4 = "<" + str4;
              if (left != GrapHelpUnit.DirectionEnum.LN_NONE && tsApproach2.lngrps[(int) left].mIsSharedBySettings)
                str4 += ">";
              this.bhn.FReportImage.AddRowString(str4);
              this.bhn.FReportImage.AddRowInteger(laneGroup1.laneGroupScenario.mLaneGroupVolume);
              this.bhn.FReportImage.AddRowInteger(SynTIAIntegrationDMUnit.GetFutureVolume(laneGroup1));
              // A NEMA number of 0 means this movement has no phase in the HCM model. The analysis
              // rows are then left blank.
              int nemaBasedOnAppMovement4 = intersection.mHCM2010.ApproachMovementToNema(num2, mReportColumnDir);
              if (nemaBasedOnAppMovement4 == 0)
              {
                this.bhn.FReportImage.AddRowString(string.Empty);
                this.bhn.FReportImage.AddRowString(string.Empty);
                this.bhn.FReportImage.AddRowString(string.Empty);
                this.bhn.FReportImage.AddRowString(string.Empty);
                this.bhn.FReportImage.AddRowString(string.Empty);
                this.bhn.FReportImage.AddRowString(string.Empty);
                this.bhn.FReportImage.AddRowString(string.Empty);
                this.bhn.FReportImage.AddRowString(string.Empty);
                this.bhn.FReportImage.AddRowString(string.Empty);
                this.bhn.FReportImage.AddRowString(string.Empty);
                this.bhn.FReportImage.AddRowString(string.Empty);
                this.bhn.FReportImage.AddRowString(string.Empty);
                this.bhn.FReportImage.AddRowString(string.Empty);
                this.bhn.FReportImage.AddRowString(string.Empty);
                this.bhn.FReportImage.AddRowString(string.Empty);
              }
              else
              {
                // num3 is the NEMA phase of the approach's prime direction.
                // nemaBasedOnAppMovement1 is the through phase, and the approach-level arrays are
                // indexed by it.
                GrapHelpUnit.DirectionEnum prime = tsApproach2.FindPrimeDirection();
                int num3 = intersection.mHCM2010.ApproachMovementToNema(num2, prime);
                int nemaBasedOnAppMovement1 = intersection.mHCM2010.ApproachMovementToNema(num2, GrapHelpUnit.DirectionEnum.LN_THRU);
                this.bhn.FReportImage.AddRowInteger(nemaBasedOnAppMovement4);
                // AwayFromZero rounding turns 2.5 into 3. The default banker's rounding would give
                // 2.
                this.bhn.FReportImage.AddRowInteger((int) System.Math.Round(Convert.ToDouble(intersection.mHCM2010.IntInitialQueN[1, nemaBasedOnAppMovement4]), MidpointRounding.AwayFromZero));
                // Even phases 2, 4, 6 and 8 get a blank pedestrian-bike adjustment. Every other
                // phase number shows the factor to two decimals.
                switch (nemaBasedOnAppMovement4)
                {
                  case 2:
                  case 4:
                  case 6:
                  case 8:
                    this.bhn.FReportImage.AddRowString(string.Empty);
                    break;
                  default:
                    this.bhn.FReportImage.AddRowFloat(intersection.mHCM2010.IntPedBikeSatFlowAdjN[1, nemaBasedOnAppMovement4], (byte) 2);
                    break;
                }
                this.bhn.FReportImage.AddRowFloat(intersection.mHCM2010.IntParkBusSatFlowAdjN[1, nemaBasedOnAppMovement4], (byte) 2);
                this.bhn.FReportImage.AddRowInteger((int) System.Math.Round(Convert.ToDouble(intersection.mHCM2010.IntSatFlowN[1, nemaBasedOnAppMovement4]), MidpointRounding.AwayFromZero));
                this.bhn.FReportImage.AddRowFloat(intersection.mHCM2010.IntVolumeN[1, nemaBasedOnAppMovement4], (byte) 0);
                this.bhn.FReportImage.AddRowInteger(intersection.mHCM2010.IntLanesN[1, nemaBasedOnAppMovement4]);
                // The stored peak hour factor is divided by 100 for display, so a stored 92 prints
                // as 0.92.
                this.bhn.FReportImage.AddRowFloat(laneGroup1.laneGroupScenario.mPeakHourFactor / 100.0, (byte) 2);
                this.bhn.FReportImage.AddRowFloat(intersection.mHCM2010.IntPctHeavyVehN[1, nemaBasedOnAppMovement4], (byte) 0);
                // The opposing right-turn influence is shown as Yes or No only for odd phases 1,
                // 3, 5 and 7. Any other phase gets a blank cell.
                switch (nemaBasedOnAppMovement4)
                {
                  case 1:
                  case 3:
                  case 5:
                  case 7:
                    // Any stored text other than exactly "Yes" is shown as "No".
                    if (intersection.mHCM2010.IntRightLaneInfluenceN[1, nemaBasedOnAppMovement4] == "Yes")
                    {
                      this.bhn.FReportImage.AddRowString("Yes");
                      break;
                    }
                    this.bhn.FReportImage.AddRowString("No");
                    break;
                  default:
                    this.bhn.FReportImage.AddRowString(string.Empty);
                    break;
                }
                // Capacity is rounded, then capped at HCM2010_MAX_CAPACITY, so a computed value
                // above the cap prints as the cap itself.
                long val2 = (int) System.Math.Round(Convert.ToDouble(intersection.mHCM2010.IntCapacityN[1, nemaBasedOnAppMovement4]), MidpointRounding.AwayFromZero);
                if (val2 > (long) CommonConstants.CommonConstantsUnit.HCM2010_MAX_CAPACITY)
                  val2 = (long) CommonConstants.CommonConstantsUnit.HCM2010_MAX_CAPACITY;
                this.bhn.FReportImage.AddRowInteger((int) val2);
                // The platoon ratio is looked up by the lane group's local index rather than by
                // NEMA phase like the neighbouring rows.
                int index1 = HCM2010SignalSupport_ParseData.SignalHCM2010SupportParseData.GetCurrentLocalIndex(intersection, laneGroup1);
                double val1 = intersection.mHCM2010.GetMovementPlatoonRatio(index1);
                // Rounds half up to two decimals. For example, 1.3333 becomes Floor(133.83) = 133,
                // which prints as 1.33.
                this.bhn.FReportImage.AddRowFloat(System.Math.Floor(0.5 + val1 * 100.0) / 100.0, (byte) 2);
                this.bhn.FReportImage.AddRowFloat(intersection.mHCM2010.IntPortionOnGreenN[1, nemaBasedOnAppMovement4], (byte) 2);
                this.bhn.FReportImage.AddRowFloat(intersection.mHCM2010.MovementControlDelay(num2, mReportColumnDir), (byte) 1);
                this.bhn.FReportImage.AddRowString(intersection.mHCM2010.MovementLOS(num2, mReportColumnDir));
                // The approach totals appear only in the column whose phase matches the prime
                // direction's phase. Other columns of the approach get three blanks, which keeps
                // the row count at 18.
                if (nemaBasedOnAppMovement4 == num3)
                {
                  this.bhn.FReportImage.AddRowInteger((int) System.Math.Round(Convert.ToDouble(intersection.mHCM2010.IntApproachVolume[1, nemaBasedOnAppMovement1]), MidpointRounding.AwayFromZero));
                  float num5 = intersection.mHCM2010.IntApproachDelay[1, nemaBasedOnAppMovement1];
                  this.bhn.FReportImage.AddRowFloat(num5, (byte) 1);
                  // With zero approach volume, the LOS cell stays blank even though the volume and
                  // delay are still printed.
                  if ((double) intersection.mHCM2010.IntApproachVolume[1, nemaBasedOnAppMovement1] == 0.0)
                    this.bhn.FReportImage.AddRowString(string.Empty);
                  else
                    this.bhn.FReportImage.AddRowString(intersection.mHCM2010.LOSByDelay(num5));
                }
                else
                {
                  this.bhn.FReportImage.AddRowString(string.Empty);
                  this.bhn.FReportImage.AddRowString(string.Empty);
                  this.bhn.FReportImage.AddRowString(string.Empty);
                }
              }
            }
          }
          // Moves to the bottom of the movement section so the timer section starts below all
          // columns, including any short ones.
          this.bhn.FReportImage.ToSectionBottomRow();
          this.bhn.FReportImage.StartNewSection();
          // Labels for the timer section. After the "Timer:" row come 10 timer rows, which the
          // data columns fill or skip as one block.
          this.bhn.FReportImage.AddRowString("   Timer:");
          this.bhn.FReportImage.AddRowString("Assigned Phs");
          this.bhn.FReportImage.AddRowString("Case No");
          this.bhn.FReportImage.AddRowString("Phs Duration (G+Y+Rc), s");
          this.bhn.FReportImage.AddRowString("Change Period (Y+Rc), s");
          this.bhn.FReportImage.AddRowString("Max Green (Gmax), s");
          this.bhn.FReportImage.AddRowString("Max Allow Headway (MAH), s");
          this.bhn.FReportImage.AddRowString("Max Q Clear (g_c+l1), s");
          this.bhn.FReportImage.AddRowString("Green Ext Time (g_e), s");
          this.bhn.FReportImage.AddRowString("Prob of Phs Call (p_c)");
          this.bhn.FReportImage.AddRowString("Prob of Max Out (p_x)");
          // Three movement blocks, for left, through and right. Each has a new-section header row
          // and two value rows, and the data loop at the timer columns mirrors this with one
          // skipped row plus two rows.
          for (int index2 = 1; index2 <= 3; ++index2)
          {
            this.bhn.FReportImage.AddCurRowFormat(TLineFormat.lfNewSection);
            if (index2 == 1)
              this.bhn.FReportImage.AddRowString("Left-Turn Movement Data");
            else if (index2 == 2)
              this.bhn.FReportImage.AddRowString("Through Movement Data");
            else if (index2 == 3)
              this.bhn.FReportImage.AddRowString("Right-Turn Movement Data");
            this.bhn.FReportImage.AddRowString("Assigned Mvmt");
            this.bhn.FReportImage.AddRowString("Mvmt Sat Flow, veh/h");
          }
          // Three lane-group blocks. The left block has eight extra permitted-left rows and the
          // right block three extra protected-right rows, each framed by lfLine, and the data loop
          // must match these exactly.
          for (int index2 = 1; index2 <= 3; ++index2)
          {
            this.bhn.FReportImage.AddCurRowFormat(TLineFormat.lfNewSection);
            if (index2 == 1)
              this.bhn.FReportImage.AddRowString("Left Lane Group Data");
            else if (index2 == 2)
              this.bhn.FReportImage.AddRowString("Middle Lane Group Data");
            else if (index2 == 3)
              this.bhn.FReportImage.AddRowString("Right Lane Group Data");
            this.bhn.FReportImage.AddRowString("Assigned Mvmt");
            this.bhn.FReportImage.AddRowString("Lane Assignment");
            this.bhn.FReportImage.AddRowString("Lanes in Grp");
            this.bhn.FReportImage.AddRowString("Grp Vol (v), veh/h");
            this.bhn.FReportImage.AddRowString("Grp Sat Flow (s), veh/h/ln");
            this.bhn.FReportImage.AddRowString("Q Serve Time (g_s), s");
            this.bhn.FReportImage.AddRowString("Cycle Q Clear Time (g_c), s");
            if (index2 == 1)
            {
              this.bhn.FReportImage.AddCurRowFormat(TLineFormat.lfLine);
              this.bhn.FReportImage.AddRowString("Perm LT Sat Flow (s_l), veh/h/ln");
              this.bhn.FReportImage.AddRowString("Shared LT Sat Flow (s_sh), veh/h/ln");
              this.bhn.FReportImage.AddRowString("Perm LT Eff Green (g_p), s");
              this.bhn.FReportImage.AddRowString("Perm LT Serve Time (g_u), s");
              this.bhn.FReportImage.AddRowString("Perm LT Q Serve Time (g_ps), s");
              this.bhn.FReportImage.AddRowString("Time to First Blk (g_f), s");
              this.bhn.FReportImage.AddRowString("Serve Time pre Blk (g_fs), s");
              this.bhn.FReportImage.AddRowString("Prop LT Inside Lane (P_L)");
              this.bhn.FReportImage.AddCurRowFormat(TLineFormat.lfLine);
            }
            else if (index2 == 3)
            {
              this.bhn.FReportImage.AddCurRowFormat(TLineFormat.lfLine);
              this.bhn.FReportImage.AddRowString("Prot RT Sat Flow (s_R), veh/h/ln");
              this.bhn.FReportImage.AddRowString("Prot RT Eff Green (g_R), s");
              this.bhn.FReportImage.AddRowString("Prop RT Outside Lane (P_R)");
              this.bhn.FReportImage.AddCurRowFormat(TLineFormat.lfLine);
            }
            this.bhn.FReportImage.AddRowString("Lane Grp Cap (c), veh/h");
            this.bhn.FReportImage.AddRowString("V/C Ratio (X)");
            this.bhn.FReportImage.AddRowString("Avail Cap (c_a), veh/h");
            this.bhn.FReportImage.AddRowString("Upstream Filter (I)");
            this.bhn.FReportImage.AddRowString("Uniform Delay (d1), s/veh");
            this.bhn.FReportImage.AddRowString("Incr Delay (d2), s/veh");
            this.bhn.FReportImage.AddRowString("Initial Q Delay (d3), s/veh");
            this.bhn.FReportImage.AddRowString("Control Delay (d), s/veh");
            this.bhn.FReportImage.AddRowString("1st-Term Q (Q1), veh/ln");
            this.bhn.FReportImage.AddRowString("2nd-Term Q (Q2), veh/ln");
            this.bhn.FReportImage.AddRowString("3rd-Term Q (Q3), veh/ln");
            // The configured percentile goes into the label text, so 95 gives "%ile Back of Q
            // (95%), veh/ln".
            int queueLengthPercentile = ((TSNetwork) intersection.GetNodeNet()).GetQueueLengthPercentile();
            this.bhn.FReportImage.AddRowString("%ile Back of Q Factor (f_B%)");
            this.bhn.FReportImage.AddRowString("%ile Back of Q (" + Convert.ToString(queueLengthPercentile) + "%), veh/ln");
            this.bhn.FReportImage.AddRowString("%ile Storage Ratio (RQ%)");
            this.bhn.FReportImage.AddRowString("Initial Q (Qb), veh");
            this.bhn.FReportImage.AddRowString("Final (Residual) Q (Qe), veh");
            this.bhn.FReportImage.AddRowString("Sat Delay (ds), s/veh");
            this.bhn.FReportImage.AddRowString("Sat Q (Qs), veh");
            this.bhn.FReportImage.AddRowString("Sat Cap (cs), veh/h");
            this.bhn.FReportImage.AddRowString("Initial Q Clear Time (tc), h");
          }
          // Closes the timer label column before the data columns are set up.
          this.bhn.FReportImage.SetSectionBottom();
          this.bhn.FReportImage.FinishFirstColumn();
          this.bhn.FReportImage.AddTabs6();
          AdditionalClasses.SetOf<TReportOptionsEnum> setOf2 = new AdditionalClasses.SetOf<TReportOptionsEnum>();
          setOf2.Add(TReportOptionsEnum.irVolumeInputs);
          // Column setup runs again for this section, with the same report type and options as the
          // first section.
          this.bhn.DoReportSetupColumns(TReportType.rtHCM2010Signal, setOf2, intersection);
          // Footnotes and the overridden marker are reset before the timer columns are written.
          this.bhn.FFootNotes = new AdditionalClasses.SetOf<TFootNotesEnum>();
          GrapHelpUnit.GrapHelpUnitUnit.ResetbOverridden();
          // One column for each of timers 1 to 8. index3 is the timer number used in every Timer
          // array, and in the third dimension index 0 is the phase while 1 to 3 are the movement
          // or lane-group slots.
          for (int index2 = 0; index2 <= 7; ++index2)
          {
            // Every timer column restarts at the top row of the section.
            this.bhn.FReportImage.ToSectionTopRow();
            int index3 = index2 + 1;
            if (index2 < 8)
            {
              this.bhn.FReportImage.StartColumn();
              // The first row is the timer number, shown beside the "Timer:" label.
              this.bhn.FReportImage.AddRowInteger(index3);
              // A timer with no assigned phase skips exactly the 10 rows of the timer block, which
              // keeps the rows below aligned.
              if (intersection.mHCM2010.TimerPhaseAssign[1, index3, 0] != 0)
              {
                this.bhn.FReportImage.AddRowInteger(intersection.mHCM2010.TimerPhaseAssign[1, index3, 0]);
                this.bhn.FReportImage.AddRowFloat(intersection.mHCM2010.caseNo[1, index3], (byte) 1);
                this.bhn.FReportImage.AddRowFloat(intersection.mHCM2010.TimerDuration[1, index3], (byte) 1);
                // When the helper returns false, change period and max green are written as text
                // with a "* " prefix. A note that also starts with "*" can appear in the Notes
                // section.
                if (SynReportUnitUnit.DoHCM2010IsCurrentPhaseInterGreenEqualToSumOfRedAndYellowTimes(index3, intersection.mHCM2010))
                {
                  this.bhn.FReportImage.AddRowFloat(intersection.mHCM2010.TimerIntergreen[1, index3], (byte) 1);
                  this.bhn.FReportImage.AddRowFloat(intersection.mHCM2010.TimerMaxGreen[1, index3], (byte) 1);
                }
                else
                {
                  this.bhn.FReportImage.AddRowString("* " + intersection.mHCM2010.TimerIntergreen[1, index3].ToString("F1"));
                  this.bhn.FReportImage.AddRowString("* " + intersection.mHCM2010.TimerMaxGreen[1, index3].ToString("F1"));
                }
                this.bhn.FReportImage.AddRowFloat(intersection.mHCM2010.TimerMaxAllowHdwy[1, index3], (byte) 1);
                this.bhn.FReportImage.AddRowFloat(intersection.mHCM2010.TimerQueClearTime[1, index3, 0], (byte) 1);
                this.bhn.FReportImage.AddRowFloat(intersection.mHCM2010.TimerGreenExtension[1, index3], (byte) 1);
                this.bhn.FReportImage.AddRowFloat(intersection.mHCM2010.TimerProbOfPhaseCall[1, index3], (byte) 2);
                this.bhn.FReportImage.AddRowFloat(intersection.mHCM2010.TimerProbMaxOut[1, index3], (byte) 2);
              }
              else
                this.bhn.FReportImage.SkipRows(10);
              // For each movement slot, the header row is skipped first. An unassigned slot (0)
              // then skips its two value rows, which keeps the column aligned.
              for (int index4 = 1; index4 <= 3; ++index4)
              {
                this.bhn.FReportImage.SkipRows(1);
                if (intersection.mHCM2010.TimerPhaseAssign[1, index3, index4] != 0)
                {
                  this.bhn.FReportImage.AddRowInteger(intersection.mHCM2010.TimerPhaseAssign[1, index3, index4]);
                  this.bhn.FReportImage.AddRowFloat(intersection.mHCM2010.TimerMvmtSatFlow[1, index3, index4], (byte) 0);
                }
                else
                  this.bhn.FReportImage.SkipRows(2);
              }
              // Every lane-group slot writes its full set of rows whether or not a phase is
              // assigned. This includes the extra left rows for slot 1 and the right rows for slot
              // 3.
              for (int index5 = 1; index5 <= 3; ++index5)
              {
                this.bhn.FReportImage.SkipRows(1);
                this.bhn.FReportImage.AddRowInteger(intersection.mHCM2010.TimerPhaseAssign[1, index3, index5]);
                this.bhn.FReportImage.AddRowString(intersection.mHCM2010.TimerGroupAssignedLanes[1, index3, index5]);
                this.bhn.FReportImage.AddRowInteger(intersection.mHCM2010.TimerGroupLanes[1, index3, index5]);
                this.bhn.FReportImage.AddRowFloat(intersection.mHCM2010.TimerGroupVolume[1, index3, index5], (byte) 0);
                this.bhn.FReportImage.AddRowFloat(intersection.mHCM2010.TimerGroupSatFlow[1, index3, index5], (byte) 0);
                this.bhn.FReportImage.AddRowFloat(intersection.mHCM2010.TimerQueServeTime[1, index3, index5], (byte) 1);
                this.bhn.FReportImage.AddRowFloat(intersection.mHCM2010.TimerQueClearTime[1, index3, index5], (byte) 1);
                // The extra rows and their lfLine marks are written only for slot 1 (left) and
                // slot 3 (right), matching the label layout exactly.
                if (index5 == 1)
                {
                  this.bhn.FReportImage.AddCurRowFormat(TLineFormat.lfLine);
                  this.bhn.FReportImage.AddRowFloat(intersection.mHCM2010.TimerPermSatFlow[1, index3], (byte) 0);
                  this.bhn.FReportImage.AddRowFloat(intersection.mHCM2010.TimerGdiffSatFlow[1, index3], (byte) 0);
                  this.bhn.FReportImage.AddRowFloat(intersection.mHCM2010.TimerPermEffGreen[1, index3], (byte) 1);
                  this.bhn.FReportImage.AddRowFloat(intersection.mHCM2010.TimerPermServeTime[1, index3], (byte) 1);
                  this.bhn.FReportImage.AddRowFloat(intersection.mHCM2010.TimerPermQueServeTime[1, index3], (byte) 1);
                  this.bhn.FReportImage.AddRowFloat(intersection.mHCM2010.TimerTimeToFirstBlk[1, index3], (byte) 1);
                  this.bhn.FReportImage.AddRowFloat(intersection.mHCM2010.TimerQueServeTimeBeforeBlk[1, index3], (byte) 1);
                  this.bhn.FReportImage.AddRowFloat(intersection.mHCM2010.TimerPortionLeftsInsideLane[1, index3], (byte) 2);
                  this.bhn.FReportImage.AddCurRowFormat(TLineFormat.lfLine);
                }
                else if (index5 == 3)
                {
                  this.bhn.FReportImage.AddCurRowFormat(TLineFormat.lfLine);
                  this.bhn.FReportImage.AddRowFloat(intersection.mHCM2010.TimerProtRTSatFlow[1, index3], (byte) 1);
                  this.bhn.FReportImage.AddRowFloat(intersection.mHCM2010.TimerProtRTEffGreen[1, index3], (byte) 1);
                  this.bhn.FReportImage.AddRowFloat(intersection.mHCM2010.TimerPortionRightsOutsideLane[1, index3], (byte) 2);
                  this.bhn.FReportImage.AddCurRowFormat(TLineFormat.lfLine);
                }
                this.bhn.FReportImage.AddRowFloat(intersection.mHCM2010.TimerGroupCapacity[1, index3, index5], (byte) 0);
                // The V/C ratio and, below, the control delay come from methods rather than being
                // read straight from arrays.
                this.bhn.FReportImage.AddRowFloat(intersection.mHCM2010.TimerVolumeToCapacity(index3, index5), (byte) 2);
                this.bhn.FReportImage.AddRowFloat(intersection.mHCM2010.TimerGroupAvailCapacity[1, index3, index5], (byte) 0);
                this.bhn.FReportImage.AddRowFloat(intersection.mHCM2010.TimerGroupFilterFactor[1, index3, index5], (byte) 2);
                this.bhn.FReportImage.AddRowFloat(intersection.mHCM2010.TimerGroupUniformDelay[1, index3, index5], (byte) 1);
                this.bhn.FReportImage.AddRowFloat(intersection.mHCM2010.TimerGroupIncDelay[1, index3, index5], (byte) 1);
                this.bhn.FReportImage.AddRowFloat(intersection.mHCM2010.TimerGroupD3Delay[1, index3, index5], (byte) 1);
                double num = intersection.mHCM2010.TimerControlDelay(index3, index5);
                this.bhn.FReportImage.AddRowFloat(num, (byte) 1);
                this.bhn.FReportImage.AddRowFloat(intersection.mHCM2010.TimerGroupUniformQueue[1, index3, index5], (byte) 1);
                this.bhn.FReportImage.AddRowFloat(intersection.mHCM2010.TimerGroupIncQueue[1, index3, index5], (byte) 1);
                this.bhn.FReportImage.AddRowFloat(intersection.mHCM2010.TimerGroupQ3Queue[1, index3, index5], (byte) 1);
                this.bhn.FReportImage.AddRowFloat(intersection.mHCM2010.TimerGroupQueFactor[1, index3, index5], (byte) 2);
                // Back of queue is (Q1 + Q2) times f_B, plus Q3. For example, Q1 = 4.0, Q2 = 1.0,
                // f_B = 1.2 and Q3 = 0.5 give 6.5.
                double val3 = (intersection.mHCM2010.TimerGroupUniformQueue[1, index3, index5] + intersection.mHCM2010.TimerGroupIncQueue[1, index3, index5]) * intersection.mHCM2010.TimerGroupQueFactor[1, index3, index5] + intersection.mHCM2010.TimerGroupQ3Queue[1, index3, index5];
                this.bhn.FReportImage.AddRowFloat(val3, (byte) 1);
                this.bhn.FReportImage.AddRowFloat(intersection.mHCM2010.TimerGroupStorageRatio[1, index3, index5], (byte) 2);
                this.bhn.FReportImage.AddRowFloat(intersection.mHCM2010.TimerGroupInitialQue[1, index3, index5], (byte) 1);
                this.bhn.FReportImage.AddRowFloat(intersection.mHCM2010.TimerGroupFinalQue[1, index3, index5], (byte) 1);
                this.bhn.FReportImage.AddRowFloat(intersection.mHCM2010.TimerGroupSaturatedDelay[1, index3, index5], (byte) 1);
                this.bhn.FReportImage.AddRowFloat(intersection.mHCM2010.TimerGroupSaturatedQueue[1, index3, index5], (byte) 1);
                this.bhn.FReportImage.AddRowFloat(intersection.mHCM2010.TimerGroupSaturatedCapacity[1, index3, index5], (byte) 0);
                this.bhn.FReportImage.AddRowFloat(intersection.mHCM2010.TimerGroupQueClearTime[1, index3, index5], (byte) 1);
              }
            }
          }
          // Moves below the longest timer column before adding the summary rows.
          this.bhn.FReportImage.ToSectionBottomRow();
          this.bhn.FReportImage.AddCurRowFormat(TLineFormat.lfNewSection);
          this.bhn.FReportImage.AddRowString("Intersection Summary");
          // The delay is shown to one decimal, and the LOS on the next line is derived from the
          // same NodeDelay value.
          this.bhn.FReportImage.AddRowString("HCM 2010 Ctrl Delay, s/veh\t\t\t\u0006" + intersection.mHCM2010.NodeDelay().ToString("F1"));
          this.bhn.FReportImage.AddRowString("HCM 2010 LOS\t\t\t\u0006" + intersection.mHCM2010.LOSByDelay(intersection.mHCM2010.NodeDelay()));
          // The Notes header appears only when the helper reports at least one applicable note.
          // Each flag below then adds its own line on its own.
          if (this.bhn.DoAreAnyNotesApplicableToSignalHCM2010Report(intersection))
          {
            this.bhn.FReportImage.AddCurRowFormat(TLineFormat.lfNewSection);
            this.bhn.FReportImage.AddRowString("Notes");
            if (intersection.nodeScenario.mHCM2010_flagUserApprovedReducingPedGreenToBeLessThanMaxGreen)
              this.bhn.FReportImage.AddRowString("User approved pedestrian interval to be less than phase max green.");
            if (intersection.nodeScenario.mHCM2010TurningMovementVolumeAdjustmentsApprovedByUser)
              this.bhn.FReportImage.AddRowString("User approved volume balancing among the lanes for turning movement.");
            if (intersection.nodeScenario.mHCM2010PermittedProtectedFromSharedLaneConvertedToProtected)
              this.bhn.FReportImage.AddRowString("User approved coversion from 'Pt-Pm' to 'Perm' turn type from shared lane.");
            if (intersection.nodeScenario.mHCM2010UserApproavedIgnoreUTurns)
              this.bhn.FReportImage.AddRowString("User approved ignoring U-Turning movement.");
            if (SynReportUnitUnit.DoHCM2010IsClearanceTimesChanged(intersection.mHCM2010))
              this.bhn.FReportImage.AddRowString("* HCM 2010 computational engine requires equal clearance times for the phases crossing the barrier.");
            if (intersection.nodeScenario.mHCM2010UserApprovedOverlapModification)
              this.bhn.FReportImage.AddRowString("User approved changes to right turn type.");
            // Approach slots 1 to 9 are checked and null ones are skipped. Each flagged approach
            // adds one line, so the same sentence can appear more than once.
            for (int index2 = 1; index2 <= 9; ++index2)
            {
              if (intersection.mApproachs[index2] != null && intersection.mApproachs[index2].approachScenario.mHCM2010FlagUserApprovedThruOnSharedLR)
                this.bhn.FReportImage.AddRowString("Shared L-R not supported by HCM Engine. Results calculated based on Contoso's interpretation of HCM 2010 to continue analysis.");
            }
          }
          // Before rendering, the standard tabs are restored and column pictures re-enabled. The
          // node and its time plan are then attached, with the colour flag set only for the
          // rptColor display.
          this.bhn.FPrintContext.StdTabs(false);
          this.bhn.FReportImage.bDoColumnPic = true;
          this.bhn.FReportImage.SetReportImageNode(intersection, (SynTimePlansUnit.TSTimePlan) intersection.GetTimePlan(), this.bhn.FReportInfo.Display == CommonEnumerations.eReportDisplay.rptColor);
          this.bhn.FReportImage.Render(this.bhn.FPrintContext, this.bhn.FReportInfo);
        }
      }
    }
  }
}
