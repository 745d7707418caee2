using System;
using SynchroStudioCore.Common;
using SynchroStudioCore.Common.Constants;
using SynchroStudioCore.Common.Interfaces;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro;

namespace SynCombinedFileUnit
{
    public class TCombinedFile : TSmartTextFile, IDisposable
    {
        public TCombinedFile() : base(null)
        {

        }

        public TCombinedFile(TCNetwork a_net)
            :base(a_net)
        {
        }
        #region private functions

        private void WriteSection(eCombSection cs)
        {
            switch (cs)
            {
                case eCombSection.csNet:
                    {
                        TNetworkFile netFil;
                        netFil = new TNetworkFile(net);
                        netFil.AdoptFile(this);
                        netFil.SetRecordNames(0, "%any%");
                        netFil.WriteSection();
                    }
                    break;

                case eCombSection.csNode:
                    {
                        TNodeFile nodeFil;
                        nodeFil=new TNodeFile(net);
                        nodeFil.AdoptFile(this);
                        nodeFil.SetRecordNames(0, "%any%");
                        nodeFil.WriteSection();
                    }
                    break;

                case eCombSection.csLink:
                    {
                        TLinkFile linkFil;
                        linkFil = new TLinkFile(net);
                        linkFil.AdoptFile(this);
                        linkFil.SetRecordNames(0, "%any%");
                        linkFil.WriteSection();
                    }
                    break;

                case eCombSection.csLane:
                    {
                        TLaneFile laneFil;
                        laneFil = new TLaneFile(net);
                        laneFil.AdoptFile(this);
                        laneFil.SetRecordNames(0, "%any%");
                        laneFil.WriteSection();
                    }
                    break;

                case eCombSection.csTimePLan:
                    {
                        TTimePlanFile timeFil;
                        timeFil = new TTimePlanFile(net);
                        timeFil.AdoptFile(this);
                        timeFil.SetRecordNames(0, "%any%");
                        timeFil.WriteSection();
                    }
                    break;

                case eCombSection.csPhase:
                    {
                        TPhasingFile phasFil;
                        phasFil = new TPhasingFile(net);
                        phasFil.AdoptFile(this);
                        phasFil.SetRecordNames(0, "%any%");
                        phasFil.WriteSection();
                    }
                    break;
            }
        }
        #endregion

