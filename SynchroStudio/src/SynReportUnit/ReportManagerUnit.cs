/*
 * Holds a network's report settings and saves them to, or loads them from, one section of an
 * INI-style settings object. The settings are the chosen report types, option and detail flag sets
 * for each report, arterial name lists and scenario ids. clear sets built-in defaults, and
 * ReadFromIni calls clear first so that those defaults become the fallback for every key it reads.
 * WriteToIni writes the same keys back and marks the section as in use. The chosen report types
 * pass through the INI as a decimal 64-bit bitmask, built by SetReportTypeSetAsInt64 and decoded
 * by GetReportTypeSetAsInt64.
 */
using System;
using SynchroStudio.Common.SupportClasses;
using SynchroStudio.SimTraffic.Helpers;
using SynchroStudioCore.Common.Constants;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.Interfaces;
using SynchroStudioCore.Models.V12.Core;

namespace SynReportUnit
{
    public class TReportInfo : TReportFormat
    {
        /// <summary>
        /// Chosen report types, stored under the "Reports" key as a bitmask in which bit n stands
        /// for the member whose integer value is n.
        /// </summary>
        public SetOf<TReportType> FReportTypeSet;
        public int FReportNodeId;
        public int FReportApproachId;
        /// <summary>
        /// Intersection report option flags, indexed by report type value 0 to 6; each set is
        /// stored in the INI as an int through ToInt32.
        /// </summary>
        public SetOf<TReportOptionsEnum>[] FIntReportOptions = new SetOf<TReportOptionsEnum>[7];
        /// <summary>
        /// Indexed by report type value up to 28, but clear, ReadFromIni and WriteToIni only touch
        /// slots 25 to 28.
        /// </summary>
        public SetOf<TMOEReportOptionsEnum>[] FMOEReportOptions = new SetOf<TMOEReportOptionsEnum>[29];
        public SetOf<TMOEReportDetailEnum>[] FMOEReportDetail = new SetOf<TMOEReportDetailEnum>[29];
        /// <summary>
        /// Arterial names for each report type row; a row's list ends at its first empty string,
        /// which both ReadFromIni and WriteToIni treat as the end marker.
        /// </summary>
        public string[,] FArterials = new string[29, CommonConstants.MAX_ARTERIAL + 1];
        /// <summary>
        /// Scenario ids; when written, Guid.Empty marks the end of the list.
        /// </summary>
        public Guid[] FReportScenarios = new Guid[CommonConstants.MAX_FILES + 1];
        public string FCurZone = string.Empty;

        /// <summary>
        /// Leaves the option sets at their array defaults; clear or ReadFromIni fills them.
        /// </summary>
        public TReportInfo()
        {
        }


        /// <summary>
        /// The cast to CoreNetwork throws if a_net is any other BaseClass type.
        /// </summary>
        public TReportInfo(BaseClass a_net, string a_sect) : base((CoreNetwork)a_net, a_sect)
        {
        }


        /// <summary>
        /// Decodes a stored bitmask into a set by testing one bit for each enum member. For
        /// example, 5 has bits 0 and 2 set, so the result holds the members with values 0 and 2.
        /// </summary>
        public SetOf<TReportType> GetReportTypeSetAsInt64(long aInt64)
        {
            SetOf<TReportType> rez = default(SetOf<TReportType>);
            long i = 0L;
            GetReportTypeSetAsInt64_DoGetBit DoGetBit = null;
            DoGetBit = (long aValue, long aIndex) => (aValue & ((long)1 << (int)aIndex)) != 0;
            rez = default(SetOf<TReportType>);
            // The bounds belong to the array that GetValues returns, so i runs from 0 to the
            // member count minus one and is cast straight to TReportType; bit i maps to the member
            // whose value is i.
            for (i = Enum.GetValues(typeof(TReportType)).GetLowerBound(0); i <= Enum.GetValues(typeof(TReportType)).GetUpperBound(0); ++i)
            {
                if (DoGetBit(aInt64, i))
                {
                    rez.Include((TReportType)i);
                }
            }

            return rez;
        }


