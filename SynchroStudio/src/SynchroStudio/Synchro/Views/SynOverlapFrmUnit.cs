/*
 * Shows and edits, one column per index, the phase timings of the selected signal's time plan
 * together with that node's virtual controller data: phase compatibility, ring sequences, overlaps
 * and output channels. FormCreate only lays out the grid, with phase rows 1–18, ring rows 20–22,
 * overlap rows 24–27 and channel rows 29–31, split by disabled spacer rows 19, 23 and 28.
 * UpdateData fills the cells from two sources: the time plan reached through the project's active
 * network, and the virtual controller reached through the global net manager. DataChanged sends
 * each edited cell to both PhaseDataChanged and VirtualControllerDataChanged, each acting only on
 * its own rows, then calls UpdateData to redraw. Every data path returns early while
 * mPropFormNodeId is 0, and bulk cell writes are bracketed by SettingUp(true) and
 * SettingUp(false).
 */
namespace SynchroStudio.Synchro.Views
{
    using System;

    using System.Windows;
    using System.Windows.Controls;

    using SynchroStudio.Common.UI.Controls;

    using SynchroStudioCore.Common.Constants;
    using SynchroStudioCore.Common.SupportClasses;
    using SynchroStudioCore.Models.V12.Core;
    using SynchroStudioCore.Synchro;
    using SynchroStudioCore.Synchro.Constants;
    using Graphics;
    using SimTraffic.Models.VirtualController;
    using SynchroStudio.Common.SupportClasses;