        public bool ReadFile(string filename, bool bMerge)
        {
            int i = 0;

            if (!OpenRead(filename))
            {
                net.project.ProjectModel?.ErrorLog?.AddError("CSV Read", "File Open Error with " + filename);
                return false;
            }
            i = 1;
            while (i <= SynCombinedFileUnitUnit.gTempDat.GetUpperBound(0))
            {
                SynCombinedFileUnitUnit.gTempDat[i] = null; i++;
            }
            net.BeginTrans(true);
            CommonInterfacesInit.MainView?.EnterWaitState();

            try
            {
                try
                {
                    do
                    {
                        ReadLine();
                        if (curLine.ToUpper() == "[NETWORK]" && !bMerge)
                        {
                            TNetworkFile netFil;
                            netFil = new TNetworkFile(net);
                            netFil.AdoptFile(this);
                            netFil.SetRecordNames(0, "%any%");
                            netFil.ReadSection();
                        }

                        if (curLine.ToUpper() == "[NODES]" && !bMerge)
                        {
                            TNodeFile nodes;
                            nodes = new TNodeFile(net);
                            nodes.AdoptFile(this);
                            nodes.SetRecordNames(0, "%any%");
                            nodes.ReadSection();
                        }

                        if (curLine.ToUpper() == "[LINKS]")
                        {
                            TLinkFile linkMgr;
                            linkMgr = new TLinkFile(net);
                            linkMgr.AdoptFile(this);
                            linkMgr.SetRecordNames(0, "%any%");
                            linkMgr.ReadLinkSection(bMerge);
                        }

                        if (curLine.ToUpper() == "[LANES]" || curLine.ToUpper() == "LANE GROUP DATA")
                        {
                            TLaneFile laneFil;
                            laneFil = new TLaneFile(net);
                            laneFil.AdoptFile(this);
                            laneFil.SetRecordNames(0, "%any%");
                            laneFil.ReadSection();
                            laneFil.DoTempDat();
                        }

                        if (curLine.ToUpper() == "[TIMEPLANS]")
                        {
                            TTimePlanFile phMgr;
                            phMgr = new TTimePlanFile(net);
                            phMgr.AdoptFile(this);
                            phMgr.SetRecordNames(0, "%any%");
                            phMgr.TempDat = SynCombinedFileUnitUnit.gTempDat;
                            phMgr.ReadSection();
                        }

                        if (curLine.ToUpper() == "[PHASES]" || curLine.ToUpper() == "PHASING DATA")
                        {
                            TPhasingFile phasFil;
                            phasFil = new TPhasingFile(net);
                            phasFil.AdoptFile(this);
                            phasFil.SetRecordNames(0, "%any%");
                            phasFil.TempDat = SynCombinedFileUnitUnit.gTempDat;
                            phasFil.ReadSection();
                        }

                    } while (!EOF());

                    // signals whose phases were read: lay the phases out from their splits, then set the offset
                    for (i = 1; i <= SynCombinedFileUnitUnit.gTempDat.GetUpperBound(0); i++)
                    {
                        TTempDat dat = SynCombinedFileUnitUnit.gTempDat[i];
                        if (dat != null && dat.bCalcCycle && net.NetNode(i)?.GetTimePlan() is SynTimePlan timePlan)
                        {
                            timePlan.setDynPhases();
                            timePlan.SetCYcle();
                            timePlan.SetOffsetForInt(dat.offset);
                        }
                    }
                }
                catch (Exception ex)
                {
                    net.project.ProjectModel.PrepareAndRaiseException(ex.Message, "TCombinedFile.ReadFile",
                        TExceptionLevel.elCritical, "Main");
                }

                i = 1;
                while (i <= SynCombinedFileUnitUnit.gTempDat.GetUpperBound(0))
                {
                    SynCombinedFileUnitUnit.gTempDat[i] = null; i++;
                }
            }
            finally
            {
                Close();
                CommonInterfacesInit.MainView?.ExitWaitState();
            }

            SetOf<NetworkChangeEnumsSetEnum> changes;
            if (!bMerge)
            {
                changes = default(SetOf<NetworkChangeEnumsSetEnum>);
                changes.Add(NetworkChangeEnumsSetEnum.NET_CHANGED_UNITS);
                net.AddToNetworkCurChanges(changes);
            }

            changes = default(SetOf<NetworkChangeEnumsSetEnum>);
            changes.Add(NetworkChangeEnumsSetEnum.NET_CHANGED_NEW_OR_OLD);
            net.AddToNetworkCurChanges(changes);
            net.EndTrans(default(SetOf<EFlagsEnum>));

            CommonInterfacesInit.MainView?.SetStatus(filename + " File Read.", SynchroColor.Green.ToInt());
            
                return true;
        }

        public bool writeFile(string filename)
        {
            bool Result = false;
            if (!OpenWrite(filename, filename))
            {
                Result = false;
                return Result;
            }
            CommonInterfacesInit.MainView?.EnterWaitState();

            try
            {
                WriteSection(eCombSection.csNet);
                WriteSection(eCombSection.csNode);
                WriteSection(eCombSection.csLink);
                WriteSection(eCombSection.csLane);
                WriteSection(eCombSection.csTimePLan);
                WriteSection(eCombSection.csPhase);
                Result = true;
                CommonInterfacesInit.MainView?.SetStatus(filename + " File Written.", CommonConstants.TEMP_BLUE_COLOR.ToInt());
       
            }
            finally
            {
                Close();
                CommonInterfacesInit.MainView?.ExitWaitState();
            }
            return Result;
        }
    }


#if SYN_OLD_NETWORK_FILE // the old copy of TNetworkFile: SynchroStudioCore Synchro/TNetworkFile.cs is built
    public class TNetworkFile : TSmartTextFile, IDisposable
    {
        public TNetworkFile()
        {

        }

        public TNetworkFile(TCNetwork a_net)
            : base(a_net)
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

