/*
 * Reads and writes the network-wide default settings section of a text data file, one "name,value"
 * line per setting. AddGroup writes the whole section: a version line, the Metric flag, timing,
 * width, flow, vehicle and gap defaults, then an optional scenario date and time.
 * VProcessReadRecord is called once per parsed line. It matches the lowercased record name and
 * stores the value back on the network or its scenario, passing GetLong the same decimal count the
 * writer used for that name. The Metric line is written before any distance value, so on reading
 * the units are converted before lengths are parsed with the precision from net.MetDec().
 */
using System;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro.Constants;

namespace SynchroStudioCore.Synchro
{
    public class TNetworkFile : TSmartTextFile, IDisposable
    {
        public TNetworkFile(TCNetwork a_net) : base(a_net)
        {
            tableType = TTableType.ttNetwork;
        }

        public override string sectionName()
        {
            string Result = string.Empty;

            Result = "[Network]";

            return Result;
        }

        public override string vGetDescription()
        {
            string Result = string.Empty;

            Result = "Network Settings";

            return Result;
        }

        /// <summary>
        /// Each WriteString emits one comma-separated name,value record. The decimal count passed
        /// to each formatter must match the one VProcessReadRecord passes to GetLong for the same
        /// name, or values come back scaled wrongly.
        /// </summary>
        public override void AddGroup(int id, int a_id, int r)
        {
            int Loc_i = 0;
            string tempStr = string.Empty;

            // The version record comes first and carries the fixed value 8.
            tempStr = SynConstants.UTDF_VERSION_NAME + ",8";
            WriteString(tempStr);

            // Decimal count for distance-based values, taken from the network's current unit
            // setting. It is used for DefWidth, vehLength and the heavy vehicle length.
            Loc_i = net.MetDec();

            // The boolean metric flag is written as an integer, so true becomes 1 and false
            // becomes 0.
            tempStr = "Metric," + SynchroStudioCore.Common.SupportClasses.GrapHelpUnitUnit.dStr(Convert.ToInt32(net.mIsMetric));

            WriteString(tempStr);
            tempStr = "yellowTime," + SynchroStudioCore.Common.SupportClasses.GrapHelpUnitUnit.formatDecL(net.networkScenario.yellowTime, 1);

            WriteString(tempStr);
            tempStr = "allRedTime," + SynchroStudioCore.Common.SupportClasses.GrapHelpUnitUnit.formatDecL(net.networkScenario.allRedTime, 1);

            WriteString(tempStr);
            tempStr = "Walk," + SynchroStudioCore.Common.SupportClasses.GrapHelpUnitUnit.formatDecL(net.networkScenario.DefaultWalk, 1);

            WriteString(tempStr);
            tempStr = "DontWalk," + SynchroStudioCore.Common.SupportClasses.GrapHelpUnitUnit.formatDecL(net.networkScenario.DefaultDontWalk, 1);

            WriteString(tempStr);
            tempStr = "HV," + SynchroStudioCore.Common.SupportClasses.GrapHelpUnitUnit.formatDecL(net.networkScenario.DefHV, 2);

            WriteString(tempStr);
            tempStr = "PHF," + SynchroStudioCore.Common.SupportClasses.GrapHelpUnitUnit.formatDecL(net.networkScenario.mDefaultPeakHourFactor, 2);

            WriteString(tempStr);
            tempStr = "DefWidth," + SynchroStudioCore.Common.SupportClasses.GrapHelpUnitUnit.formatDecL(net.DefWidth, Loc_i);

            WriteString(tempStr);
            tempStr = "DefFlow," + SynchroStudioCore.Common.SupportClasses.GrapHelpUnitUnit.formatDecL(net.networkScenario.mBaseSaturationFlowRate, 0);

            WriteString(tempStr);
            tempStr = "vehLength," + SynchroStudioCore.Common.SupportClasses.GrapHelpUnitUnit.formatDecL(net.mVehLength, Loc_i);

            WriteString(tempStr);
            // The heavy vehicle length is rounded to a whole number with banker's rounding before
            // formatting.
            tempStr = SynConstants.HEAVY_VEH_LENGTH_NAME + "," + SynchroStudioCore.Common.SupportClasses.GrapHelpUnitUnit.formatDecL((int)Math.Round(Convert.ToDouble(net.GetStoredHeavyVehicleLength()), MidpointRounding.ToEven), Loc_i);

            WriteString(tempStr);
            // The four gap and speed parameters are scaled by ten and rounded half to even; for
            // example, a critical gap of 4.25 becomes 42.5, which rounds to 42. The reader divides
            // by ten to restore the value.
            tempStr = SynConstants.CRITICAL_GAP_NAME + "," + SynchroStudioCore.Common.SupportClasses.GrapHelpUnitUnit.formatDecL((int)Math.Round(Convert.ToDouble(net.GetCriticalGap() * 10), MidpointRounding.ToEven), 1);

            WriteString(tempStr);
            tempStr = SynConstants.FOLLOW_UP_TIME_NAME + "," + SynchroStudioCore.Common.SupportClasses.GrapHelpUnitUnit.formatDecL((int)Math.Round(Convert.ToDouble(net.GetFollowUpTime() * 10), MidpointRounding.ToEven), 1);

            WriteString(tempStr);
            tempStr = SynConstants.STOP_THRESHOLD_SPEED_NAME + "," + SynchroStudioCore.Common.SupportClasses.GrapHelpUnitUnit.formatDecL((int)Math.Round(Convert.ToDouble(net.GetStopThresholdSpeed() * 10), MidpointRounding.ToEven), 1);

            WriteString(tempStr);
            tempStr = SynConstants.CRITICAL_MERGE_GAP_NAME + "," + SynchroStudioCore.Common.SupportClasses.GrapHelpUnitUnit.formatDecL((int)Math.Round(Convert.ToDouble(net.GetCriticalMergeGap() * 10), MidpointRounding.ToEven), 1);

            WriteString(tempStr);
            tempStr = "growth," + SynchroStudioCore.Common.SupportClasses.GrapHelpUnitUnit.formatDecL(net.networkScenario.Defgrowth, 2);

            WriteString(tempStr);
            // Pedestrian speed goes through FormatFloatE rather than formatDecL. The reader passes
            // 1 as the decimal count and divides the result by ten.
            tempStr = "PedSpeed," + SynchroStudioCore.Common.SupportClasses.GrapHelpUnitUnit.FormatFloatE(net.networkScenario.mPedSpeed, 1);

            WriteString(tempStr);
            tempStr = "LostTimeAdjust," + SynchroStudioCore.Common.SupportClasses.GrapHelpUnitUnit.formatDecL(net.defLostTimeAdjust, 1);

            WriteString(tempStr);
            recsDone += 13;
            // The scenario date is an OLE Automation date number. It is written only when it
            // rounds to a positive value, so an unset date of zero produces no record.
            if ((int)Math.Round(Convert.ToDouble(net.networkScenario.dataDateDisp), MidpointRounding.ToEven) > 0)
            {
                tempStr = "ScenarioDate," + SynchroStudioCore.Common.SupportClasses.CommonDateConversions.StandardDateToString(DateTime.FromOADate(net.networkScenario.dataDateDisp), false);

                WriteString(tempStr);
                recsDone += 1;
            }

            // Likewise, the scenario time line is skipped when the stored time rounds to zero or
            // less.
            if ((int)Math.Round(Convert.ToDouble(net.networkScenario.dataTimeDisp), MidpointRounding.ToEven) > 0)
            {
                tempStr = "ScenarioTime," + SynchroStudioCore.Common.SupportClasses.GrapHelpUnitUnit.FormatTimeAMPM(net.networkScenario.dataTimeDisp);

                WriteString(tempStr);
                recsDone += 1;
            }
        }