    /// <summary>
    /// Interaction logic for SynOverlapFrm.xaml
    /// </summary>
    public partial class SynOverlapFrm : SynPropForm
    {
        /// <summary>
        /// Loads only the XAML layout; the grid is configured later, in FormCreate.
        /// </summary>
        public SynOverlapFrm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Builds the column and row definitions but loads no data. It resets the node and approach
        /// IDs to 0, so UpdateData and the edit handlers do nothing until a node is bound. If any
        /// layout step throws, the error is reported and the remaining rows are skipped, but
        /// SettingUp(false) after the catch still runs.
        /// </summary>
        public void FormCreate(Object Sender, EventArgs e)
        {
            TRowInfo rowInfoToInsert = new TRowInfo();
            TColInfo colInfoToInsert;
            int Idx = 0;
            SIM_RecallTypeEnum RecallType;

            base.FormCreate(Sender, e);

            /* 
             * Set this ASAP the properties form is realized, 
             * so these will be respected.
             */
            mPropSheet.SettingUp(true);

            // The later handlers reach the signal node and its time plan through
            // mPropFormProject.ActiveNetwork.
            mPropFormProject = (SynProject)SynchroDesktopSession.ProjectModel.CurrentProject;

            mPropSheet.Cells[0, 0] = "VIRTUAL CONTROLLER";
            mPropSheet.DefaultColWidth = SynConstants.DEFAULT_COL_PIX_WIDTH;
            // Column 0 carries no data. Data columns start at 1, and UpdateData and the handlers
            // use each column number directly as a phase ID or as an overlap, ring or channel
            // index.
            mPropSheet.ColWidths[0] = SynConstants.ZeroColWidth;
            mPropSheet.RowZeroCol = ColorExtensions.IntToColor(CommonConstants.GRID_HEADER_COLOR_2);
            mPropSheet.EvenRowCol = ColorExtensions.IntToColor(CommonConstants.GRID_EVEN_ROW_COLOR_2);
            mPropSheet.Visibility = Visibility.Visible;
            // Only the grid is shown on this form; Panel1 stays hidden.
            Panel1.Visibility = Visibility.Hidden;

            // Zero means no node is bound. Every handler below checks mPropFormNodeId against 0
            // and returns if it matches.
            mPropFormNodeId = 0;
            mPropFormApproachId = 0;

            // The sheet calls this back for each cell that needs a dynamic list. In this form that
            // is only row 13, the riComboDyn recall row.
            mPropSheet.OnGetStrings = FillRecallComboValues;

            try
            {
                // The extra column is column 0. For example, with OVERLAP_COLUMN_NUMBER = 16 the
                // count is 17, so the data columns are 1..16 and UpdateData loops Aid up to
                // ColCount - 1 = 16.
                mPropSheet.ColCount = SynOverlapFrmUnit.OVERLAP_COLUMN_NUMBER + 1;

                for (Idx = 1; Idx <= SynOverlapFrmUnit.OVERLAP_COLUMN_NUMBER; Idx++)
                {
                    // Each column's heading is its own index as text, and the same index is its
                    // first value, so column 3 is headed "3".
                    colInfoToInsert = new TColInfo(Idx, 0, Convert.ToString(Idx), 0, 0);
                    mPropSheet.SetColInfo(colInfoToInsert, Idx);
                }

                // The row numbers assigned below are hard-coded in the switch statements of both
                // edit handlers, in UpdateData and in FillRecallComboValues. Renumbering a row
                // means changing all four.
                mPropSheet.RowCount = SynOverlapFrmUnit.VC_ROWS_NUMBER;

                // setup rows
                rowInfoToInsert = new TRowInfo(eRowType.riOutput, 0, 32, 0, "Phase ID", "Phase ID", eRowDataSource.rdsCUSTOM);
                mPropSheet.SetRowInfo(rowInfoToInsert, 1);

                // The ranges are ten times the seconds given in the hints. For example, the yellow
                // row allows 20..100 against "2 to 10 s", and all-red allows 0..1200 against "0 to
                // 120 s".
                rowInfoToInsert = new TRowInfo(eRowType.riNumber, 10, 8400, 1, "Minimum Initial Green Time, also called Minimum Green Time", "Minimum Initial (s)", eRowDataSource.rdsCUSTOM);
                mPropSheet.SetRowInfo(rowInfoToInsert, 2);

                rowInfoToInsert = new TRowInfo(eRowType.riNumber, 30, 8400, 1, "Minimum Split (min green + Y + AR, or W + FDW + Y + AR) (3 to 840 s)", "Minimum Split (s)", eRowDataSource.rdsCUSTOM);
                rowInfoToInsert.bMinMaxRed = true;
                mPropSheet.SetRowInfo(rowInfoToInsert, 3);

                rowInfoToInsert = new TRowInfo(eRowType.riNumber, 30, 30000, 1, "Maximum Split, includes Green+Y+AR", "Maximum Split (s)", eRowDataSource.rdsCUSTOM);
                rowInfoToInsert.bMinMaxRed = true;
                mPropSheet.SetRowInfo(rowInfoToInsert, 4);

                rowInfoToInsert = new TRowInfo(eRowType.riNumber, 20, 100, 1, "Yellow time for phase(s). (2 to 10 s)", "Yellow Time (s)", eRowDataSource.rdsCUSTOM);
                mPropSheet.SetRowInfo(rowInfoToInsert, 5);

                rowInfoToInsert = new TRowInfo(eRowType.riNumber, 0, 1200, 1, "All-Red time for phase(s). (0 to 120 s)", "All-Red Time (s)", eRowDataSource.rdsCUSTOM);
                mPropSheet.SetRowInfo(rowInfoToInsert, 6);

                // Check rows use the range 0..2. The check value arrives as ldata and is passed
                // straight to SetPhaseData.
                rowInfoToInsert = new TRowInfo(eRowType.riCheck, 0, 2, 0, "Check On to have this phase come after its phase partner.", "Lagging Phase?", eRowDataSource.rdsCUSTOM);
                mPropSheet.SetRowInfo(rowInfoToInsert, 7);

                rowInfoToInsert = new TRowInfo(eRowType.riNumber, 1, 20, 1, "Optimize Phase Weight (Delays).", "Optimize Phs Weights - Delays", eRowDataSource.rdsCUSTOM);
                mPropSheet.SetRowInfo(rowInfoToInsert, 8);

                rowInfoToInsert = new TRowInfo(eRowType.riNumber, 2, 80, 1, "Vehicle Extension or Maximum Gap (Time Detector extends green.)", "Vehicle Extension (s)", eRowDataSource.rdsCUSTOM);
                mPropSheet.SetRowInfo(rowInfoToInsert, 9);
                
                rowInfoToInsert = new TRowInfo(eRowType.riNumber, 2, 80, 1, "The gap time after reduction. Used with Volume-Density operation.", "Minimum Gap (s)", eRowDataSource.rdsCUSTOM);
                mPropSheet.SetRowInfo(rowInfoToInsert, 10);

                rowInfoToInsert = new TRowInfo(eRowType.riNumber, 0, 1200, 1, "Time before gap time is reduced. Volume-Density operation", "Time Before Reduce (s)", eRowDataSource.rdsCUSTOM);
                mPropSheet.SetRowInfo(rowInfoToInsert, 11);

                rowInfoToInsert = new TRowInfo(eRowType.riNumber, 0, 1200, 1, "Time to reduce gap to minimum. Volume-Density operation", "Time To Reduce (s)", eRowDataSource.rdsCUSTOM);
                mPropSheet.SetRowInfo(rowInfoToInsert, 12);

                // The combo row registers every recall type from NO_RECALL through MAX_RECALL,
                // keyed by the type's byte value with its RecallStrings text. The options each
                // cell actually offers come from FillRecallComboValues.
                rowInfoToInsert = new TRowInfo(eRowType.riComboDyn, 0, 4, 0, "Determines if the phase will appear every cycle and for how long.", "Recall Mode", eRowDataSource.rdsCUSTOM);
                for (RecallType = SIM_RecallTypeEnum.NO_RECALL; (byte)RecallType <= (byte)SIM_RecallTypeEnum.MAX_RECALL; RecallType = RecallType.Next())
                {
                    rowInfoToInsert.SetComboValue((byte)RecallType, PhaseUnitUnit.RecallStrings[(byte)RecallType]);
                }
                mPropSheet.SetRowInfo(rowInfoToInsert, 13);

                rowInfoToInsert = new TRowInfo(eRowType.riNumber, 0, 900, 1, "The time required for a pedestrian walk interval.", "Walk Time (s)", eRowDataSource.rdsCUSTOM);
                mPropSheet.SetRowInfo(rowInfoToInsert, 14);

                rowInfoToInsert = new TRowInfo(eRowType.riNumber, 0, 900, 1, "The time required for a pedestrian flashing don't walk interval.", "Flash Don't Walk (s)", eRowDataSource.rdsCUSTOM);
                mPropSheet.SetRowInfo(rowInfoToInsert, 15);

                rowInfoToInsert = new TRowInfo(eRowType.riCheck, 0, 2, 0, "Check On, for this phase come on when servicing other ring.", "Dual Entry?", eRowDataSource.rdsCUSTOM);
                mPropSheet.SetRowInfo(rowInfoToInsert, 16);

                rowInfoToInsert = new TRowInfo(eRowType.riCheck, 0, 2, 0, "Check if Force Off is fixed and uncheck if Force Off Floats.", "Fixed Force Off?", eRowDataSource.rdsCUSTOM);
                mPropSheet.SetRowInfo(rowInfoToInsert, 17);

                // Memo rows hold a phase list as text. VirtualControllerDataChanged turns that
                // text back into arrays with DecodePhaseStr, and UpdateData builds it with
                // EncodePhaseStr using a space separator.
                rowInfoToInsert = new TRowInfo(eRowType.riMemo, 0, 8, 0, "Phase Compatibility", "Phase Compatibility", eRowDataSource.rdsCUSTOM);
                mPropSheet.SetRowInfo(rowInfoToInsert, 18);

                // Spacer row 19 holds no value. UpdateData only touches it when a column has no
                // phase, and then disables it along with rows 1–18.
                rowInfoToInsert = new TRowInfo(eRowType.riDisabled, 0, 99, 0, string.Empty, string.Empty);
                mPropSheet.SetRowInfo(rowInfoToInsert, 19);

                // UpdateData fills this output row with the column index itself, as it does for
                // the Overlap ID and Channel ID rows.
                rowInfoToInsert = new TRowInfo(eRowType.riOutput, 0, 32, 0, "Ring Position", "Ring Position", eRowDataSource.rdsCUSTOM);
                mPropSheet.SetRowInfo(rowInfoToInsert, 20);

                rowInfoToInsert = new TRowInfo(eRowType.riNumber, 0, 16, 0, "Ring 1 Phase Sequence", "Ring 1 Phase Sequence", eRowDataSource.rdsCUSTOM);
                mPropSheet.SetRowInfo(rowInfoToInsert, 21);

                rowInfoToInsert = new TRowInfo(eRowType.riNumber, 0, 16, 0, "Ring 2 Phase Sequence", "Ring 2 Phase Sequence", eRowDataSource.rdsCUSTOM);
                mPropSheet.SetRowInfo(rowInfoToInsert, 22);

                rowInfoToInsert = new TRowInfo(eRowType.riDisabled, 0, 99, 0, string.Empty, string.Empty);
                mPropSheet.SetRowInfo(rowInfoToInsert, 23);

                rowInfoToInsert = new TRowInfo(eRowType.riOutput, 0, 32, 0, "Overlap ID", "Overlap ID", eRowDataSource.rdsCUSTOM);
                mPropSheet.SetRowInfo(rowInfoToInsert, 24);

                // When the type equals VC_OVERLAP_TYPE_NONE, UpdateData disables rows 26 and 27
                // for that column.
                rowInfoToInsert = new TRowInfo(eRowType.riNumber, 0, 99, 0, "Overlap Type", "Overlap Type", eRowDataSource.rdsCUSTOM);
                mPropSheet.SetRowInfo(rowInfoToInsert, 25);

                rowInfoToInsert = new TRowInfo(eRowType.riMemo, 0, 8, 0, "Overlap Included Phase(s)", "Overlap Included Phases", eRowDataSource.rdsCUSTOM);
                mPropSheet.SetRowInfo(rowInfoToInsert, 26);

                rowInfoToInsert = new TRowInfo(eRowType.riMemo, 0, 8, 0, "Overlap Modifier Phase(s)", "Overlap Modifier Phases", eRowDataSource.rdsCUSTOM);
                mPropSheet.SetRowInfo(rowInfoToInsert, 27);

                rowInfoToInsert = new TRowInfo(eRowType.riDisabled, 0, 99, 0, string.Empty, string.Empty);
                mPropSheet.SetRowInfo(rowInfoToInsert, 28);

                rowInfoToInsert = new TRowInfo(eRowType.riOutput, 0, 32, 0, "Channel ID", "Channel ID", eRowDataSource.rdsCUSTOM);
                mPropSheet.SetRowInfo(rowInfoToInsert, 29);

                // When the type equals VC_CHANNEL_TYPE_NONE, UpdateData disables the Channel
                // Source row 31 for that column.
                rowInfoToInsert = new TRowInfo(eRowType.riNumber, 0, 99, 0, "Channel Source Type", "Channel Type", eRowDataSource.rdsCUSTOM);
                mPropSheet.SetRowInfo(rowInfoToInsert, 30);

                rowInfoToInsert = new TRowInfo(eRowType.riNumber, 0, 99, 0, "Channel Source ID", "Channel Source", eRowDataSource.rdsCUSTOM);
                mPropSheet.SetRowInfo(rowInfoToInsert, 31);
            }
            catch (Exception E)
            {
                // The method name is passed along so the reported error shows where it came from.
                CommonExceptions.PrepareAndRaiseException(SynchroDesktopSession.ProjectModel, E.Message, "SynOverlapFrm.FormCreate", TExceptionLevel.elError, "Main");
            }

            // Done with setting values, turn back on OnData along with any other thing that might be turned off for this procedure
            mPropSheet.SettingUp(false);
        }

