/*
 * Keeps a DataTable in step with the project's network scenarios and writes edits back to them.
 * UpdateScenariosTable refills the rows from FProject.NetworkScenarios. Any later cell edit raises
 * ColumnChanged, which sends the whole row to UpdateScenarioInfo. Creating, deleting and copying
 * data between scenarios each wrap their project changes in BeginTrans/EndTrans. Creating and
 * deleting then copy or erase that scenario's sections in the network INI file, which are named by
 * the scenario GUID in braces. GetNextScenarioNameSequence proposes a numbered name above every
 * matching existing name.
 */
using AdditionalClasses;
using modelBase;
using SynchroStudio.Models.V12.Core;
using SynchroStudio.Synchro;
using SynNetworkSUnit;
using CommonConstants;
using SynchroATMSInt;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace modelScenarioManager
{
    public class TScenarioManager : TModelBase
    {
        /// <summary>
        /// Taken from the global current project when the manager is built and replaceable through
        /// Project; several methods cast it to TSProject or its networks to TSNetwork, so it must
        /// be that runtime type for them to work.
        /// </summary>
        internal TCProject FProject;

        /// <summary>
        /// A scenario is a network of the project, so the active scenario's ID is simply the active
        /// network's NetworkID.
        /// </summary>
        private Guid GetActiveScenarioID()
        {
            return FProject.ActiveNetwork.NetworkID;
        }

        /// <summary>
        /// Backs the ActiveScenarioID setter; switching scenarios is left entirely to the project.
        /// </summary>
        private void SetActiveScenarioID(Guid aScenarioID)
        {
            FProject.SetActiveNetwork(aScenarioID);
        }

        /// <summary>
        /// Column names are used as string keys in UpdateScenariosTable, UpdateScenarioInfo and
        /// GetActiveScenarioName, so renaming a column means changing all of them.
        /// </summary>
        internal DataTable FScenariosTable = new DataTable();

        /// <summary>
        /// creation of a scenario data table object and defining its columns
        /// </summary>
        public TScenarioManager()
        {
            // Read once here; if the global current project changes later, this manager keeps the
            // old one unless Project is assigned.
            FProject = (TCProject)CommonConstants.CommonConstantsUnit.gCurrentProject;

            FScenariosTable = new DataTable();
            FScenariosTable.Columns.Add("ScenarioID", typeof(Guid));
            FScenariosTable.Columns.Add("ScenarioName", typeof(string));
            FScenariosTable.Columns.Add("ScenarioDescription", typeof(string));
            FScenariosTable.Columns.Add("Alternative", typeof(string));
            FScenariosTable.Columns.Add("TimingPlan", typeof(string));
            FScenariosTable.Columns.Add("ScenarioDate", typeof(DateTime));
            FScenariosTable.Columns.Add("Analyst", typeof(string));
            FScenariosTable.AcceptChanges();
        }

        /// <summary>
        /// Update the Scenarios table with the content of the networks list of the active Synchro document
        /// </summary>
        public DataTable UpdateScenariosTable()
        {
            // The handler is detached while rows are rebuilt so that filling cells from the
            // project cannot route back through ScenariosTableAfterPost and write into the
            // networks being read.
            FScenariosTable.ColumnChanged -= ScenariosTableAfterPost;
            FScenariosTable.Clear();
            TNetworkScenario FragCurNetworkScenario;

            // One row is produced for each network, in the project's order, with ScenarioID
            // holding the network's GUID.
            foreach (TCNetwork network in FProject.NetworkScenarios)
            {
                FragCurNetworkScenario = network.networkScenario;
                DataRow MyDataRow = FScenariosTable.NewRow();
                MyDataRow["ScenarioID"] = network.NetworkID;
                MyDataRow["ScenarioName"] = FragCurNetworkScenario.ScenarioName;
                MyDataRow["ScenarioDescription"] = FragCurNetworkScenario.FileDesc;
                MyDataRow["Alternative"] = FragCurNetworkScenario.altern;
                MyDataRow["TimingPlan"] = FragCurNetworkScenario.dataTiming;
                // The table holds one combined date and time, built by adding dataTime minutes to
                // DataDate, so a dataTime of 90 shows as 01:30 on that date.
                MyDataRow["ScenarioDate"] = FragCurNetworkScenario.DataDate.AddMinutes(FragCurNetworkScenario.dataTime);
                MyDataRow["Analyst"] = FragCurNetworkScenario.analyst;
                FScenariosTable.Rows.Add(MyDataRow);
                // Accepting after each add leaves every row Unchanged, so the returned table
                // reports no pending edits.
                FScenariosTable.AcceptChanges();
            }

            // Reattached only after the table is fully rebuilt; from here every user edit of a
            // cell writes back.
            FScenariosTable.ColumnChanged += ScenariosTableAfterPost;
            // The same table instance is returned on every call, so anything bound to it sees the
            // refreshed rows.
            return FScenariosTable;
        }

        /// <summary>
        /// Update Scenario info from the given data row
        /// </summary>
        /// <param name="row"></param>
        public void UpdateScenarioInfo(DataRow row)
        {
            DateTime BaseDate;
            BaseDate = new DateTime();

            ((TSNetwork)FProject.ActiveNetwork).BeginTrans(true);

            // The network that is written is found by the row's ScenarioID, while the transaction
            // calls and ChangedScenarioHeader around it act on the active network.
            TNetworkScenario CurrentNetworkScenario = FProject.GetNetworkById(Guid.Parse(row["ScenarioID"].ToString())).networkScenario;

            // Convert.ToString turns a DBNull cell into an empty string, so blank text columns
            // clear the matching field rather than failing.
            CurrentNetworkScenario.ScenarioName = Convert.ToString(row["ScenarioName"]);
            CurrentNetworkScenario.FileDesc = Convert.ToString(row["ScenarioDescription"]);
            CurrentNetworkScenario.altern = Convert.ToString(row["Alternative"]);
            CurrentNetworkScenario.dataTiming = Convert.ToString(row["TimingPlan"]);

            // Unlike the text columns, a DBNull ScenarioDate makes Convert.ToDateTime throw,
            // leaving the transaction opened above without its EndTrans.
            BaseDate = Convert.ToDateTime(row["ScenarioDate"]);
            // The combined value is split back into a date-only part and a minute count, the
            // reverse of the AddMinutes used in UpdateScenariosTable, so both must stay consistent
            // for a value to survive a round trip.
            CurrentNetworkScenario.DataDate = BaseDate.Date;
            // dataDateDisp keeps only the whole-day part of the OLE Automation date, so the time
            // of day is dropped from it.
            CurrentNetworkScenario.dataDateDisp = (int)Math.Truncate(BaseDate.ToOADate());
            CurrentNetworkScenario.dataTime = GrapHelpUnit.GrapHelpUnitUnit.MinutesOfDay(BaseDate);
            CurrentNetworkScenario.dataTimeDisp = CurrentNetworkScenario.dataTime;

            CurrentNetworkScenario.analyst = Convert.ToString(row["Analyst"]);

            ((TSNetwork)FProject.ActiveNetwork).ChangedScenarioHeader(FProject.ActiveNetwork.NetworkID);
            // The header change is announced before the transaction ends, so it falls inside the
            // same transaction.
            TSNetwork ActiveNetwork = (TSNetwork)FProject.ActiveNetwork;
            SetOf<EFlagsEnum> EndFlags = new SetOf<EFlagsEnum>();
            EndFlags.Add(EFlagsEnum.efNoRecalc);
            EndFlags.Add(EFlagsEnum.efNoUpdate);
            // The transaction ends with recalculation and update suppressed; the network is then
            // flagged as changed.
            ActiveNetwork.EndTrans(EndFlags);
            ((TSNetwork)FProject.ActiveNetwork).mNetworkIsChanged = true;
        }

        /// <summary>
        /// Create a new scenario from an existing one
        /// </summary>
        /// <param name="aNetworkId"></param>
        /// <param name="aScenarioMeta"></param>
        public void NewScenarioFrom(Guid aNetworkId, TScenarioMeta aScenarioMeta)
        {
            // The source is looked up before the project transaction is opened, and the new
            // scenario is built entirely from it.
            TCNetwork SourceNetwork = FProject.GetNetworkById(aNetworkId);

            ((TSProject)FProject).BeginTrans(true);

            // The new network is created inside the transaction so that it can be registered below
            // as an undoable addition.
            TCNetwork NewNetwork = FProject.AddNewNetwork();

            // The network data and the background object list are copied in separate steps; the
            // second Assign call is what brings the source's background objects across.
            NewNetwork.Assign(SourceNetwork, FProject);
            NewNetwork.mNetBackObjList.Assign(SourceNetwork.mNetBackObjList);
            // A fresh ID is assigned after both Assign calls, so nothing copied from the source
            // can leave the two networks sharing an ID; the undo entry and the INI sections below
            // are keyed by this new ID.
            NewNetwork.NetworkID = Guid.NewGuid();
            TNetworkScenario DestNetworkScenario = NewNetwork.networkScenario;

            // The header fields are overwritten with the supplied metadata, using the same date
            // split as UpdateScenarioInfo.
            DestNetworkScenario.ScenarioName = aScenarioMeta.Name;
            DestNetworkScenario.FileDesc = aScenarioMeta.Description;
            DestNetworkScenario.DataDate = aScenarioMeta.DataDateTime.Date;
            DestNetworkScenario.dataDateDisp = (int)Math.Truncate(aScenarioMeta.DataDateTime.ToOADate());
            DestNetworkScenario.dataTime = GrapHelpUnit.GrapHelpUnitUnit.MinutesOfDay(aScenarioMeta.DataDateTime);
            DestNetworkScenario.dataTimeDisp = DestNetworkScenario.dataTime;
            DestNetworkScenario.altern = aScenarioMeta.Alternative;
            DestNetworkScenario.dataTiming = aScenarioMeta.TimingPlan;

            DestNetworkScenario.analyst = aScenarioMeta.Analyst;

            ((TSProject)FProject).UndoManager.ChangingNetwork(NewNetwork.NetworkID, SynchroStudio.Synchro.UndoManager.EUndoType.utAdding);
            ((TSProject)FProject).EndTrans(new SetOf<EFlagsEnum>());

            ((TSProject)FProject).UnsavedChanges = true;

            // INI sections are copied after the transaction ends, so they sit outside undo;
            // wherever the source has no own section, the shared default section is copied
            // instead.
            CopyNetIniFileSections(aNetworkId, NewNetwork.NetworkID);
        }

        /// <summary>
        /// Delete a scenario
        /// </summary>
        /// <param name="aScenarioID"></param> 
        public void DeleteScenario(Guid aScenarioID) 
        {
            // The network is resolved before the transaction, and the undo entry is recorded
            // before deletion while the network still exists.
            TCNetwork DelNetwork = FProject.GetNetworkById(aScenarioID);

            ((TSProject)FProject).BeginTrans(true);

            ((TSProject)FProject).UndoManager.ChangingNetwork(aScenarioID, SynchroStudio.Synchro.UndoManager.EUndoType.utDeleting);
            // The network is removed inside the transaction; its INI sections are only erased
            // after EndTrans.
            FProject.DeleteInactiveNetwork(DelNetwork);
            ((TSProject)FProject).EndTrans(new SetOf<EFlagsEnum>());
            ((TSProject)FProject).UnsavedChanges = true;
            // Only sections that exist are erased, so a scenario that never had its own INI
            // sections deletes cleanly.
            DeleteNetIniFileSections(aScenarioID);
        }

        /// <summary>
        /// Copying data from a given scenario to a set of scenarios
        /// </summary>
        /// <param name="aSrcScenarioID"></param>
        /// <param name="aDestScenarioIDs"></param>
        /// <param name="copyOptions"></param>
        public void CopyScenarioData(Guid aSrcScenarioID, List<Guid> aDestScenarioIDs, TCopyScenarioDataOption copyOptions)
        {
            // All destinations are changed inside one project transaction, which ends with update
            // suppressed but without the no-recalc flag that UpdateScenarioInfo uses.
            TSProject prj = (TSProject)FProject;
            TSNetwork sourceNetwork = (TSNetwork)prj.GetNetworkById(aSrcScenarioID);
            prj.BeginTrans(true);
            foreach (Guid destScenarioID in aDestScenarioIDs)
            {
                TSNetwork destNetwork = (TSNetwork)prj.GetNetworkById(destScenarioID);
                // The merge set is rebuilt for each destination, though it depends only on
                // copyOptions.
                SetOf<GrapHelpUnit.sMergeOptionsEnum> mergeOptions = new SetOf<GrapHelpUnit.sMergeOptionsEnum>();

                // Geometry maps to moLane, Timings to moTiming and Volumes to moVolume;
                // NetSettings is handled separately below.
                if (copyOptions.HasFlag(TCopyScenarioDataOption.sdoGeometry))
                    mergeOptions += GrapHelpUnit.sMergeOptionsEnum.moLane;

                if (copyOptions.HasFlag(TCopyScenarioDataOption.sdoTimings))
                    mergeOptions += GrapHelpUnit.sMergeOptionsEnum.moTiming;

                if (copyOptions.HasFlag(TCopyScenarioDataOption.sdoVolumes))
                    mergeOptions += GrapHelpUnit.sMergeOptionsEnum.moVolume;

                // MergeNet runs only when at least one merge option is set; with only
                // sdoNetSettings chosen, the set is empty and only settings are copied.
                if (mergeOptions != new SetOf<GrapHelpUnit.sMergeOptionsEnum>())
                    destNetwork.MergeNet(sourceNetwork, mergeOptions);
                                    
                // Network settings are not part of MergeNet; the destination is saved for undo and
                // marked changed before its fields are overwritten.
                if (copyOptions.HasFlag(TCopyScenarioDataOption.sdoNetSettings))
                {
                    prj.SaveForUndo(destNetwork);
                    destNetwork.AddToNetworkCurChanges((SetOf<NetworkChangeEnumsSetEnum>)NetworkChangeEnumsSetEnum.NET_CHANGED_NET_SETTINGS);
                    CopyScenarioNetworkSettings(sourceNetwork, destNetwork);
                }
            }
            SetOf<EFlagsEnum> endFlags = new SetOf<EFlagsEnum>();
            endFlags.Add(EFlagsEnum.efNoUpdate);
            prj.EndTrans(endFlags);
        }

        /// <summary>
        /// Copies the network-level display, unit, default and emission settings field by field,
        /// ending with the scenario header, so every setting to be carried over must be listed
        /// here.
        /// </summary>
        private void CopyScenarioNetworkSettings(TCNetwork source, TCNetwork dest)
        {
            dest.crNode = source.crNode; dest.crNodeU = source.crNode; dest.htNames = source.htNames; dest.bShowNames = source.bShowNames; dest.widLink = source.widLink;
            dest.mInrtersectionRadius = source.mInrtersectionRadius; dest.radIntU = source.radIntU; dest.mTimeSpaceHorzScale = source.mTimeSpaceHorzScale; dest.mTimeSpaceVertScale = source.mTimeSpaceVertScale;
            dest.TSPercent = source.TSPercent; dest.crTSFlow = source.crTSFlow; dest.mFeetPer4Points = source.mFeetPer4Points; dest.mNetworkScreenPoint = source.mNetworkScreenPoint; dest.mIsMetric = source.mIsMetric;
            dest.TSShowOptions = source.TSShowOptions; dest.coBefore10 = source.coBefore10; dest.coDuration10 = source.coDuration10; dest.defNoRTOR = source.defNoRTOR; dest.mDefaultMainStreetOrientation = source.mDefaultMainStreetOrientation;
            dest.mTemplateMovementPhaseIds = source.mTemplateMovementPhaseIds; dest.htDiagNames = source.htDiagNames; dest.lenArrows = source.lenArrows;
            dest.mMapLinkInfoType = source.mMapLinkInfoType; dest.mMapNodeInfoType = source.mMapNodeInfoType; dest.mMapDiagramType = source.mMapDiagramType; dest.printerMem = source.printerMem;
            dest.DefWidth = source.DefWidth; dest.crNames = source.crNames; dest.crLink = source.crLink; dest.crDiag = source.crDiag; dest.refCycle = source.refCycle;
            dest.mCAVProportion = source.mCAVProportion; dest.mVehLength = source.mVehLength; dest.defInhibit = source.defInhibit; dest.defYield = source.defYield; dest.defLostTimeAdjust = source.defLostTimeAdjust; dest.defCross = source.defCross; dest.defTaper = source.defTaper;
            dest.mDefEnterBlockedIntersection = source.mDefEnterBlockedIntersection; dest.mHeavyVehLenCoeffAdd = source.mHeavyVehLenCoeffAdd; dest.mHeavyVehEquivalencyFactorDiff = source.mHeavyVehEquivalencyFactorDiff;
            dest.mCriticalGapDiff = source.mCriticalGapDiff; dest.mFollowUpTimeDiff = source.mFollowUpTimeDiff; dest.mFollowUpTimeDiff_shared = source.mFollowUpTimeDiff_shared; dest.mStopThresholdSpeedDiff = source.mStopThresholdSpeedDiff; dest.mCriticalMergeGapDiff = source.mCriticalMergeGapDiff;
            dest.FTimeTrackerDisabled = source.FTimeTrackerDisabled; dest.mEmissionsImperialCO = source.mEmissionsImperialCO; dest.mEmissionsImperialNOX = source.mEmissionsImperialNOX;
            dest.mEmissionsImperialVOC = source.mEmissionsImperialVOC; dest.mEmissionsMetricCO = source.mEmissionsMetricCO; dest.mEmissionsMetricNOX = source.mEmissionsMetricNOX;
            dest.mEmissionsMetricVOC = source.mEmissionsMetricVOC; dest.DefaultPhaseWeightDelay = source.DefaultPhaseWeightDelay; dest.bDefaultCBD = source.bDefaultCBD; dest.bDefaultAdjParking = source.bDefaultAdjParking;
            dest.bDistReport = source.bDistReport; dest.bImpacted = source.bImpacted; dest.bScenarioInclude = source.bScenarioInclude;
            // Assigning networkScenario also carries the source's name, description, date and
            // analyst into the destination header.
            dest.networkScenario.Assign(source.networkScenario);
        }

        /// <summary>
        /// on FScenariosTable.ColumnChanged event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void ScenariosTableAfterPost(object sender, DataColumnChangeEventArgs e)
        {
            // ColumnChanged fires once per edited cell, and each time the whole row is written
            // back in its own transaction.
            UpdateScenarioInfo(e.Row);
        }

        /// <summary>
        /// Get the name of the current scenario
        /// </summary>
        /// <returns> the name of the current scenario</returns>
        public string GetActiveScenarioName()
        {
            string result = string.Empty;
            // Reads the table rather than the project, so the name is found only after
            // UpdateScenariosTable has run; the Guid cast relies on every row having a ScenarioID.
            var tmpActiveRow = FScenariosTable.Rows.Cast<DataRow>().FirstOrDefault(x => (Guid)x["ScenarioID"] == FProject.ActiveNetwork.NetworkID);           
            // No matching row yields null, and null yields an empty string.
            dynamic resultCast = tmpActiveRow is object ? tmpActiveRow["ScenarioName"] : null;            
            if (resultCast == null)
                result = string.Empty;
            else
                result = resultCast;
            return result;
        }

        //-------------------------- setters and getters

        public DataTable ScenariosTable
        {
            // Returns the same instance that UpdateScenariosTable refills; no refresh happens
            // here.
            get { return FScenariosTable; }
        }

        /// <summary>
        /// Both accessors go straight to the project's active network, so the value never comes
        /// from the table.
        /// </summary>
        public Guid ActiveScenarioID
        {
            get
            {
                return GetActiveScenarioID();
            }

            set
            {
                SetActiveScenarioID(value);
            }
        }

        /// <summary>
        /// Assigning a project does not rebuild the table; UpdateScenariosTable must be called to
        /// show the new project's scenarios.
        /// </summary>
        public TCProject Project
        {
            get
            {
                return FProject;
            }
            set
            {
                FProject = value;
            }
        }

        /// <summary>
        /// Splits off a trailing number, then returns the base name plus one more than the highest
        /// numeric suffix found among the scenarios; with "Scenario 3" and existing "Scenario 2"
        /// and "scenario 5", the result is "Scenario 6".
        /// </summary>
        public string GetNextScenarioNameSequence(string aScenarioName)
        {
            string result = string.Empty;

            TNetworkScenario network;
            int num = 0;
            int intval = 0;
            string SrcBasicName = string.Empty;
            int Space = 0;
            string Suffix = string.Empty;

            // With no trailing number, the whole name is the base, so "Plan A" gives "Plan A 1"
            // when no numbered variants exist.
            SrcBasicName = aScenarioName;
            Space = aScenarioName.Length;
            // The scan runs backwards and stops at the last space, whether or not the text after
            // it parses, so only the final word is treated as a number.
            while (Space >= 1)
            {
                if (aScenarioName[Space - 1] == ' ')
                {
                    // If the text after the last space is not an integer, the base stays the full
                    // name.
                    if (!int.TryParse(aScenarioName.SafeSubstring(Space + 1 - 1, aScenarioName.Length - Space + 1).Trim(), out intval))
                    {
                        break;
                    }
                    // The base is everything before the last space, so "Plan A 2" yields the base
                    // "Plan A".
                    SrcBasicName = aScenarioName.SafeSubstring(0, Space - 1);
                    break;
                }
                Space--;
            }
            num = 0;


            // Every scenario is checked, including the one being copied, so its own number is
            // counted too.
            foreach (TCNetwork NetW in FProject.NetworkScenarios)
            {
                network = NetW.networkScenario;
                // The prefix match ignores case, so "SCENARIO 4" also counts toward "Scenario".
                if (network.ScenarioName.SafeSubstring(0, SrcBasicName.Length).ToUpper() == SrcBasicName.ToUpper())
                {
                    // The suffix starts one character after the base, skipping the separator, and
                    // is trimmed before parsing.
                    Suffix = network.ScenarioName.SafeSubstring(SrcBasicName.Length + 2 - 1, network.ScenarioName.Length).Trim();
                    // Suffixes longer than seven characters or empty are ignored, which keeps huge
                    // numbers out of the maximum.
                    if ((Suffix.Length <= 7) && (Suffix.Length > 0))
                    {
                        if (int.TryParse(Suffix, out intval))
                        {
                            num = Math.Max(intval, num);
                        }
                    }
                }
            }


            // num starts at 0, so the result is never below base plus " 1".
            return SrcBasicName + " " + Convert.ToString(num + 1);
        }

        /// <summary>
        /// Opens the network INI file through the project, copies map sections and then simulation
        /// sections, and turns any failure into a critical exception tagged with this method.
        /// </summary>
        public void CopyNetIniFileSections(Guid aSrcScenarioID, Guid aDestScenarioID)
        {
            IniFile StxFile = null;

            try
            {
                // All copies share this one file object, which is disposed after both copies
                // succeed.
                StxFile = FProject.CreateNetIniFileObject();
                CopyMapSettings(StxFile, aSrcScenarioID, aDestScenarioID);
                CopySimParameters(StxFile, aSrcScenarioID, aDestScenarioID);
                StxFile.Dispose();
            }
            catch (Exception ex)
            {
                // The original exception is reduced to its message for the critical report.
                CommonExceptionsUnit.CommonExceptionsUnitUnit.PrepareAndRaiseException(ex.Message, "ScenatioManager.CopyNetIniFileSections", CommonExceptionsUnit.TExceptionLevel.elCritical, "Main");
            }
        }

        /// <summary>
        /// Mirrors CopyNetIniFileSections, erasing map and simulation sections for a single
        /// scenario.
        /// </summary>
        public void DeleteNetIniFileSections(Guid aScenarioID)
        {
            IniFile StxFile = null;
            try
            {
                StxFile = FProject.CreateNetIniFileObject();
                DeleteMapSettings(StxFile, aScenarioID);
                DeleteSimParameters(StxFile, aScenarioID);
                StxFile.Dispose();
            }
            catch (Exception ex)
            {
                CommonExceptionsUnit.CommonExceptionsUnitUnit.PrepareAndRaiseException(ex.Message, "ScenatioManager.DeleteNetIniFileSections", CommonExceptionsUnit.TExceptionLevel.elCritical, "Main");
            }
        }

        public void CopyMapSettings(IniFile aStxFile, Guid aSrcScenarioID, Guid aDestScenarioID)
        {
            // Section names are the prefix plus the GUID in "B" format (hyphenated and in braces);
            // the shared "STMap60" section is the fallback.
            CopyScenarioOrDefaultIniSection(aStxFile, "STMap60-" + aSrcScenarioID.ToString("B"), "STMap60-" + aDestScenarioID.ToString("B"), "STMap60");
        }

        /// <summary>
        /// Picks the scenario's own section if present, otherwise the shared default; if neither
        /// exists, nothing is written.
        /// </summary>
        public void CopyScenarioOrDefaultIniSection(IniFile aStxFile, string sourceSection, string destSection, string defaultSection)
        {
            // Keys are written into the destination one by one, so keys already there and absent
            // from the source remain.
            if (aStxFile.SectionExists(sourceSection))
            {
                CopyNetIniFileSection(aStxFile, sourceSection, destSection);
            }
            else
            {
                // A scenario that never got its own section inherits the defaults under its own
                // name, so later edits stay per scenario.
                CopyNetIniFileSection(aStxFile, defaultSection, destSection);
            }
        }

        public void DeleteMapSettings(IniFile aStxFile, Guid aScenarioID)
        {
            DeleteNetIniFileSection(aStxFile, "STMap60-" + aScenarioID.ToString("B"));
        }

        /// <summary>
        /// Copies the interval sections and the driver and vehicle sections for one scenario pair.
        /// </summary>
        public void CopySimParameters(IniFile aStxFile, Guid aSrcScenarioID, Guid aDestScenarioID)
        {
            int NumOfPeriods = 0;
            int I = 0;
            string aSrcSection = string.Empty;

            // Intervals are copied only when the source scenario has its own header section, since
            // the period count is read from it.
            aSrcSection = "Intervals7_" + aSrcScenarioID.ToString("B");

            // Without this section, no interval data is copied at all, not even the defaults.
            if (aStxFile.SectionExists(aSrcSection))
            {
                
                CopyScenarioOrDefaultIniSection(aStxFile, "Intervals7_" + aSrcScenarioID.ToString("B"), "Intervals7_" + aDestScenarioID.ToString("B"), "Intervals7_");
                // A missing Number key counts as 2 periods; with Number 3, the periods 0, 1 and 2
                // are copied.
                NumOfPeriods = aStxFile.ReadInteger(aSrcSection, "Number", 2);
                I = 0;
                while (I <= NumOfPeriods - 1)
                {
                    // Each period falls back to its own unscoped default section when the source
                    // lacks one.
                    CopyScenarioOrDefaultIniSection(aStxFile, "Intervals7_" + GrapHelpUnit.GrapHelpUnitUnit.dStr(I) + "-" + aSrcScenarioID.ToString("B"), "Intervals7_" + GrapHelpUnit.GrapHelpUnitUnit.dStr(I) + "-" + aDestScenarioID.ToString("B"), "Intervals7_" + GrapHelpUnit.GrapHelpUnitUnit.dStr(I));
                    I++;
                }
            }
            // Driver and vehicle sections are always copied, falling back to their shared
            // defaults.
            CopyScenarioOrDefaultIniSection(aStxFile, "Drivers60-" + aSrcScenarioID.ToString("B"), "Drivers60-" + aDestScenarioID.ToString("B"), "Drivers60");
            CopyScenarioOrDefaultIniSection(aStxFile, "DriversM60-" + aSrcScenarioID.ToString("B"), "DriversM60-" + aDestScenarioID.ToString("B"), "DriversM60");
            CopyScenarioOrDefaultIniSection(aStxFile, "Vehicles60-" + aSrcScenarioID.ToString("B"), "Vehicles60-" + aDestScenarioID.ToString("B"), "Vehicles60");
            CopyScenarioOrDefaultIniSection(aStxFile, "VehiclesM60-" + aSrcScenarioID.ToString("B"), "VehiclesM60-" + aDestScenarioID.ToString("B"), "VehiclesM60");
        }

        /// <summary>
        /// Erases the per-scenario interval, driver and vehicle sections, leaving the shared
        /// defaults untouched.
        /// </summary>
        public void DeleteSimParameters(IniFile aStxFile, Guid aScenarioID)
        {
            int NumOfPeriods = 0;
            int I = 0;
            string aSrcSection = string.Empty;

            // The header section must be read before it is erased, because the period count lives
            // there.
            aSrcSection = "Intervals7_" + aScenarioID.ToString("B");
            if (aStxFile.SectionExists(aSrcSection))
            {
                // The same default of 2 as in CopySimParameters keeps the deleted periods in step
                // with the copied ones.
                NumOfPeriods = aStxFile.ReadInteger(aSrcSection, "Number", 2);
                I = 0;
                while (I <= NumOfPeriods - 1)
                {
                    DeleteNetIniFileSection(aStxFile, "Intervals7_" + GrapHelpUnit.GrapHelpUnitUnit.dStr(I) + "-" + aScenarioID.ToString("B"));
                    I++;
                }
                // The header goes last, after the period sections whose count it supplied.
                DeleteNetIniFileSection(aStxFile, "Intervals7_" + aScenarioID.ToString("B"));
            }
            // These are erased even when no interval header exists; absent sections are skipped.
            DeleteNetIniFileSection(aStxFile, "Drivers60-" + aScenarioID.ToString("B"));
            DeleteNetIniFileSection(aStxFile, "DriversM60-" + aScenarioID.ToString("B"));
            DeleteNetIniFileSection(aStxFile, "Vehicles60-" + aScenarioID.ToString("B"));
            DeleteNetIniFileSection(aStxFile, "VehiclesM60-" + aScenarioID.ToString("B"));
        }

        /// <summary>
        /// Copies every name=value entry of one section into another section of the same file.
        /// </summary>
        public void CopyNetIniFileSection(IniFile aStxFile, string aSrcSection, string aDestSection)
        {
            TStringList KeyList = null;
            string KeyName = string.Empty;
            string KeyValue = string.Empty;
            int I = 0;

            // A missing source section writes nothing, which is how
            // CopyScenarioOrDefaultIniSection ends up writing nothing when neither section exists.
            if (aStxFile.SectionExists(aSrcSection))
            {
                KeyList = new TStringList();
                // The section's entries are joined with commas and reparsed as delimited text, so
                // that Names and Values can split each entry into key and value.
                KeyList.DelimitedText = string.Join(",", aStxFile.ReadSection(aSrcSection));
                I = 0;
                // Entries are visited from index 0 to Count-1; an empty section leaves the loop
                // immediately.
                while (I <= KeyList.Count - 1)
                {
                    KeyName = KeyList.Names[I];
                    KeyValue = KeyList.Values[KeyName];
                    aStxFile.WriteString(aDestSection, KeyName, KeyValue);
                    I++;
                }
            }
        }

        /// <summary>
        /// Erases a section only when it exists, so callers can delete every possible section name
        /// without checking first.
        /// </summary>
        public void DeleteNetIniFileSection(IniFile aStxFile, string aSection)
        {
            if (aStxFile.SectionExists(aSection))
            {
                aStxFile.EraseSection(aSection);
            }
        }
    }

}
