/*
 * Static helpers for traffic count data. They resolve where volume files live from settings and
 * write that location back. They also clear, total, add, scale and split TCount records, whose
 * arrays are indexed by phase 1 to 9 and by direction from LN_U_TURN to LN_RIGHT_TURN_2. The
 * methods connect through those arrays. AddCountInfoMulti sorts interval counts by status and
 * tallies how many 15-minute periods each movement covered. SetVolsMulti then divides those totals
 * into hourly volumes on an intersection's lane groups and logs how much data backed them.
 */
using SynchroStudioCore.Models;
using SynchroStudioCore.Models.Interfaces;
using SynchroStudioCore.Models.V12.Core;
using System;
using System.IO;
using SynchroStudioCore.Common.AppValidation;
using SynchroStudioCore.Common.Constants;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Synchro.Structs;

namespace SynchroStudioCore.Synchro.Models
{
    public class SynDataCoreModel
    {
        #region static methods

        /// <summary>
        /// The two folder-based styles return a wildcard pattern inside the configured folder. The
        /// CSV style returns a single file name. Any other style returns an empty string.
        /// </summary>
        public static string VolumeDataFilename(ISimSettings iniFile, string sect, TVolumeStyle volStyle)
        {
            string result = string.Empty;
            switch (volStyle)
            {
                case TVolumeStyle.vsTMC:
                    result = iniFile.ReadString(sect, "VolDir", string.Empty);
                    // The emptiness check must come first, because reading the last character of
                    // an empty string would throw. With no folder set, the result is just the bare
                    // pattern.
                    if (result != string.Empty)
                    {
                        if (result[(result.Length - 1)] != '\\')
                        {
                            result = result + "\\";
                        }
                    }

                    result = result + "TMC*.VOL";
                    break;
                case TVolumeStyle.vsCSV:
                    // Falls back to VOLUME.CSV when the key is missing.
                    result = iniFile.ReadString(sect, "VolFile", "VOLUME.CSV");
                    // The extension is compared in upper case, so "vol.csv" is kept. "counts.txt"
                    // becomes "counts.CSV", and a name with no extension gains ".CSV".
                    if (System.IO.Path.GetExtension(result).ToUpper() != ".CSV")
                    {
                        result = System.IO.Path.ChangeExtension(result, ".CSV");
                    }
                    break;
                case TVolumeStyle.vsByDateCSV:
                    result = iniFile.ReadString(sect, "VolDir", string.Empty);
                    if (result != string.Empty)
                    {
                        if (result[(result.Length - 1)] != '\\')
                        {
                            result = result + "\\";
                        }
                    }

                    result = result + "V*.CSV";
                    break;
            }
            return result;
        }

        /// <summary>
        /// Reverses VolumeDataFilename. For folder-based styles only the chosen file's folder is
        /// stored, with a trailing backslash; null or empty stores "". For the CSV style the name
        /// is stored as given.
        /// </summary>
        public static void VolumeSaveDataFilename(ISimSettings iniFile, string sect, TVolumeStyle volStyle, string fn)
        {
            switch (volStyle)
            {
                case TVolumeStyle.vsByDateCSV:
                    fn = string.IsNullOrEmpty(fn) ? "" : System.IO.Path.GetDirectoryName(fn) + "\\";
                    iniFile.WriteString(sect, "VolDir", fn);
                    break;
                case TVolumeStyle.vsTMC:
                    fn = string.IsNullOrEmpty(fn) ? "" : System.IO.Path.GetDirectoryName(fn) + "\\";
                    iniFile.WriteString(sect, "VolDir", fn);
                    break;
                case TVolumeStyle.vsCSV:
                    iniFile.WriteString(sect, "VolFile", fn);
                    break;
            }
        }

        /// <summary>
        /// Replaces all three arrays with new 10-by-7 arrays, so row 0 and the columns outside the
        /// direction range are never used by these helpers. Every looped cell starts at zero with
        /// status csValid.
        /// </summary>
        public static void clearCountInfo(ref TCount ci)
        {
            DirectionEnum LG = DirectionEnum.LN_NONE;
            ci.Sum = 0;
            ci.LGVols = new int[10, 7];
            ci.LGStats = new eCntStat[10, 7];
            ci.numValid = new int[10, 7];
            for (int phase = 1; phase <= 9; phase++)
            {
                LG = DirectionEnum.LN_U_TURN;
                for (; LG <= DirectionEnum.LN_RIGHT_TURN_2; LG = (DirectionEnum)((byte)LG + 1))
                {
                    ci.LGVols[phase, (byte)LG] = 0;
                    ci.LGStats[phase, (byte)LG] = eCntStat.csValid;
                    ci.numValid[phase, (byte)LG] = 0;
                }
            }
            ci.Stat = eCntStat.csValid;
        }