        /// <summary>
        /// Installs a cleared text filter for this section.
        /// </summary>
        public void SetRecordNames(int curI, string curZone)
        {
            TTextFilter aFilter = default(TTextFilter);

            SynchroStudioCore.Common.SupportClasses.TextDataUnitUnit.clearFilter(ref aFilter);
            SetFilter(aFilter);
        }

        public override void VAddFields(int i)
        {
            if (groupBy.Contains(eGroupBy.grpByRec) == false)
            {
                mFieldUseLevel[4] = 1;
            }
        }

        public override void VGetSectionStyle()
        {
            groupBy = default(SetOf<eGroupBy>);
        }

        /// <summary>
        /// Handles one parsed line: faRecordName selects the setting and faData0 holds its text.
        /// Matching uses the lowercased name, so the literal names below are lowercase. The version
        /// check is a separate if, so a version line also runs through the else-if chain below,
        /// where it matches nothing.
        /// </summary>
        public override void VProcessReadRecord(int id, string pln)
        {
            int Loc_i = 0;
            string riStr = string.Empty;
            string riName = string.Empty;

            riName = GetFieldFA(SIM_FieldEnum.faRecordName).ToLower();
            riStr = GetFieldFA(SIM_FieldEnum.faData0);
            // Recomputed for every line, so lines that follow a Metric line that changed the units
            // are parsed with the new precision.
            Loc_i = net.MetDec();

            bool success;
            if (riName == SynConstants.UTDF_VERSION_NAME.ToLower())
            {
                ((TSNetwork)net).mUTDFVersion = GrapHelpUnitUnit.GetLong(riStr, 0, 0, 9999, out success);
            }

            // Units are converted only when the file's flag differs from the network's current
            // one. The conversion runs inside a project transaction that ends with the
            // recalculation flag.
            if (riName == "metric")
            {
                var metricInt = (GrapHelpUnitUnit.dVal(riStr));
                if (Convert.ToBoolean(metricInt) != net.mIsMetric)
                {
                    ((TSProject)net.project).BeginTrans(false);

                    ((TSProject)net.project).ConvertUnits(Convert.ToBoolean(metricInt));

                    ((TSProject)net.project).EndTrans(new SetOf<EFlagsEnum>() { EFlagsEnum.efRecalc });


                }
            }
            else if (riName == "yellowtime")
            {
                net.networkScenario.yellowTime = (short)GrapHelpUnitUnit.GetLong(riStr, 1, 0, 9999, out success);
            }
            else if (riName == "allredtime")
            {
                net.networkScenario.allRedTime = (short)GrapHelpUnitUnit.GetLong(riStr, 1, 0, 9999, out success);
            }
            else if (riName == "walk")
            {
                net.networkScenario.DefaultWalk = (short)GrapHelpUnitUnit.GetLong(riStr, 1, 0, 9999, out success);
            }
            else if (riName == "dontwalk")
            {
                net.networkScenario.DefaultDontWalk = (short)GrapHelpUnitUnit.GetLong(riStr, 1, 0, 9999, out success);
            }
            else if (riName == "hv")
            {
                net.networkScenario.DefHV = (short)GrapHelpUnitUnit.GetLong(riStr, 2, 0, 100, out success);
            }
            else if (riName == "phf")
            {
                // After the decimal count, the two numbers bound the value; the peak hour factor
                // is read with two decimals and bounded to 25 to 100, mirroring the writer.
                net.networkScenario.mDefaultPeakHourFactor = (short)GrapHelpUnitUnit.GetLong(riStr, 2, 25, 100, out success);
            }
            else if (riName == "defwidth")
            {
                // DefWidth and vehLength use Loc_i, the same metric-dependent decimal count the
                // writer used for them.
                net.DefWidth = (short)GrapHelpUnitUnit.GetLong(riStr, Loc_i, 9, 60, out success);
            }
            else if (riName == "defflow")
            {
                net.networkScenario.mBaseSaturationFlowRate = (short)(GrapHelpUnitUnit.GetLong(riStr, 0, 900, 2000, out success));
            }
            else if (riName == "vehlength")
            {
                net.mVehLength = (short)GrapHelpUnitUnit.GetLong(riStr, Loc_i, 10, 120, out success);
            }
            else if (riName == SynConstants.HEAVY_VEH_LENGTH_NAME)
            {
                net.UpdateStoredHeavyVehicleLength(GrapHelpUnitUnit.GetLong(riStr, Loc_i, 10, 1000, out success));
            }
            else if (riName == SynConstants.CRITICAL_GAP_NAME)
            {
                // Dividing by ten undoes the writer's scaling, so the written integer 42 comes
                // back as a gap of 4.2.
                net.UpdateCriticalGap(GrapHelpUnitUnit.GetLong(riStr, 1, -45, 1000, out success) / 10.0f);
            }
                else if (riName == SynConstants.FOLLOW_UP_TIME_NAME)
            {
                net.UpdateFollowUpTime(GrapHelpUnitUnit.GetLong(riStr, 1, -25, 1000, out success) / 10.0f);
            }
            else if (riName == SynConstants.STOP_THRESHOLD_SPEED_NAME)
            {
                net.UpdateStopThresholdSpeed(GrapHelpUnitUnit.GetLong(riStr, 1, -50, 1000, out success) / 10.0f);
            }
            else if (riName == SynConstants.CRITICAL_MERGE_GAP_NAME)
            {
                net.UpdateCriticalMergeGap(GrapHelpUnitUnit.GetLong(riStr, 1, -37, 1000, out success) / 10.0);
            }
            else if (riName == "growth")
            {
                net.networkScenario.Defgrowth = (short)GrapHelpUnitUnit.GetLong(riStr, 2, 50, 300, out success);
            }
            else if (riName == "pedspeed")
            {
                // Pedestrian speed is stored as a double after the division by ten.
                net.networkScenario.mPedSpeed = GrapHelpUnitUnit.GetLong(riStr, 1, 5, 60, out success)/10.0;
            }
            else if (riName == "losttimeadjust")
            {
                net.defLostTimeAdjust = GrapHelpUnitUnit.GetLong(riStr, 1, -40, 40, out success);
            }
            else if (riName == "scenariodate")
            {
                // The date text is converted to an OLE Automation number and truncated to whole
                // days, which drops any time part. The time comes from its own record.
                net.networkScenario.dataDateDisp = (int)Math.Truncate(Convert.ToDecimal(TextDataUnitUnit.StrToDateD(riStr).ToOADate()));
            }
            else if (riName == "scenariotime")
            {
                net.networkScenario.dataTimeDisp = GrapHelpUnitUnit.StringToTimeAMPM(riStr);
            }

            // Every line counts as one processed record, including names that match nothing above.
            recsDone += 1;
        }
    }
}