        /// <summary>
        /// Inverse of GetReportTypeSetAsInt64: a set holding the members with values 0 and 2 gives
        /// 1 | 4 = 5.
        /// </summary>
        public long SetReportTypeSetAsInt64(SetOf<TReportType> aReportSet)
        {
            long result = 0L;
            SetReportTypeSetAsInt64_DoSetBit DoSetBit = null;
            DoSetBit = (long aValue, long aIndex) => aValue | ((long)1 << (int)aIndex);
            SetReportTypeSetAsInt64_DoClearBit DoClearBit = null;
            DoClearBit = (long aValue, long aIndex) => aValue & ~((long)1 << (int)aIndex);
            // As in the decoder, i walks array indices 0 to count minus one, so only bits below
            // the member count are ever set.
            for (long i = Convert.ToInt64((TReportType)Enum.GetValues(typeof(TReportType)).GetLowerBound(0)); i <= Convert.ToInt64((TReportType)Enum.GetValues(typeof(TReportType)).GetUpperBound(0)); ++i)
            {
                if (aReportSet.Contains((TReportType)i))
                {
                    result = DoSetBit(result, i);
                }
                else
                {
                    // result starts at 0, so clearing leaves it unchanged; only the set branch
                    // alters the value.
                    result = DoClearBit(result, i);
                }
            }

            return result;
        }


        /// <summary>
        /// Named signatures for the local bit helpers used by the two conversion methods.
        /// </summary>
        private delegate long SetReportTypeSetAsInt64_DoClearBit(long aValue, long aIndex);

        private delegate long SetReportTypeSetAsInt64_DoSetBit(long aValue, long aIndex);

        private delegate bool GetReportTypeSetAsInt64_DoGetBit(long aValue, long aIndex);


        /// <summary>
        /// Resets every setting to its built-in default after the base reset; ReadFromIni depends
        /// on these values as its per-key fallbacks.
        /// </summary>
        public override void clear()
        {
            TReportType i = TReportType.rptInt1;
            base.clear();
            // By default only rptInt1 is chosen, so the default "Reports" value encodes that
            // single bit.
            FReportTypeSet = new SetOf<TReportType>(TReportType.rptInt1);
            FIntReportOptions[0] = new SetOf<TReportOptionsEnum>(TReportOptionsEnum.irVolumeInputs, TReportOptionsEnum.irVolumeOutputs,
                                                                 TReportOptionsEnum.irLaneInputs, TReportOptionsEnum.irLaneOutputs,
                                                                 TReportOptionsEnum.irLOS, TReportOptionsEnum.irTimingInputs, TReportOptionsEnum.irVCDelay,
                                                                 TReportOptionsEnum.irActuatedInputs, TReportOptionsEnum.irSimulation, TReportOptionsEnum.irDetectors,
                                                                 TReportOptionsEnum.irSkipUnused);
            FIntReportOptions[1] = new SetOf<TReportOptionsEnum>(TReportOptionsEnum.irLaneInputs, TReportOptionsEnum.irLaneOutputs);
            FIntReportOptions[2] = new SetOf<TReportOptionsEnum>(TReportOptionsEnum.irVolumeInputs, TReportOptionsEnum.irVolumeOutputs);
            FIntReportOptions[3] = new SetOf<TReportOptionsEnum>(TReportOptionsEnum.irTimingInputs, TReportOptionsEnum.irVCDelay);
            FIntReportOptions[4] = new SetOf<TReportOptionsEnum>(TReportOptionsEnum.irActuatedInputs, TReportOptionsEnum.irActuatedGreens);
            FIntReportOptions[5] = new SetOf<TReportOptionsEnum>(TReportOptionsEnum.irQueues, TReportOptionsEnum.irSkipUnused);
            FIntReportOptions[6] = new SetOf<TReportOptionsEnum>(TReportOptionsEnum.irSimulation, TReportOptionsEnum.irDetectors, TReportOptionsEnum.irSkipUnused);
            FMOEReportOptions[25] = new SetOf<TMOEReportOptionsEnum>(TMOEReportOptionsEnum.mtTotalDelays, TMOEReportOptionsEnum.mrStops,
                                                                    TMOEReportOptionsEnum.mrAvgSpeed, TMOEReportOptionsEnum.mrFuelConsumption,
                                                                    TMOEReportOptionsEnum.mrUnservedVehicles, TMOEReportOptionsEnum.mrYellowCutoff);
            FMOEReportOptions[26] = new SetOf<TMOEReportOptionsEnum>(TMOEReportOptionsEnum.mrControlDelay, TMOEReportOptionsEnum.mrBlockDelay,
                                                                    TMOEReportOptionsEnum.mrTotalDelaysVehicle, TMOEReportOptionsEnum.mtTotalDelays, TMOEReportOptionsEnum.mrStopsVehicle,
                                                                    TMOEReportOptionsEnum.mrStops, TMOEReportOptionsEnum.mrAvgSpeed, TMOEReportOptionsEnum.mrFuelConsumption, TMOEReportOptionsEnum.mrEmissions,
                                                                    TMOEReportOptionsEnum.mrUnservedVehicles, TMOEReportOptionsEnum.mrYellowCutoff);
            FMOEReportOptions[27] = new SetOf<TMOEReportOptionsEnum>(TMOEReportOptionsEnum.mtTotalDelays, TMOEReportOptionsEnum.mrStops,
                                                                    TMOEReportOptionsEnum.mrAvgSpeed, TMOEReportOptionsEnum.mrFuelConsumption,
                                                                    TMOEReportOptionsEnum.mrUnservedVehicles, TMOEReportOptionsEnum.mrYellowCutoff);
            FMOEReportOptions[28] = new SetOf<TMOEReportOptionsEnum>(TMOEReportOptionsEnum.mrControlDelay, TMOEReportOptionsEnum.mrBlockDelay,
                                                                    TMOEReportOptionsEnum.mrTotalDelaysVehicle, TMOEReportOptionsEnum.mtTotalDelays, TMOEReportOptionsEnum.mrStopsVehicle,
                                                                    TMOEReportOptionsEnum.mrStops, TMOEReportOptionsEnum.mrAvgSpeed, TMOEReportOptionsEnum.mrFuelConsumption, TMOEReportOptionsEnum.mrEmissions,
                                                                    TMOEReportOptionsEnum.mrUnservedVehicles, TMOEReportOptionsEnum.mrYellowCutoff);
            FMOEReportDetail[25] = new SetOf<TMOEReportDetailEnum>(TMOEReportDetailEnum.rdArterial, TMOEReportDetailEnum.rdNetwork);
            FMOEReportDetail[26] = new SetOf<TMOEReportDetailEnum>(TMOEReportDetailEnum.rdApproach, TMOEReportDetailEnum.rdIntersection,
                                                                   TMOEReportDetailEnum.rdArterial, TMOEReportDetailEnum.rdNetwork);
            FMOEReportDetail[27] = new SetOf<TMOEReportDetailEnum>(TMOEReportDetailEnum.rdArterial, TMOEReportDetailEnum.rdNetwork);
            FMOEReportDetail[28] = new SetOf<TMOEReportDetailEnum>(TMOEReportDetailEnum.rdArterial, TMOEReportDetailEnum.rdNetwork);
            // Empties every arterial slot in rows rptNet1 to 28, so each row's list starts with
            // its end marker.
            for (i = TReportType.rptNet1; (int)i <= 28; ++i)
            {
                for (int J = 0; J <= CommonConstants.MAX_ARTERIAL; ++J)
                {
                    FArterials[(int)i, J] = string.Empty;
                }
            }

            for (int J = 0; J <= CommonConstants.MAX_FILES; ++J)
            {
                FReportScenarios[J] = Guid.Empty;
            }

            FReportNodeId = 0;
            FReportApproachId = 0;
            // "%any%" is the starting zone value.
            FCurZone = "%any%";
        }


