/*
 * Helpers for simulation traffic counts. They build and store volume file locations in settings by
 * volume style, and do arithmetic on TCount records: clearing, summing, adding, scaling and peak
 * hour factors. They also write the results onto a node's lane groups. Count arrays are indexed by
 * approach 1..9 and by direction Left..Npass, and row 0 is never touched. clearCountInfo must run
 * before a record is summed into, because it allocates the arrays. AddCountInfoMulti then builds
 * up the valid and questionable totals that SetVolsMulti turns into hourly volumes.
 */
using Synchro.Utility;
using SynchroStudioCore.Common;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Common.Constants;
using SynchroStudioCore.Common.Structs;
using SynchroStudioCore.Models.Interfaces;
using SynchroStudioCore.Models.V12.Core;
using System;
using System.IO;

namespace SynchroStudio.SimTraffic.Helpers
{
    public class SimDatacoreHelper
    {
        /// <summary>
        /// Static, with one slot per node ID up to MAX_NODE_ID, so a node ID indexes it directly.
        /// </summary>
        public static TIntCount[] volDat { get; set; }  = new TIntCount[GrapHelpUnitUnit.MAX_NODE_ID + 1];  // we shouldn't have a case where we index with an ID <1
        #region volume save (config) methods

        /// <summary>
        /// Builds a file name or wildcard pattern from the settings section for the given style.
        /// Any style not handled returns an empty string.
        /// </summary>
        public static string VolumeDataFilename(ISimSettings iniFile, string sect, TVolumeStyle volStyle)
        {
            var f = string.Empty;
            switch (volStyle)
            {
                case TVolumeStyle.VolSep:
                    f = iniFile.ReadString(sect, "VolDir", string.Empty);
                    // Adds a trailing backslash so the pattern joins the directory cleanly. An
                    // empty directory is left empty, so the bare pattern is used.
                    if (f != string.Empty && f[f.Length - 1] != '\\')
                        f += "\\";

                    f += "TMC*.VOL";
                    break;
                case TVolumeStyle.VolSinglefile:
                    f = iniFile.ReadString(sect, "VolFile", "VOLUME.CSV");
                    // The compare is case-insensitive, so "vol.csv" is kept and "vol.txt" becomes
                    // "vol.CSV".
                    if (Path.GetExtension(f).ToUpper() != ".CSV")
                        f = Path.ChangeExtension(f, ".CSV");
                    break;
                case TVolumeStyle.VolManySeppath:
                    f = iniFile.ReadString(sect, "VolDir", string.Empty);
                    if (f != string.Empty && f[f.Length - 1] != '\\')
                        f += "\\";

                    f += "V*.CSV";
                    break;
            }

            return f;
        }