        /// <summary>
        /// Opens the property form for one arm of the bound node. The arm ID is the character at
        /// index 2 of the sender's Name, converted by dVal. Arm 0 opens the form full screen. Any
        /// other arm that exists opens in the side panel, except arm 5, which opens nothing.
        /// </summary>
        public void SB4Click(Object Sender, RoutedEventArgs e)
        {
            CoreNode Node;
            int ArmId = 0;

            // No node is bound, so there is nothing to open.
            if (mPropFormNodeId == 0)
            {
                return;
            }

            // gets the arm Id from the name  B(armid)
            ArmId = GrapHelpUnitUnit.dVal(((Control)Sender).Name[2].ToString());
            Node = ((CoreNetwork)mPropFormProject.ActiveNetwork).NetNode(mPropFormNodeId);
            // An arm with no adjacent node does not exist at this intersection, so the click is
            // ignored.
            if ((ArmId > 0) && (Node.GetAdjacentNodeId(ArmId) == 0)) // if this is not present then there is no arm for this movement.
            {
                return;
            }

            if (ArmId == 0)
            {
                SynMainFrmModel.frmSynchroMain.DoOpenPropertyForm(SynMainFrmModel.frmSynchroMain.DoGetUserFormType(), mPropFormNodeId, ArmId, true, TFormView.fvFullScreen);
            }
            else if (ArmId != 5) // open provisions for arms, not individually
            {
                SynMainFrmModel.frmSynchroMain.DoOpenPropertyForm(SynMainFrmModel.frmSynchroMain.DoGetUserFormType(), mPropFormNodeId, ArmId, true, TFormView.fvSidePanel);
            }
        }