        public override void AddGroup(int id, int a_id, int r)
        {
            int tmpDecl = 0;
            string tmpStr = string.Empty;
            tmpStr = SynCombinedFileUnitUnit.UTDF_VERSION_NAME + ",8";
            WriteString(tmpStr);
            tmpDecl = net.MetDec();

            tmpStr = "Metric," + GrapHelpUnit.GrapHelpUnitUnit.dStr(Convert.ToInt32(net.mIsMetric));
            WriteString(tmpStr);

            tmpStr = "yellowTime," + GrapHelpUnit.GrapHelpUnitUnit.formatDecL(net.networkScenario.yellowTime, 1);
            WriteString(tmpStr);

            tmpStr = "allRedTime," + GrapHelpUnit.GrapHelpUnitUnit.formatDecL(net.networkScenario.allRedTime, 1);
            WriteString(tmpStr);

            tmpStr = "Walk," + GrapHelpUnit.GrapHelpUnitUnit.formatDecL(net.networkScenario.DefaultWalk, 1);
            WriteString(tmpStr);

            tmpStr = "DontWalk," + GrapHelpUnit.GrapHelpUnitUnit.formatDecL(net.networkScenario.DefaultDontWalk, 1);
            WriteString(tmpStr);

            tmpStr = "HV," + GrapHelpUnit.GrapHelpUnitUnit.formatDecL(net.networkScenario.DefHV, 2);
            WriteString(tmpStr);

            tmpStr = "PHF," + GrapHelpUnit.GrapHelpUnitUnit.formatDecL(net.networkScenario.mDefaultPeakHourFactor, 2);
            WriteString(tmpStr);

            tmpStr = "DefWidth," + GrapHelpUnit.GrapHelpUnitUnit.formatDecL(net.DefWidth, tmpDecl);
            WriteString(tmpStr);

            tmpStr = "DefFlow," + GrapHelpUnit.GrapHelpUnitUnit.formatDecL(net.networkScenario.mBaseSaturationFlowRate, 0);
            WriteString(tmpStr);

            tmpStr = "vehLength," + GrapHelpUnit.GrapHelpUnitUnit.formatDecL(net.mVehLength, tmpDecl);
            WriteString(tmpStr);

            //Heavy vehicle length
            tmpStr = SynCombinedFileUnitUnit.HEAVY_VEH_LENGTH_NAME + "," + 
                GrapHelpUnit.GrapHelpUnitUnit.formatDecL(Convert.ToInt32(Math.Round(Convert.ToDouble(net.GetStoredHeavyVehicleLength()), MidpointRounding.ToEven)), tmpDecl);
            WriteString(tmpStr);

            // Critical gap
            tmpStr = SynCombinedFileUnitUnit.CRITICAL_GAP_NAME + "," + GrapHelpUnit.GrapHelpUnitUnit.formatDecL(Convert.ToInt32(Math.Round(Convert.ToDouble(net.GetCriticalGap() * 10.0f), MidpointRounding.ToEven)), 1);
            WriteString(tmpStr);

            // Follow Up time
            tmpStr = SynCombinedFileUnitUnit.FOLLOW_UP_TIME_NAME + "," + GrapHelpUnit.GrapHelpUnitUnit.formatDecL(Convert.ToInt32(Math.Round(Convert.ToDouble(net.GetFollowUpTime() * 10.0f), MidpointRounding.ToEven)), 1);
            WriteString(tmpStr);

            //Stop threshold speed
            tmpStr = SynCombinedFileUnitUnit.STOP_THRESHOLD_SPEED_NAME + "," + GrapHelpUnit.GrapHelpUnitUnit.formatDecL(Convert.ToInt32(Math.Round(Convert.ToDouble(net.GetStopThresholdSpeed() * 10.0f), MidpointRounding.ToEven)), 1);
            WriteString(tmpStr);

            //Critical merge gap
            tmpStr = SynCombinedFileUnitUnit.CRITICAL_MERGE_GAP_NAME + "," + 
                GrapHelpUnit.GrapHelpUnitUnit.formatDecL(Convert.ToInt32(Math.Round(Convert.ToDouble(net.GetCriticalMergeGap() * 10.0f), MidpointRounding.ToEven)), 1);
            WriteString(tmpStr);

            tmpStr = "growth," + GrapHelpUnit.GrapHelpUnitUnit.formatDecL(net.networkScenario.Defgrowth, 2);
            WriteString(tmpStr);

            tmpStr = "PedSpeed," + GrapHelpUnit.GrapHelpUnitUnit.FormatFloatE(net.networkScenario.mPedSpeed, 1);
            WriteString(tmpStr);

            tmpStr = "LostTimeAdjust," + GrapHelpUnit.GrapHelpUnitUnit.formatDecL(net.defLostTimeAdjust, 1);
            WriteString(tmpStr);

            recsDone += 13;

            // Save date and time.
            if (net.networkScenario.dataDateDisp > 0)
            {
                tmpStr = "ScenarioDate," + CommonDate.CommonDateUnit.StandardDateToString(DateTime.FromOADate(net.networkScenario.dataDateDisp), false);
                WriteString(tmpStr);
                recsDone++;
            }

            // Save date and time.
            if (net.networkScenario.dataTimeDisp > 0)
            {
                tmpStr = "ScenarioTime," + GrapHelpUnit.GrapHelpUnitUnit.FormatTimeAMPM(net.networkScenario.dataTimeDisp);
                WriteString(tmpStr);
                recsDone++;
            }

        }