        /// <summary>
        /// Loads the settings from the project INI, or from the default INI when defaults is true
        /// or the project section is not marked InUse. Every read falls back to the value clear has
        /// just set.
        /// </summary>
        public override void ReadFromIni(bool defaults)
        {
            ISimSettings makFile = null;
            TReportType i = TReportType.rptInt1;
            long val = 0;
            string vals = string.Empty;
            string def = string.Empty;
            // clear must run first, because each read below takes the current field value as its
            // default.
            clear();
            base.ReadFromIni(defaults);
            if (defaults)
            {
                makFile = net.CreateDefaultIniFileObject();
            }
            else
            {
                makFile = net.project.CreateNetIniFileObject();
            }

            // A missing or zero InUse means the section was never written; the code switches to
            // the default INI, and setting defaults here also stops arterial names from being
            // read.
            if (makFile.ReadInteger(sect, "InUse", 0) == 0)
            {
                makFile.Dispose();
                defaults = true;
                makFile = net.CreateDefaultIniFileObject();
            }

            // The fallback for "Reports" is the bitmask of the set from clear, written as a
            // decimal string.
            def = Convert.ToString(SetReportTypeSetAsInt64(FReportTypeSet));
            vals = makFile.ReadString(sect, "Reports", def);
            try
            {
                // A value that cannot be parsed becomes 0, which decodes to an empty report set
                // rather than the default.
                val = Convert.ToInt64(vals);
            }
            catch (Exception)
            {
                val = 0;
            }

            FReportTypeSet = GetReportTypeSetAsInt64(val);
            for (i = TReportType.rptInt1; (int)i <= 6; ++i)
            {
                FIntReportOptions[(int)i] = SetOf<TReportOptionsEnum>.FromInt32(makFile.ReadInteger(sect, "Int" + GrapHelpUnitUnit.dStr((int)i), FIntReportOptions[(int)i].ToInt32()));
            }

            for (i = TReportType.rptArt; (int)i <= 28; ++i)
            {
                // Only report types 25 to 28 have MOE option and detail keys; lower rows go on to
                // the arterial handling alone.
                if ((int)i > 24)
                {
                    FMOEReportOptions[(int)i] = SetOf<TMOEReportOptionsEnum>.FromInt32(makFile.ReadInteger(sect, "MOE" + GrapHelpUnitUnit.dStr((int)i), FMOEReportOptions[(int)i].ToInt32()));
                    FMOEReportDetail[(int)i] = SetOf<TMOEReportDetailEnum>.FromInt32(makFile.ReadInteger(sect, "Detail2" + GrapHelpUnitUnit.dStr((int)i), FMOEReportDetail[(int)i].ToInt32()));
                }

                // The row is emptied first, so entries past the first empty name do not keep
                // earlier values.
                for (int J = 0; J <= CommonConstants.MAX_ARTERIAL; ++J)
                {
                    FArterials[(int)i, J] = string.Empty;
                }

                // Names are read in order until the first empty one, matching the end marker that
                // WriteToIni writes.
                if (!defaults)
                {
                    for (int J = 0; J <= CommonConstants.MAX_ARTERIAL; ++J)
                    {
                        FArterials[(int)i, J] = makFile.ReadString(sect, "Arterial" + GrapHelpUnitUnit.dStr((int)i) + "a" + GrapHelpUnitUnit.dStr(J), string.Empty);
                        if (FArterials[(int)i, J] == string.Empty)
                        {
                            break;
                        }
                    }
                }
            }

            for (int J = 0; J <= CommonConstants.MAX_FILES; ++J)
            {
                FReportScenarios[J] = Guid.Empty;
            }

            // Releases the settings object opened above, or the default one if the code switched
            // to it.
            makFile.Dispose();
        }