        /// <summary>
        /// Closing this form returns the main window to the map view.
        /// </summary>
        public void CloseBoxClick(Object Sender, RoutedEventArgs e)
        {
            SynMainFrmModel.frmSynchroMain.OpenMapView();
        }

        /// <summary>
        /// Called through OnGetStrings for each cell that needs dropdown options. Because strns is
        /// reused between calls, it is cleared first, and every row other than 13 is left with an
        /// empty list.
        /// </summary>
        private void FillRecallComboValues(Object Sender, int c, int r, TStrings strns)
        {
            bool cond = false;
            SIM_RecallTypeEnum RecallType;

            // Fill options for phase recall modes

            // comes in here for each cell if want to show dynamic options per cell

            //adds each time we give control to clear first the contents.  strns is a member of TSynPropSingleGrid
            strns.Clear();

            if (r == 13) // Phase recall mode row ( Was 8 in original grid.
            {
                cond = false;
                // verify if phase is a ped phase
                if (mPropSheet.Cells[c, r] == PhaseUnitUnit.RecallStrings[4] || mPropSheet.Cells[c, r] == PhaseUnitUnit.RecallStrings[5])
                {
                    cond = true;
                }
                if (cond)
                {
                    for (RecallType = SIM_RecallTypeEnum.COORD_RECALL; (byte)RecallType <= (byte)SIM_RecallTypeEnum.COORD_MIN_RECALL; RecallType = RecallType.Next())
                    {
                        strns.Add(PhaseUnitUnit.RecallStrings[(byte)RecallType], null);
                    }
                }
                else
                {
                    for (RecallType = SIM_RecallTypeEnum.NO_RECALL; (byte)RecallType <= (byte)SIM_RecallTypeEnum.MAX_RECALL; RecallType = RecallType.Next())
                    {
                        strns.Add(PhaseUnitUnit.RecallStrings[(byte)RecallType], null);
                    }
                }
            }
        }