        /// <summary>
        /// Stores the reverse of VolumeDataFilename. The directory styles keep only the folder of
        /// fn plus a backslash, while the single-file style stores fn unchanged.
        /// </summary>
        public static void VolumeSaveDataFilename(ISimSettings iniFile, string sect, TVolumeStyle volStyle, string fn)
        {
            switch (volStyle)
            {
                case TVolumeStyle.VolManySeppath:
                    fn = (string.IsNullOrEmpty(fn) ? "" : Path.GetDirectoryName(fn) + @"\");
                    iniFile.WriteString(sect, "VolDir", fn);
                    break;
                case TVolumeStyle.VolSep:
                    fn = (string.IsNullOrEmpty(fn) ? "" : Path.GetDirectoryName(fn) + @"\");
                    iniFile.WriteString(sect, "VolDir", fn);
                    break;
                case TVolumeStyle.VolSinglefile:
                {
                    iniFile.WriteString(sect, "VolFile", fn);
                    break;
                }
            }
        }   

        #endregion

        /// <summary>
        /// Allocates fresh [10,7] arrays. Statuses are set to Data explicitly rather than left at
        /// the array default.
        /// </summary>
        public static void clearCountInfo(ref TCount ci)
        {
            ci.Sum = 0;

            ci.LGVols = new int[10, 7];
            ci.LGStats = new eCntStat[10, 7];
            ci.numValid = new int[10, 7];

            // Only rows 1..9 are filled; row 0 stays at its array default.
            for (var i = 1; i <= 9; i++)
            {
                for (var j = DirectionEnum.Left; j <= DirectionEnum.Npass; j++)
                {
                    ci.LGVols[i, (int) j] = 0;
                    ci.LGStats[i, (int) j] = eCntStat.Data;
                    ci.numValid[i, (int) j] = 0;
                }
            }

            ci.Stat = eCntStat.Data;

        }

        /// <summary>
        /// Recomputes Sum from the lane group volumes, dropping any earlier Sum value.
        /// </summary>
        public static void SumCountInfo(ref TCount ci)
        {
            ci.Sum = 0;

            for (var i = 1; i <= 9; i++)
            {
                for (var j = DirectionEnum.Left; j <= DirectionEnum.Npass; j++)
                    ci.Sum += ci.LGVols[i, (int) j];
            }
        }

        /// <summary>
        /// Adds ci2's Sum and volumes into ci. Statuses and numValid are not changed.
        /// </summary>
        public static void AddCountInfo(ref TCount ci, ref TCount ci2)
        {
            ci.Sum += ci2.Sum;
            for (var i = 1; i <= 9; i++)
            {
                for (var j = DirectionEnum.Left; j <= DirectionEnum.Npass; j++)
                    ci.LGVols[i, (int)j] += ci2.LGVols[i, (int)j];
            }


        }

        /// <summary>
        /// Routes each movement of ci into ciV when its status is Data, or into ciQ when it is
        /// Quest. Any other status is dropped. numValid grows by dur15, the interval length in
        /// 15-minute units.
        /// </summary>
        public static void AddCountInfoMulti(ref TCount ciV, ref TCount ciQ, ref TCount ci, int dur15)
        {
            for (var i = 1; i <= 9; i++)
            {
                for (var j = DirectionEnum.Left; j <= DirectionEnum.Npass; j++)
                {
                    if (ci.LGStats[i, (int) j] == eCntStat.Data)
                    {
                        ciV.LGVols[i, (int) j] += ci.LGVols[i, (int) j];
                        ciV.numValid[i, (int) j] += dur15;
                    }
                    else if (ci.LGStats[i, (int) j] == eCntStat.Quest)
                    {
                        ciQ.LGVols[i, (int) j] += ci.LGVols[i, (int) j];
                        ciQ.numValid[i, (int) j] += dur15;
                    }
                }
            }
        }

        /// <summary>
        /// Scales Sum and every volume by mul/divd. For example, mul 60 and divd 15 turn 25 into
        /// 100.
        /// </summary>
        public static void MulDivCountInfo(ref TCount ci, int mul, int divd)
        {
            ci.Sum = DelphiFunctions.MulDiv(ci.Sum, mul, divd);

            for (var i = 1; i <= 9; i++)
            {
                for (var j = DirectionEnum.Left; j <= DirectionEnum.Npass; j++)
                    ci.LGVols[i, (int) j] = DelphiFunctions.MulDiv(ci.LGVols[i, (int) j], mul, divd);
            }
        }

        /// <summary>
        /// calculate PHF's for all movements
        /// </summary>
        /// <param name="curPHF"></param>
        /// <param name="curPeak"></param>
        /// <param name="trailCounts"></param>
        public static void CalcPHF(ref TCount curPHF, ref TCount curPeak, ref TCount[] trailCounts)
        {
            for (var i = 1; i <= 9; i++)
            {
                for (var j = DirectionEnum.Left; j <= DirectionEnum.Npass; j++)
                {
                    //find maximum of ALL 15 minute counts ([4] periods in an hour)
                    var tMax = 0;
                    // Needs at least four trailing counts. Only entries 0..3 are read.
                    for (var k = 0; k <= 3; k++)
                    {
                        if (tMax < trailCounts[k].LGVols[i, (int) j])
                            tMax = trailCounts[k].LGVols[i, (int) j];
                    }

                    // The factor is a percentage: 100*peak/(4*max). A peak of 400 with a largest
                    // 15-minute count of 120 gives 100*400/480, about 83. With no positive count
                    // the factor is 100.
                    if(tMax > 0)
                        curPHF.LGVols[i, (int) j] =
                            DelphiFunctions.MulDiv(100, curPeak.LGVols[i, (int) j], 4*tMax);
                    else
                        curPHF.LGVols[i, (int) j] = 100;
                }
            }
        }

        /// <summary>
        /// set volumes for all lane groups max or PHF at node
        /// </summary>
        /// <param name="int"></param>
        /// <param name="ci"></param>
        /// <param name="bPHF"></param>
        public static void SetVols(CoreNode @int, ref TCount ci, bool bPHF)
        {
            for (var i = 1; i <= 9; i++)
            {
                // Approaches with no adjacent node are skipped, so their lane groups keep their
                // old values.
                if (@int.GetAdjacentNodeId(i) == 0)
                    continue;

                for (var j = DirectionEnum.Left; j <= DirectionEnum.Npass; j++)
                {
                    // Movements without a lane group are skipped.
                    var lg = @int.GetLG(i, j);
                    if (lg != null)
                    {
                        // The same count is stored either as the PHF or as the volume.
                        if (bPHF)
                            lg.SetData(ci.LGVols[i, (int) j], eLGItem.PHF);
                        else
                            lg.SetData(ci.LGVols[i, (int) j], eLGItem.Volume);
                    }
                }
            }
        }

        /// <summary>
        /// Calculate if normal or quest volumes must be used regarding for each movement regardless of what is
        /// available for other movement of the node
        /// </summary>
        /// <param name="int"></param>
        /// <param name="ci"></param>
        /// <param name="ciQ"></param>
        /// <param name="el"></param>
        public static void SetVolsMulti(CoreNode @int, ref TCount ci, ref TCount ciQ, AppValidation.AppValidationHandler el)
        {
            // Starts at MaxValue so the first valid movement sets the minimum. It is reset to 0
            // below if no movement had valid data.
            int mMinValidData = int.MaxValue;
            int mMaxValidData = 0;
            int mNbAreQuest = 0;

            for (var i = 1; i <= 9; i++)
            {
                if (@int.GetAdjacentNodeId(i) == 0)
                    continue;

                for (var j = DirectionEnum.Left; j <= DirectionEnum.Npass; j++)
                {
                    var lg = @int.GetLG(i, j);
                    if (lg == null) continue;
                    // Valid data wins. It is scaled to hourly by 4/numValid, so 150 vehicles over
                    // 2 quarter-hours gives 150*4/2 = 300.
                    if (ci.numValid[i, (int) j] > 0)
                    {
                        lg.SetData(DelphiFunctions.MulDiv(ci.LGVols[i, (int)j], 4, ci.numValid[i, (int)j]), eLGItem.Volume);
                        mMinValidData = Math.Min(ci.numValid[i, (int)j], mMinValidData);
                        mMaxValidData = Math.Max(ci.numValid[i, (int)j], mMaxValidData);
                    }
                    else
                    {
                        // Questionable data is used only when the movement has no valid data.
                        if (ciQ.numValid[i, (int)j] > 0)
                        {
                            lg.SetData(DelphiFunctions.MulDiv(ciQ.LGVols[i, (int)j], 4, ciQ.numValid[i, (int) j]), eLGItem.Volume);
                            mNbAreQuest += 1;
                        }
                        else
                        {
                            // A movement with neither kind of data is not written, and it pulls
                            // the reported minimum to 0.
                            mMinValidData = 0;
                        }
                    }
                }
            }

            if (mMinValidData == int.MaxValue)
                mMinValidData = 0;

            // Equal minimum and maximum give a single duration; otherwise a range is logged. The
            // questionable-movement count is logged only in the range branch.
            if (mMinValidData == mMaxValidData)
            {
                // Only log the time where there was valid data
                el.AddError(CommonConstants.SIM_READ_VOLUMES_LOG, 0, (mMinValidData * 15).dStr() + " minutes of count data", (int) @int.mNodeId);
            }
            else
            {
                el.AddError(CommonConstants.SIM_READ_VOLUMES_LOG, 0, (mMinValidData * 15).dStr() + " to " + (mMaxValidData * 15).dStr() + " minutes of count data", (int) @int.mNodeId);
                if (mNbAreQuest > 0)
                    el.AddError(CommonConstants.SIM_READ_VOLUMES_LOG, 0, "Only questionable data available for " + (mNbAreQuest).dStr() + " movements", (int) @int.mNodeId);
            }

            // Flags the node when no movement had valid or questionable data.
            if (mMaxValidData == 0 && mNbAreQuest == 0)
                el.AddError(CommonConstants.SIM_READ_VOLUMES_LOG, 0, "No valid data", (int) @int.mNodeId);
        }

    }


}