        public void SetRecordNames(int curI, string curZone)
        {
            TTextFilter filtr;
            filtr = default(TTextFilter);
            TextDataUnitUnit.clearFilter(ref filtr);
            SetFilter(filtr);
        }

        public override void VAddFields(int i)
        {
            if (!groupBy.Contains(TextDataUnit.eGroupBy.grpByRec))
            {
                mFieldUseLevel[4] = 1;
            }
        }

        public override void VGetSectionStyle()
        {
            // ignores street name, or rather just ignores zone too
            groupBy = default(SetOf<eGroupBy>);
        }

        public override void VProcessReadRecord(int id, string pln)
        {
            int tmpDecL = 0;
            int tmpInt = 0;
            string tmpStr = string.Empty;
            string tmpRName = string.Empty;
            tmpRName = GetFieldFA(SIM_FieldEnum.faRecordName).ToLower();
            tmpStr = GetFieldFA(SIM_FieldEnum.faData0);
            tmpDecL = net.MetDec();

            if (tmpRName == SynCombinedFileUnitUnit.UTDF_VERSION_NAME.ToLower())
            {
                ((TSNetwork)net).mUTDFVersion = GrapHelpUnit.GrapHelpUnitUnit.GetLong(tmpStr, 0, 0, 9999, false);
            }

            if (tmpRName == "metric")
            {
                tmpInt = GrapHelpUnit.GrapHelpUnitUnit.dVal(tmpStr);
                if (Convert.ToBoolean(tmpInt) != net.mIsMetric)
                {
                    ((TSNetwork)net).BeginTrans(false);
                    ((TSNetwork)net).convertUnits(Convert.ToBoolean(tmpInt));
                    SetOf<EFlagsEnum> flags = default(SetOf<EFlagsEnum>);
                    flags.Add(EFlagsEnum.efRecalc);
                    ((TSNetwork)net).EndTrans(flags);
                }
            }

            if (tmpRName == "yellowtime")
            {
                net.networkScenario.yellowTime = Convert.ToInt16(GrapHelpUnit.GrapHelpUnitUnit.GetLong(tmpStr, 1, 0, 9999, false));
            }

            if (tmpRName == "allredtime")
            {
                net.networkScenario.allRedTime = Convert.ToInt16(GrapHelpUnit.GrapHelpUnitUnit.GetLong(tmpStr, 1, 0, 9999, false));
            }

            if (tmpRName == "walk")
            {
                net.networkScenario.DefaultWalk = Convert.ToInt16(GrapHelpUnit.GrapHelpUnitUnit.GetLong(tmpStr, 1, 0, 9999, false));
            }

            if (tmpRName == "dontwalk")
            {
                net.networkScenario.DefaultDontWalk = Convert.ToInt16(GrapHelpUnit.GrapHelpUnitUnit.GetLong(tmpStr, 1, 0, 9999, false));
            }

            if (tmpRName == "hv")
            {
                net.networkScenario.DefHV = Convert.ToInt16(GrapHelpUnit.GrapHelpUnitUnit.GetLong(tmpStr, 2, 0, 100, false));       // range is 0-100
            }

            if (tmpRName == "phf")
            {
                net.networkScenario.mDefaultPeakHourFactor = Convert.ToInt16(GrapHelpUnit.GrapHelpUnitUnit.GetLong(tmpStr, 2, 25, 100, false));    // range is 25-100
            }

            if (tmpRName == "defwidth")
            {
                net.DefWidth = Convert.ToInt16(GrapHelpUnit.GrapHelpUnitUnit.GetLong(tmpStr, tmpDecL, 9, 60, false)); // range is 9-60
            }

            if (tmpRName == "defflow")
            {
                net.networkScenario.mBaseSaturationFlowRate = Convert.ToInt16(GrapHelpUnit.GrapHelpUnitUnit.GetLong(tmpStr, 0, 900, 2000, false));  // range is 900-2000
            }

            if (tmpRName == "vehlength")
            {
                net.mVehLength = Convert.ToInt16(GrapHelpUnit.GrapHelpUnitUnit.GetLong(tmpStr, tmpDecL, 10, 120, false));   // range is 10-120
            }

            if (tmpRName == SynCombinedFileUnitUnit.HEAVY_VEH_LENGTH_NAME)
            {
                net.UpdateStoredHeavyVehicleLength(GrapHelpUnit.GrapHelpUnitUnit.GetLong(tmpStr, tmpDecL, 10, 1000, false));    //range is 10-1000
            }

            if (tmpRName == SynCombinedFileUnitUnit.CRITICAL_GAP_NAME)
            {
                net.UpdateCriticalGap((float)(GrapHelpUnit.GrapHelpUnitUnit.GetLong(tmpStr, 1, -45, 1000, false) / 10.0f));         //range is -45-1000
            }

            if (tmpRName == SynCombinedFileUnitUnit.FOLLOW_UP_TIME_NAME)
            {
                net.UpdateFollowUpTime((float)(GrapHelpUnit.GrapHelpUnitUnit.GetLong(tmpStr, 1, -25, 1000, false) / 10.0f));        //range is -25-1000
            }

            if (tmpRName == SynCombinedFileUnitUnit.STOP_THRESHOLD_SPEED_NAME)
            {
                net.UpdateStopThresholdSpeed((float)(GrapHelpUnit.GrapHelpUnitUnit.GetLong(tmpStr, 1, -50, 1000, false) / 10.0f));   //range is -50-1000
            }

            if (tmpRName == SynCombinedFileUnitUnit.CRITICAL_MERGE_GAP_NAME)
            {
                net.UpdateCriticalMergeGap((GrapHelpUnit.GrapHelpUnitUnit.GetLong(tmpStr, 1, -37, 1000, false) / 10.0d));    //range is -37-1000
            }

            if (tmpRName == "growth")
            {
                net.networkScenario.Defgrowth = Convert.ToInt16(GrapHelpUnit.GrapHelpUnitUnit.GetLong(tmpStr, 2, 50, 300, false));    // range is 50-300
            }

            if (tmpRName == "pedspeed")
            {
                net.networkScenario.mPedSpeed = (GrapHelpUnit.GrapHelpUnitUnit.GetLong(tmpStr, 1, 5, 60, false) / 10.0d);    // range is .5-6.0
            }

            if (tmpRName == "losttimeadjust")
            {
                net.defLostTimeAdjust = (GrapHelpUnit.GrapHelpUnitUnit.GetLong(tmpStr, 1, -40, 40, false));  // range is +/- 40 (4 s/cycle)
            }

            // Read date and time.
            if (tmpRName == "scenariodate")
            {
                net.networkScenario.dataDateDisp = (int)System.Math.Truncate(Convert.ToDecimal(TextDataUnitUnit.StrToDateD(tmpStr).ToOADate()));
            }

            // Read date and time.
            if (tmpRName == "scenariotime")
            {
                net.networkScenario.dataTimeDisp = GrapHelpUnit.GrapHelpUnitUnit.StringToTimeAMPM(tmpStr);
            }

            recsDone++;

        }


    }



#endif
}