        /// <summary>
        /// Writes one edited cell into the matching phase of the bound signal's time plan. It
        /// returns without a change if the node or plan is missing, if the plan is locked, or if
        /// the column has no phase. Only rows 2–17 are handled here; any other row falls through
        /// the switch untouched. ldata is the cell's numeric value, and for row 13 the cell text is
        /// used instead.
        /// </summary>
        private void PhaseDataChanged(Object Sender, int c, int r, int ldata, string data)
        {
            SynSignal Node;
            SynTimePlan TP;
            SIM_RecallTypeEnum RecallType = SIM_RecallTypeEnum.NO_RECALL;
            SynPhase Phase;
            // c and r returns column and row, of only one cell
            int phaseID = 0;

            if (mPropFormNodeId == 0)
            {
                return;
            }

            Node = (SynSignal)((CoreNetwork)mPropFormProject.ActiveNetwork).NetNode(mPropFormNodeId);
            if (Node == null)
            {
                return;
            }
            TP = (SynTimePlan)Node.GetTimePlan();
            if (TP == null)
            {
                return;
            }

            // A locked plan logs a timings error and keeps its values. DataChanged then calls
            // UpdateData, which writes the stored value back over the rejected edit.
            if (TP.timePlanScenario.mTimePlanIsLocked)
            {
                SynchroDesktopSession.ProjectModel.ErrorLog.AddError(CommonConstants.TIMINGS_LOG_TYPE, CommonConstants.TIMINGS_LOCKED_VALUE_MESSAGE);
                return;
            }

            // Unlike UpdateData, which looks the phase up by the raw column number, this maps the
            // column to a phase ID through the sheet's column info.
            phaseID = mPropSheet.GetColApproachId(c);
            Phase = TP.GetPhaseObject(phaseID);
            if (Phase == null)
            {
                return;
            }

            /* r is the label for the row
            valid r values are the row numbers of this grid, not zero based but 1 based
             */
            switch (r)
            {
                case 2: // Initial Green
                    Phase.SetPhaseData(ldata, ePhItem.itMinGreen, false);
                    break;
                case 3: // Minimum Split
                    Phase.SetPhaseData(ldata, ePhItem.itMinSplit, false);
                    break;
                case 4: // Maximum Split (green + yellow + AR)
                    Phase.SetPhaseData(ldata, ePhItem.itmaxSplit, false);
                    break;
                case 5: // Yellow Time
                    Phase.SetPhaseData(ldata, ePhItem.ityellowTime, false);
                    break;
                case 6: // All Red Time
                    Phase.SetPhaseData(ldata, ePhItem.itAllRedTime, false);
                    break;
                case 7: // Lag phase?
                    Phase.SetPhaseData(ldata, ePhItem.itLagging, false);
                    break;
                case 8: // Weight Delay
                    Phase.SetPhaseData(ldata, ePhItem.itPhaseWeightDelay, false);
                    break;
                case 9: // Vehicle Extension
                    Phase.SetPhaseData(ldata, ePhItem.itMaxExt10, false);
                    break;
                case 10: // Minimum Gap
                    Phase.SetPhaseData(ldata, ePhItem.itMinExt10, false);
                    break;
                case 11: // Time before reduce
                    Phase.SetPhaseData(ldata, ePhItem.itTimeBeforeReduce, false);
                    break;
                case 12: // Time to Reduce
                    Phase.SetPhaseData(ldata, ePhItem.itTimeToReduce, false);
                    break;
                case 13: // Recall Mode
                    // The chosen text is matched against every string from NO_RECALL through
                    // COORD_MIN_RECALL, so the coordinated options FillRecallComboValues can offer
                    // are found too. The first match is stored as its byte value; text that
                    // matches nothing leaves the recall unchanged.
                    for (RecallType = SIM_RecallTypeEnum.NO_RECALL; (byte)RecallType <= (byte)SIM_RecallTypeEnum.COORD_MIN_RECALL; RecallType = RecallType.Next())
                    {
                        if (data == PhaseUnitUnit.RecallStrings[(byte)RecallType])
                        {
                            Phase.SetPhaseData((byte)RecallType, ePhItem.itRecall, false);
                            break;
                        }
                    }
                    break;
                case 14: // Walk time
                    Phase.SetPhaseData(ldata, ePhItem.itWalkTime, false);
                    break;
                case 15: // Flashing Don't Walk
                    Phase.SetPhaseData(ldata, ePhItem.itDontWalkTime, false);
                    break;
                case 16: // Dual Entry?
                    Phase.SetPhaseData(ldata, ePhItem.itDualEntry, false);
                    break;
                case 17: // Fixed Force Off?
                    // The Fixed Force Off row is stored as itInhibitMax; UpdateData reads it back
                    // from mPhaseInhibitMax.
                    Phase.SetPhaseData(ldata, ePhItem.itInhibitMax, false);
                    break;
            }
        }