        /// <summary>
        /// Writes the settings to the project INI after the base class has written its part. Any
        /// exception is passed on as a critical error through CommonExceptions.
        /// </summary>
        public override void WriteToIni()
        {
            ISimSettings makFile = null;
            int J = 0;
            TReportType i = TReportType.rptInt1;
            string val = string.Empty;
            base.WriteToIni();
            try
            {
                makFile = net.project.CreateNetIniFileObject();
                // InUse = 1 tells ReadFromIni to use this section rather than falling back to the
                // default INI.
                makFile.WriteInteger(sect, "InUse", 1);
                val = Convert.ToString(SetReportTypeSetAsInt64(FReportTypeSet));
                makFile.WriteString(sect, "Reports", val);
                for (i = TReportType.rptInt1; (int)i <= 6; ++i)
                {
                    makFile.WriteInteger(sect, "Int" + GrapHelpUnitUnit.dStr((int)i), FIntReportOptions[(int)i].ToInt32());
                }

                for (i = TReportType.rptArt; (int)i <= 28; ++i)
                {
                    if ((int)i > 24)
                    {
                        makFile.WriteInteger(sect, "MOE" + GrapHelpUnitUnit.dStr((int)i), FMOEReportOptions[(int)i].ToInt32());
                        makFile.WriteInteger(sect, "Detail2" + GrapHelpUnitUnit.dStr((int)i), FMOEReportDetail[(int)i].ToInt32());
                    }

                    for (J = 0; J <= CommonConstants.MAX_ARTERIAL; ++J)
                    {
                        // The first empty name is written as well, so the reader has an end
                        // marker; a row filled to MAX_ARTERIAL is written without one.
                        makFile.WriteString(sect, "Arterial" + GrapHelpUnitUnit.dStr((int)i) + "a" + GrapHelpUnitUnit.dStr(J), FArterials[(int)i, J]);
                        if (FArterials[(int)i, J] == string.Empty)
                        {
                            break;
                        }
                    }
                }

                for (J = 0; J <= CommonConstants.MAX_FILES; ++J)
                {
                    // "B" writes each id in braces; the first Guid.Empty is written as the list's
                    // end marker.
                    makFile.WriteString(sect, "Scenarios" + GrapHelpUnitUnit.dStr(J), FReportScenarios[J].ToString("B"));
                    if (FReportScenarios[J] == Guid.Empty)
                    {
                        break;
                    }
                }

                makFile.Dispose();
            }
            catch (Exception e)
            {
                // Errors from opening or writing the INI are raised at the critical level under
                // the "Main" context.
                CommonExceptions.PrepareAndRaiseException(SynchroDesktopSession.ProjectModel, e.Message, "TReportInfo.WriteToIni", TExceptionLevel.elCritical, "Main");
            }
        }
    }
}