        /// <summary>
        /// Recomputes Sum from scratch out of the per-movement volumes, discarding whatever Sum
        /// held before.
        /// </summary>
        public static void SumCountInfo(ref TCount ci)
        {
            DirectionEnum LG = DirectionEnum.LN_NONE;
            ci.Sum = 0;
            for (int phase = 1; phase <= 9; phase++)
            {
                LG = DirectionEnum.LN_U_TURN;
                for (; LG <= DirectionEnum.LN_RIGHT_TURN_2; LG = (DirectionEnum)((byte)LG + 1))
                {
                    ci.Sum = ci.Sum + ci.LGVols[phase, (byte)LG];
                }
            }
        }

        /// <summary>
        /// Adds ci2 into ci cell by cell, and adds the two Sum fields together. Statuses and
        /// numValid are left as they were, and ci's arrays must already be allocated.
        /// </summary>
        public static void AddCountInfo(ref TCount ci, ref TCount ci2)
        {
            DirectionEnum LG = DirectionEnum.LN_NONE;
            ci.Sum = ci.Sum + ci2.Sum;
            for (int phase = 1; phase <= 9; phase++)
            {
                LG = DirectionEnum.LN_U_TURN;
                for (; LG <= DirectionEnum.LN_RIGHT_TURN_2; LG = (DirectionEnum)((byte)LG + 1))
                {
                    ci.LGVols[phase, (byte)LG] = ci.LGVols[phase, (byte)LG] + ci2.LGVols[phase, (byte)LG];
                }
            }
        }