        /// <summary>
        /// Applies one edited cell to the mVirtualControllerData of the node held by the global net
        /// manager. It does nothing unless that node is a TSignalized whose controller is a
        /// TVirtualController. The column c is used directly as the index into the overlap, ring
        /// and channel arrays and as the row of mCompatiblePhases, so those arrays are addressed
        /// 1..N like the grid columns.
        /// </summary>
        private void VirtualControllerDataChanged(Object Sender, int c, int r, int ldata, string data)
        {
            VirtualControllerData VCData = new VirtualControllerData();

            if (mPropFormNodeId == 0)
            {
                return;
            }
            if (!(NetManagerHelper.gNetManager.mNodes[mPropFormNodeId] is TSignalized))
            {
                return;
            }

            TSignalized thisNode = (TSignalized)NetManagerHelper.gNetManager.mNodes[mPropFormNodeId];

            if (!(thisNode.mSignalController is TVirtualController))
            {
                return;
            }

            // The VirtualControllerData created at declaration is replaced here by the
            // controller's own data.
            VCData = ((TVirtualController)thisNode.mSignalController).mVirtualControllerData;

            switch (r)
            {
                case 18: // Compatible Phase
                    // Copies row c of the compatibility table, lets DecodePhaseStr overwrite the
                    // copy from the cell text, and writes the result back with SetRow.
                    int[] Col = ArrayExtensions.GetRow(VCData.mCompatiblePhases, c);
                    GrapHelpUnitUnit.DecodePhaseStr(data, ref Col);
                    ArrayRowExtensions.SetRow(VCData.mCompatiblePhases, c, Col);
                    break;

                case 25: // Overlap Type
                    VCData.mVirtualControllerOverlaps[c].mOverlapType = ldata;
                    break;
                case 26: // Overlap Included Phases
                    // Here the text is decoded straight into the overlap's array through ref, so
                    // no copy and write-back is needed.
                    GrapHelpUnitUnit.DecodePhaseStr(data, ref VCData.mVirtualControllerOverlaps[c]
                        .mOverlapIncludedPhases);
                    break;
                case 27: // Overlap Modifier Phases
                    GrapHelpUnitUnit.DecodePhaseStr(data, ref VCData.mVirtualControllerOverlaps[c]
                        .mOverlapModifierPhases);
                    break;
                case 21: // VC Ring 1 Phase Sequence
                    VCData.mVirtualControllerRing1[c] = ldata;
                    break;
                case 22: // VC Ring 2 Phase Sequence
                    VCData.mVirtualControllerRing2[c] = ldata;
                    break;
                case 30: // Channel Source Type
                    VCData.mVirtualControllerChannels[c].mChannelType = ldata;
                    break;
                case 31: // Channel Source ID
                    VCData.mVirtualControllerChannels[c].mChannelSource = ldata;
                    break;
            }
        }

        /// <summary>
        /// Tells the base form which child window kind this form is.
        /// </summary>
        protected override eChildWindow PropFormType()
        {
            return eChildWindow.cwOverlaps;
        }

        /// <summary>
        /// Called for each edited cell. Both handlers run on every edit because each ignores rows
        /// it does not own: phase rows 2–17 in one, and rows 18, 21, 22, 25–27, 30 and 31 in the
        /// other. UpdateData then redraws the grid, which reverts rejected edits and refreshes
        /// states that depend on other cells, such as rows 26–27 after the overlap type changes.
        /// </summary>
        protected override void DataChanged(object Sender, int c, int r, int ldata, string data)
        {
            if (mPropFormNodeId == 0)
            {
                return;
            }
            PhaseDataChanged(Sender, c, r, ldata, data);
            VirtualControllerDataChanged(Sender, c, r, ldata, data);

            UpdateData();
        }