        /// <summary>
        /// Movements marked csValid go to ciV and those marked csQuestion go to ciQ; any other
        /// status is dropped. numValid grows by dur15 so it counts 15-minute periods. Three valid
        /// quarter-hours of 50 vehicles each leave a volume of 150 and a numValid of 3.
        /// </summary>
        public static void AddCountInfoMulti(ref TCount ciV, ref TCount ciQ, ref TCount ci, int dur15)
        {
            for (int phase = 1; phase <= 9; phase++)
            {
                for (DirectionEnum LG = DirectionEnum.LN_U_TURN; LG <= DirectionEnum.LN_RIGHT_TURN_2; LG = (DirectionEnum)((byte)LG + 1))
                {
                    switch (ci.LGStats[phase, (byte)LG])
                    {
                        case eCntStat.csValid:
                            ciV.LGVols[phase, (byte)LG] = ciV.LGVols[phase, (byte)LG] + ci.LGVols[phase, (byte)LG];
                            ciV.numValid[phase, (byte)LG] = ciV.numValid[phase, (byte)LG] + dur15;
                            break;
                        case eCntStat.csQuestion:
                            ciQ.LGVols[phase, (byte)LG] = ciQ.LGVols[phase, (byte)LG] + ci.LGVols[phase, (byte)LG];
                            ciQ.numValid[phase, (byte)LG] = ciQ.numValid[phase, (byte)LG] + dur15;
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Scales Sum and every movement by mul over divd via MulDiv. For example, 30 with mul 4
        /// and divd 3 gives 40.
        /// </summary>
        public static void MulDivCountInfo(ref TCount ci, int mul, int divd)
        {
            ci.Sum = DelphiFunctions.MulDiv(ci.Sum, mul, divd);
            for (int phase = 1; phase <= 9; phase++)
            {
                for (DirectionEnum LG = DirectionEnum.LN_U_TURN; LG <= DirectionEnum.LN_RIGHT_TURN_2; LG = (DirectionEnum)((byte)LG + 1))
                {
                    ci.LGVols[phase, (byte)LG] = DelphiFunctions.MulDiv(ci.LGVols[phase, (byte)LG], mul, divd);
                }
            }
        }

        /// <summary>
        /// For each movement, takes the largest of the four trailing counts, trailCounts[0] to [3],
        /// so the array needs at least four entries. It stores the factor as a percentage: 100 ×
        /// peak ÷ (4 × max). A peak of 400 with a largest quarter of 125 gives 80.
        /// </summary>
        public static void CalcPHF(ref TCount curPHF, ref TCount curPeak, ref TCount[] trailCounts)
        {
            int maxVal;
            for (int phase = 1; phase <= 9; phase++)
            {
                for (DirectionEnum LG = DirectionEnum.LN_U_TURN; LG <= DirectionEnum.LN_RIGHT_TURN_2; LG = (DirectionEnum)((byte)LG + 1))
                {
                    maxVal = 0;
                    for (int i = 0; i <= 3; i++)
                    {
                        if (maxVal < trailCounts[i].LGVols[phase, (byte)LG])
                        {
                            maxVal = trailCounts[i].LGVols[phase, (byte)LG];
                        }
                    }
                    // A zero maximum would divide by zero, so such movements get 100.
                    if (maxVal > 0)
                    {
                        curPHF.LGVols[phase, (byte)LG] = DelphiFunctions.MulDiv(100, curPeak.LGVols[phase, (byte)LG], 4 * maxVal);
                    }
                    else
                    {
                        curPHF.LGVols[phase, (byte)LG] = 100;
                    }
                }
            }
            return;
        }

        /// <summary>
        /// Writes each movement's value into the lane group as either a peak hour factor or a
        /// volume. It skips approaches with no adjacent node and movements with no lane group.
        /// </summary>
        public static void SetVols(TCNode intersection, ref TCount ci, bool bPHF)
        {
            for (int phase = 1; phase <= 9; phase++)
            {
                if (intersection.GetAdjacentNodeId(phase) != 0)
                {
                    for (DirectionEnum LG = DirectionEnum.LN_U_TURN; LG <= DirectionEnum.LN_RIGHT_TURN_2; LG = (DirectionEnum)((byte)LG + 1))
                    {
                        TCLaneGroup pLG = intersection.GetLG(phase, LG);
                        if (pLG != null)
                        {
                            if (bPHF)
                            {
                                pLG.SetData(ci.LGVols[phase, (byte)LG], eLGItem.itPhf);
                            }
                            else
                            {
                                pLG.SetData(ci.LGVols[phase, (byte)LG], eLGItem.itVolume);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Valid data is preferred, and questionable data is only a fallback. The hourly volume is
        /// the total × 4 ÷ quarter-hours: 150 vehicles over 3 quarters gives 200. Lane groups with
        /// neither kind of data keep their old volume.
        /// </summary>
        public static void SetVolsMulti(TCNode intersection, ref TCount ci, ref TCount ciQ, AppValidationHandler el)
        {
            TCLaneGroup pLG = null;
            int iMin = int.MaxValue;
            int iMax = 0;
            int numQ = 0;

            for (int phase = 1; phase <= 9; phase++)
            {
                if (intersection.GetAdjacentNodeId(phase) != 0)
                {
                    for (DirectionEnum LG = DirectionEnum.LN_U_TURN; LG <= DirectionEnum.LN_RIGHT_TURN_2; LG = (DirectionEnum)((byte)LG + 1))
                    {
                        pLG = intersection.GetLG(phase, LG);
                        if (pLG != null)
                        {
                            // iMin and iMax track the coverage in quarter-hours, but only for
                            // movements filled from valid data.
                            if (ci.numValid[phase, (int)LG] > 0)
                            {
                                pLG.SetData(DelphiFunctions.MulDiv(ci.LGVols[phase, (int)LG], 4, ci.numValid[phase, (int)LG]), eLGItem.itVolume);
                                iMin = Math.Min(ci.numValid[phase, (int)LG], iMin);
                                iMax = Math.Max(ci.numValid[phase, (int)LG], iMax);
                            }
                            else if (ciQ.numValid[phase, (int)LG] > 0)
                            {
                                pLG.SetData(DelphiFunctions.MulDiv(ciQ.LGVols[phase, (int)LG], 4, ciQ.numValid[phase, (int)LG]), eLGItem.itVolume);
                                numQ = numQ + 1;
                            }
                            else
                            {
                                // A movement with no data at all forces the reported minimum
                                // coverage to zero.
                                iMin = 0;
                            }
                        }
                    }
                }
            }
            // No valid movement leaves iMin at its start value, so it is reset before reporting.
            if (iMin == int.MaxValue)
            {
                iMin = 0;
            }
            // Equal bounds give one duration, for example 4 quarters gives "60 minutes". Unequal
            // bounds give a range, such as 4 and 8 giving "60 to 120 minutes". The questionable
            // count is only reported in the range branch.
            if (iMin == iMax)
            {
                el.AddError(CommonConstants.SIM_READ_VOLUMES_LOG, 0, GrapHelpUnitUnit.dStr(iMin * 15) + " minutes of count data", intersection.mNodeId);
            }
            else
            {
                el.AddError(CommonConstants.SIM_READ_VOLUMES_LOG, 0, GrapHelpUnitUnit.dStr(iMin * 15) + " to " + GrapHelpUnitUnit.dStr(iMax * 15) + " minutes of count data", intersection.mNodeId);
                if (numQ > 0)
                {
                    el.AddError(CommonConstants.SIM_READ_VOLUMES_LOG, 0, "Only questionable data available for " + GrapHelpUnitUnit.dStr(numQ) + " movements", intersection.mNodeId);
                }
            }
            // Reported only when no movement had valid data and none fell back to questionable
            // data.
            if (iMax == 0 & numQ == 0)
            {
                el.AddError(CommonConstants.SIM_READ_VOLUMES_LOG, 0, "No valid data", intersection.mNodeId);
            }
        }
        #endregion static methods
    }
}