        /// <summary>
        /// Refills every data column from the stored data. Unless the node has a virtual controller
        /// in the net manager and a signal with a time plan in the project network, it returns
        /// without touching the grid. For a column with no phase, rows 1–19 are disabled with 0.
        /// The overlap, ring and channel rows are written for every column, whether or not a phase
        /// exists.
        /// </summary>
        public override void UpdateData()
        {
            SynSignal Node;
            SynTimePlan TP;
            int Aid = 0;
            int r = 0;
            int c = 0;
            SynPhase Phase;
            TSignalized thisNode;

            VirtualControllerData VCData = new VirtualControllerData();

            if (mPropFormNodeId == 0)
            {
                return;
            }
            if (!(NetManagerHelper.gNetManager.mNodes[mPropFormNodeId] is TSignalized))
            {
                return;
            }
            thisNode = (TSignalized)NetManagerHelper.gNetManager.mNodes[mPropFormNodeId];
            if (!(thisNode.mSignalController is TVirtualController))
            {
                return;
            }
            VCData = ((TVirtualController)thisNode.mSignalController).mVirtualControllerData;

            Node = (SynSignal)((CoreNetwork)mPropFormProject.ActiveNetwork).NetNode(mPropFormNodeId);
            if (Node == null)
            {
                return;
            }
            TP = (SynTimePlan)Node.GetTimePlan();
            if (TP == null)
            {
                return;
            }

            mPropSheet.SettingUp(true);

            try
            {
                for (Aid = 1; Aid <= mPropSheet.ColCount - 1; Aid++)
                {
                    c = Aid;

                    // The column number itself is taken as the phase ID.
                    Phase = TP.GetPhaseObject(c);
                    if (Phase == null)
                    {
                        // The loop runs through 19 so the spacer row is disabled together with the
                        // phase rows.
                        for (r = 1; r <= 19; r++)
                        {
                            mPropSheet.SetCellLong(Aid, r, 0, eCellStat.csDisabled);
                        }
                    }
                    else
                    {
                        mPropSheet.SetCellLong(Aid, 1, c, eCellStat.csNormal); // Phase ID
                        mPropSheet.SetCellLong(Aid, 2, Phase.mPhaseMinGreen, eCellStat.csNormal); // Initial Green
                        mPropSheet.SetCellLong(Aid, 3, Phase.fminSplit, eCellStat.csNormal); // Minimum Split
                        mPropSheet.SetCellLong(Aid, 4, Phase.fmaxSplit, eCellStat.csNormal); // Max Split (green + yellow + AR)
                        mPropSheet.SetCellLong(Aid, 5, Phase.mPhaseYellowTime, eCellStat.csNormal); // Yellow Time
                        mPropSheet.SetCellLong(Aid, 6, Phase.mPhaseAllRedtime, eCellStat.csNormal); // All Red Time
                        // this was missing and caused check lag phase to refresh the value for Recall Mode.
                        mPropSheet.SetCellLong(Aid, 7, Convert.ToInt32(TP.GetLagging(c)), eCellStat.csNormal); // Lag phase?


                        mPropSheet.SetCellLong(Aid, 8, Phase.mPhaseWeightDelay, eCellStat.csNormal); // Weight Delay
                        mPropSheet.SetCellLong(Aid, 9, Phase.mVehicleExtension10, eCellStat.csNormal); // Vehicle Extension
                        mPropSheet.SetCellLong(Aid, 10, Phase.mMinimumGap10, eCellStat.csNormal); // Gap
                        mPropSheet.SetCellLong(Aid, 11, Phase.mTimeBeforeReduce, eCellStat.csNormal); // Time Before Reduce
                        mPropSheet.SetCellLong(Aid, 12, Phase.mTimeToReduce, eCellStat.csNormal); // Time to Reduce
                        // The recall cell uses two sources. If the plan's recall for this phase is
                        // COORD_RECALL or higher, the cell shows RecallStrings[5] when the phase's
                        // own recall is COORD_MIN_RECALL and RecallStrings[4] otherwise. For
                        // example, a plan recall of COORD_RECALL with a phase recall of
                        // COORD_MIN_RECALL shows [5]. Any lower plan recall shows the string
                        // indexed by the phase's own recall byte.
                        if ((byte)TP.GetRecall(c) >= (byte)SIM_RecallTypeEnum.COORD_RECALL)
                        {
                            if (Phase.mPhaseRecall == SIM_RecallTypeEnum.COORD_MIN_RECALL)
                            {
                                mPropSheet.SetCellString(Aid, 13, PhaseUnitUnit.RecallStrings[5], eCellStat.csNormal);
                            }
                            else
                            {
                                mPropSheet.SetCellString(Aid, 13, PhaseUnitUnit.RecallStrings[4], eCellStat.csNormal);
                            }
                        }
                        else
                        {
                            mPropSheet.SetCellString(Aid, 13, PhaseUnitUnit.RecallStrings[(byte)Phase.mPhaseRecall], eCellStat.csNormal); //recallmode
                        }
                        // Walk and flash-don't-walk values apply only to pedestrian phases. Other
                        // phases show 0 in disabled cells.
                        if (Phase.mIsPedestrianPhase)
                        {
                            mPropSheet.SetCellLong(Aid, 14, Phase.mWalkTime, eCellStat.csNormal); // Walk Time
                            mPropSheet.SetCellLong(Aid, 15, Phase.mFlashDontWalkTime, eCellStat.csNormal); // FDW Time
                        }
                        else
                        {
                            mPropSheet.SetCellLong(Aid, 14, 0, eCellStat.csDisabled); // ped plase info not used
                            mPropSheet.SetCellLong(Aid, 15, 0, eCellStat.csDisabled); // ped plase info not used
                        }
                        // The boolean settings are converted to 0 or 1 to match the 0..2 range of
                        // the check rows.
                        mPropSheet.SetCellLong(Aid, 16, Convert.ToInt32(Phase.mPhaseDualEntry), eCellStat.csNormal); // dual entry
                        mPropSheet.SetCellLong(Aid, 17, Convert.ToInt32(Phase.mPhaseInhibitMax), eCellStat.csNormal); // fixed force off
                        // Compatible Phase
                        mPropSheet.SetCellString(Aid, 18, GrapHelpUnitUnit.EncodePhaseStr(ArrayExtensions.GetRow(VCData.mCompatiblePhases, Aid), " "), eCellStat.csNormal);
                    }
                    // Overlap stuff
                    mPropSheet.SetCellLong(Aid, 24, Aid, eCellStat.csNormal); // Overlap ID
                    // The overlap type is always editable. It decides below whether the included
                    // and modifier phase rows can be edited.
                    mPropSheet.SetCellLong(Aid, 25, VCData.mVirtualControllerOverlaps[Aid].mOverlapType, eCellStat.csNormal); // Overlap Type
                    // When the type is VC_OVERLAP_TYPE_NONE, the stored phase lists are still
                    // shown as text, but in disabled cells.
                    if (VCData.mVirtualControllerOverlaps[Aid].mOverlapType != SimConstants.VC_OVERLAP_TYPE_NONE)
                    {
                        mPropSheet.SetCellString(Aid, 26, GrapHelpUnitUnit.EncodePhaseStr(VCData.mVirtualControllerOverlaps[Aid].mOverlapIncludedPhases, " "), eCellStat.csNormal);
                        mPropSheet.SetCellString(Aid, 27, GrapHelpUnitUnit.EncodePhaseStr(VCData.mVirtualControllerOverlaps[Aid].mOverlapModifierPhases, " "), eCellStat.csNormal);
                    }
                    else
                    {
                        mPropSheet.SetCellString(Aid, 26, GrapHelpUnitUnit.EncodePhaseStr(VCData.mVirtualControllerOverlaps[Aid].mOverlapIncludedPhases, " "), eCellStat.csDisabled);
                        mPropSheet.SetCellString(Aid, 27, GrapHelpUnitUnit.EncodePhaseStr(VCData.mVirtualControllerOverlaps[Aid].mOverlapModifierPhases, " "), eCellStat.csDisabled);
                    }


                    // Ring Position Stuff
                    mPropSheet.SetCellLong(Aid, 20, Aid, eCellStat.csNormal); // Ring Position
                    // The ring sequence values are read from the same 1-based index as the column.
                    mPropSheet.SetCellLong(Aid, 21, VCData.mVirtualControllerRing1[Aid], eCellStat.csNormal); // Ring 1
                    mPropSheet.SetCellLong(Aid, 22, VCData.mVirtualControllerRing2[Aid], eCellStat.csNormal); // Ring 2

                    // Channel Stuff
                    mPropSheet.SetCellLong(Aid, 29, Aid, eCellStat.csNormal); // Channel ID
                    mPropSheet.SetCellLong(Aid, 30, VCData.mVirtualControllerChannels[Aid].mChannelType, eCellStat.csNormal); // Channel Type
                    // A channel whose type is VC_CHANNEL_TYPE_NONE still shows its source, but in
                    // a disabled cell.
                    if (VCData.mVirtualControllerChannels[Aid].mChannelType != SimConstants.VC_CHANNEL_TYPE_NONE)
                    {
                        mPropSheet.SetCellLong(Aid, 31, VCData.mVirtualControllerChannels[Aid].mChannelSource, eCellStat.csNormal); // Channel Source
                    }
                    else
                    {
                        mPropSheet.SetCellLong(Aid, 31, VCData.mVirtualControllerChannels[Aid].mChannelSource, eCellStat.csDisabled); // Channel Source
                    }
                }

                // The active cell is restored after the refill only when the grid has focus.
                if (mPropSheet.HasFocus)
                {
                    SetActiveCellToCurrent();
                }
            }
            catch (Exception E)
            {
                // Errors are reported under this method's name. SettingUp(false) after the catch
                // still runs, so a failed refill does not leave the grid in setup mode.
                CommonExceptions.PrepareAndRaiseException(SynchroDesktopSession.ProjectModel, E.Message, "SynOverlapFrm.UpdateData", TExceptionLevel.elError, "Main");
            }
            mPropSheet.SettingUp(false);
        }
    }
}
