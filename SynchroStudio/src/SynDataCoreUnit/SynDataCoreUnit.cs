/*
 * Builds and stores volume-data file paths in an ini file, sums turning-movement counts into grids
 * indexed by arm (1 to 9) and direction, and writes the results onto a node's lane groups.
 * VolumeDataFilename reads a path pattern for a volume style, VolumeSaveDataFilename writes one
 * back, and SelectVolumeFile lets the user pick one, going through SelectDirectoryEx for the
 * directory styles. clearCountInfo allocates the arrays that the other count methods index, so a
 * TCount passes through it first. AddCountInfoMulti sorts intervals into valid and questionable
 * accumulators, which SetVolsMulti turns into hourly volumes. CalcPHF derives peak hour factors,
 * which SetVols stores when bPHF is set.
 */
using NetworkListMakerUnit;
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using AdditionalClasses;
using static AdditionalClasses.DelphiFunctions;
using CommonConstants;
using static CommonConstants.CommonConstantsUnit;
using static CommonDate.CommonDateUnit;
using DevExpress.Xpf.Dialogs;
using GraphicsLib;
using static GrapHelpUnit.Constants;
using GrapHelpUnit;
using static GrapHelpUnit.GrapHelpUnitUnit;
using Microsoft.Win32;
using SynchroParkingPosition;
using SynchroStudio;
using Synchro.Network;
using SynchroStudio.Models.V12.Core;
using SynErrorMemoFrm;

namespace SynDataCoreUnit
{
    public class SynDataCoreUnitUnit
    {
        /// <summary>
        /// Directory styles read VolDir, add a separator if one is missing, then add a wildcard.
        /// For example, "C:\Data" gives "C:\Data\TMC*.VOL", and an empty VolDir gives the bare
        /// "TMC*.VOL". The CSV style forces the extension, so "counts.txt" becomes "counts.CSV".
        /// The check ignores case, so "counts.csv" is kept as it is. Any other style returns an
        /// empty string.
        /// </summary>
        public static string VolumeDataFilename(IniFile iniFile, string sect, TVolumeStyle volStyle)
        {
            string result = string.Empty;
            switch(volStyle)
            {
            case TVolumeStyle.vsTMC:
                result = iniFile.ReadString(sect, "VolDir", string.Empty);
                // The empty check guards the index Length - 1, which would throw on an empty
                // string.
                if(result != string.Empty && result[result.Length - 1] != Path.DirectorySeparatorChar)
                {
                    result = result + Path.DirectorySeparatorChar.ToString();
                }
                result = result + "TMC*.VOL";
                break;
            case TVolumeStyle.vsCSV:
                result = iniFile.ReadString(sect, "VolFile", "VOLUME.CSV");
                if(Path.GetExtension(result).ToUpper() != ".CSV")
                {
                    result = Path.ChangeExtension(result, ".CSV");
                }
                break;
            case TVolumeStyle.vsByDateCSV:
                result = iniFile.ReadString(sect, "VolDir", string.Empty);
                if(result != string.Empty && result[result.Length - 1] != Path.DirectorySeparatorChar)
                {
                    result += Path.DirectorySeparatorChar.ToString();
                }
                result += $"V*.CSV";
                break;
            }
            return result;
        }

        /// <summary>
        /// This is the inverse of VolumeDataFilename. Directory styles keep only the directory of
        /// fn plus a separator and drop the wildcard, so "C:\Data\TMC*.VOL" is stored as
        /// "C:\Data\". The CSV style stores fn whole, and null or empty input stores "".
        /// </summary>
        public static void VolumeSaveDataFilename(IniFile iniFile, string sect, TVolumeStyle volStyle, string fn)
        {
            switch(volStyle)
            {
            case TVolumeStyle.vsByDateCSV:
                fn = string.IsNullOrEmpty(fn) ? "" : Path.GetDirectoryName(fn) + Path.DirectorySeparatorChar;
                iniFile.WriteString(sect, "VolDir", fn);
                break;
            case TVolumeStyle.vsTMC:
                fn = string.IsNullOrEmpty(fn) ? "" : Path.GetDirectoryName(fn) + Path.DirectorySeparatorChar;
                iniFile.WriteString(sect, "VolDir", fn);
                break;
            case TVolumeStyle.vsCSV:

                iniFile.WriteString(sect, "VolFile", fn);
                break;
            }
        }

        /// <summary>
        /// The array has MAX_NODE_ID + 1 slots, so a node id from 0 to MAX_NODE_ID can index it
        /// directly.
        /// </summary>
        public static TIntCount[] volDat { get; set; } = new TIntCount[MAX_NODE_ID + 1];

        /// <summary>
        /// The 10 by 7 arrays leave row 0 unused, since arms run from 1 to 9. Only the directions
        /// from LN_U_TURN to LN_OTHER2 are set. The step that matters is marking every used cell
        /// csValid, so that AddCountInfoMulti counts fresh data as valid.
        /// </summary>
        public static void clearCountInfo(ref TCount ci)
        {
            DirectionEnum d = DirectionEnum.LN_NONE;
            ci.Sum = 0;
            ci.LGVols = new int[10, 7];
            ci.LGStats = new eCntStat[10, 7];
            ci.numValid = new int[10, 7];
            for(int iArm = 1; iArm <= 9; iArm++)
            {
                d = DirectionEnum.LN_U_TURN;
                for(; d <= DirectionEnum.LN_OTHER2; d += 1)
                {
                    ci.LGVols[iArm, (int)d] = 0;
                    ci.LGStats[iArm, (int)d] = eCntStat.csValid;
                    ci.numValid[iArm, (int)d] = 0;
                }
            }
            ci.Stat = eCntStat.csValid;
        }

        /// <summary>
        /// Sum is overwritten with the total of all used cells, so it agrees with LGVols even after
        /// cells were changed one by one.
        /// </summary>
        public static void SumCountInfo(ref TCount ci)
        {
            DirectionEnum d = DirectionEnum.LN_NONE;
            ci.Sum = 0;
            for(int iArm = 1; iArm <= 9; iArm++)
            {
                d = DirectionEnum.LN_U_TURN;
                for(; d <= DirectionEnum.LN_OTHER2; d += 1)
                {
                    ci.Sum += ci.LGVols[iArm, (int)d];
                }
            }
        }

        /// <summary>
        /// Sum is added directly, not recomputed. LGStats and numValid of ci stay untouched.
        /// </summary>
        public static void AddCountInfo(ref TCount ci, ref TCount ci2)
        {
            DirectionEnum d = DirectionEnum.LN_NONE;
            ci.Sum += ci2.Sum;
            for(int iArm = 1; iArm <= 9; iArm++)
            {
                d = DirectionEnum.LN_U_TURN;
                for(; d <= DirectionEnum.LN_OTHER2; d += 1)
                {
                    ci.LGVols[iArm, (int)d] += ci2.LGVols[iArm, (int)d];
                }
            }
        }

        /// <summary>
        /// Each cell of ci goes to an accumulator chosen by its status. csValid cells go to ciV and
        /// csQuestion cells go to ciQ, and a cell with any other status is dropped. numValid
        /// collects dur15, the interval length in 15-minute periods. For example, two valid
        /// 15-minute intervals of 30 and 40 leave 70 in ciV.LGVols and 2 in numValid. Sum is not
        /// updated.
        /// </summary>
        public static void AddCountInfoMulti(ref TCount ciV, ref TCount ciQ, ref TCount ci, int dur15)
        {
            for(int iArm = 1; iArm <= 9; iArm++)
            {
                for(DirectionEnum d = DirectionEnum.LN_U_TURN; d <= DirectionEnum.LN_OTHER2; d += 1)
                {
                    switch(ci.LGStats[iArm, (int)d])
                    {
                    case eCntStat.csValid:
                        ciV.LGVols[iArm, (int)d] += ci.LGVols[iArm, (int)d];
                        ciV.numValid[iArm, (int)d] += dur15;
                        break;
                    case eCntStat.csQuestion:
                        ciQ.LGVols[iArm, (int)d] += ci.LGVols[iArm, (int)d];
                        ciQ.numValid[iArm, (int)d] += dur15;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Sum and every used cell are scaled by mul/divd through MulDiv. For example, mul 60 and
        /// divd 15 multiply a 15-minute count by four. numValid and LGStats are not scaled.
        /// </summary>
        public static void MulDivCountInfo(ref TCount ci, int mul, int divd)
        {
            ci.Sum = MulDiv(ci.Sum, mul, divd);
            for(int iArm = 1; iArm <= 9; iArm++)
            {
                for(DirectionEnum d = DirectionEnum.LN_U_TURN; d <= DirectionEnum.LN_OTHER2; d += 1)
                {
                    ci.LGVols[iArm, (int)d] = MulDiv(ci.LGVols[iArm, (int)d], mul, divd);
                }
            }
        }

        /// <summary>
        /// For each cell, the largest of the four trailing 15-minute counts in trailCounts[0..3]
        /// gives PHF = 100 * peak / (4 * max15), as a percent. For example, a peak hour of 400 with
        /// a largest quarter of 125 gives 100 * 400 / 500 = 80. trailCounts needs at least four
        /// entries with allocated arrays.
        /// </summary>
        public static void CalcPHF(ref TCount curPHF, ref TCount curPeak, ref TCount[] trailCounts)
        {
            for(int iArm = 1; iArm <= 9; iArm++)
            {
                for(DirectionEnum dir = DirectionEnum.LN_U_TURN; dir <= DirectionEnum.LN_OTHER2; dir += 1)
                {
                    int max15 = 0;
                    for(int t = 0; t <= 3; t++)
                    {
                        if(max15 < trailCounts[t].LGVols[iArm, (int)dir])
                        {
                            max15 = trailCounts[t].LGVols[iArm, (int)dir];
                        }
                    }
                    // When all four quarters are zero, the factor is set to 100, which avoids
                    // dividing by zero.
                    if(max15 > 0)
                    {
                        curPHF.LGVols[iArm, (int)dir] = MulDiv(100, curPeak.LGVols[iArm, (int)dir], 4 * max15);
                    }
                    else
                    {
                        curPHF.LGVols[iArm, (int)dir] = 100;
                    }
                }
            }
        }

        /// <summary>
        /// Only arms with a nonzero adjacent node id are written, and cells whose lane group is
        /// null are skipped. The same grid is stored as itPhf or as itVolume, depending on bPHF.
        /// </summary>
        public static void SetVols(TCNode @int, ref TCount ci, bool bPHF)
        {
            for(int iArm = 1; iArm <= 9; iArm++)
            {
                if(@int.GetAdjacentNodeId(iArm) != 0)
                {
                    for(DirectionEnum dir = DirectionEnum.LN_U_TURN; dir <= DirectionEnum.LN_OTHER2; dir += 1)
                    {
                        TCLaneGroup pLG = @int.GetLG(iArm, dir);
                        if(pLG != null)
                        {
                            if(bPHF)
                            {
                                pLG.SetData(ci.LGVols[iArm, (int)dir], eLGItem.itPhf);
                            }
                            else
                            {
                                pLG.SetData(ci.LGVols[iArm, (int)dir], eLGItem.itVolume);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Each lane group takes valid data first. Its hourly volume is LGVols * 4 / numValid, so
        /// 70 over 2 periods gives 140. If there is no valid data, it falls back to questionable
        /// data and counts that in errEArmQ. If there is neither, the lane group keeps its old
        /// value and minEV drops to 0. minEV and maxEV track the range of valid periods, and the
        /// log shows it in minutes.
        /// </summary>
        public static void SetVolsMulti(TCNode @int, ref TCount ci, ref TCount ciQ, TErrorCheckBase el)
        {
            TCLaneGroup aLG;
            int minEV = int.MaxValue;
            int maxEV = 0;
            int errEArmQ = 0;
            for(int iArm = 1; iArm <= 9; iArm++)
            {
                if(@int.GetAdjacentNodeId(iArm) != 0)
                {
                    for(DirectionEnum d = DirectionEnum.LN_U_TURN; d <= DirectionEnum.LN_OTHER2; d += 1)
                    {
                        aLG = @int.GetLG(iArm, d);

                        if(aLG != null)
                        {
                            if(ci.numValid[iArm, (int)d] > 0)
                            {
                                aLG.SetData(MulDiv(ci.LGVols[iArm, (int)d], 4, ci.numValid[iArm, (int)d]), eLGItem.itVolume);
                                minEV = Math.Min(ci.numValid[iArm, (int)d], minEV);
                                maxEV = Math.Max(ci.numValid[iArm, (int)d], maxEV);
                            }
                            else if(ciQ.numValid[iArm, (int)d] > 0)
                            {
                                aLG.SetData(MulDiv(ciQ.LGVols[iArm, (int)d], 4, ciQ.numValid[iArm, (int)d]), eLGItem.itVolume);
                                errEArmQ++;
                            }
                            else
                            {
                                minEV = 0;
                            }
                        }
                    }
                }
            }
            // If no lane group had valid data or lacked data, minEV is still int.MaxValue, so it
            // is reset so the log reports 0 minutes.
            if(minEV == int.MaxValue)
            {
                minEV = 0;
            }
            // If every valid movement covered the same number of periods, one duration is logged.
            // For example, 4 everywhere logs "60 minutes of count data".
            if(minEV == maxEV)
            {
                el.AddLogI(CommonConstantsUnit.SIM_READ_VOLUMES_LOG, 0, dStr(minEV * 15) + " minutes of count data", @int.mNodeId);
            }
            else
            {
                el.AddLogI(CommonConstantsUnit.SIM_READ_VOLUMES_LOG, 0, dStr(minEV * 15) + " to " + dStr(maxEV * 15) + " minutes of count data", @int.mNodeId);
                // This count of questionable-only movements is reached only when the valid
                // durations differ.
                if(errEArmQ > 0)
                {
                    el.AddLogI(CommonConstantsUnit.SIM_READ_VOLUMES_LOG, 0, "Only questionable data available for " + dStr(errEArmQ) + " movements", @int.mNodeId);
                }
            }

            // This means no lane group received any data, neither valid nor questionable.
            if(maxEV == 0 && errEArmQ == 0)
            {
                el.AddLogI(CommonConstantsUnit.SIM_READ_VOLUMES_LOG, 0, "No valid data", @int.mNodeId);
            }
        }

        /// <summary>
        /// The dialog opens at Directory. Directory takes SelectedPath even if the user cancels. If
        /// that attempt throws, the dialog is shown again starting at dir, and then Directory
        /// changes only when the user confirms. Of the options, only sdNewFolderBtn is read here.
        /// The method returns true only when ShowDialog returns true.
        /// </summary>
        public static bool SelectDirectoryEx(ref string Directory, ref string dir, SetOf<TSelectDirOpt> Options)
        {
            bool bRetValue = false;
            DXFolderBrowserDialog dlg = new DXFolderBrowserDialog();
            try
            {
                dlg.SelectedPath = Directory;

                if(Options.Contains(TSelectDirOpt.sdNewFolderBtn))
                {
                    dlg.ShowNewFolderButton = true;
                }
                else
                {
                    dlg.ShowNewFolderButton = false;
                }

                bRetValue = dlg.ShowDialog() == true;
                Directory = dlg.SelectedPath;
            }
            catch(Exception)
            {
                dlg.SelectedPath = dir;

                if(Options.Contains(TSelectDirOpt.sdNewFolderBtn))
                {
                    dlg.ShowNewFolderButton = true;
                }
                else
                {
                    dlg.ShowNewFolderButton = false;
                }

                bRetValue = dlg.ShowDialog() == true;
                dir = dlg.SelectedPath;
                if(bRetValue)
                {
                    Directory = dir;
                }
            }
            return bRetValue;
        }

        public static bool SelectVolumeFile(ref string fn, TVolumeStyle volStyle)
        {
            bool bRetValue = false;
            // The current project's FileName is passed as the fallback start path that
            // SelectDirectoryEx uses if its first attempt throws.
            string initialDir = ((TCProject)(object)CommonConstantsUnit.gCurrentProject).FileName;
            string dir = fn;
            switch(volStyle)
            {
            // For the directory styles, fn becomes the chosen directory plus the same wildcard
            // that VolumeDataFilename builds, so VolumeSaveDataFilename can strip it back off. fn
            // is rewritten even when the user cancels.
            case TVolumeStyle.vsTMC:
                SetOf<TSelectDirOpt> opts = new SetOf<TSelectDirOpt>();
                opts.Add(TSelectDirOpt.sdNewFolderBtn);
                opts.Add(TSelectDirOpt.sdNewUI);
                opts.Add(TSelectDirOpt.sdValidateDir);
                bRetValue = SelectDirectoryEx(ref dir, ref initialDir, opts);
                fn = dir;
                if(fn != string.Empty && fn[fn.Length - 1] != Path.DirectorySeparatorChar)
                {
                    fn = fn + Path.DirectorySeparatorChar.ToString();
                }
                fn = fn + "TMC*.VOL";
                break;
            case TVolumeStyle.vsByDateCSV:
                opts = new SetOf<TSelectDirOpt>();
                opts.Add(TSelectDirOpt.sdNewFolderBtn);
                opts.Add(TSelectDirOpt.sdNewUI);
                opts.Add(TSelectDirOpt.sdValidateDir);
                bRetValue = SelectDirectoryEx(ref dir, ref initialDir, opts);
                fn = dir;
                if(fn != string.Empty && fn[fn.Length - 1] != Path.DirectorySeparatorChar)
                {
                    fn = fn + Path.DirectorySeparatorChar.ToString();
                }
                fn += $"V*.CSV";
                break;
            // CheckFileExists is false, so the user can type the name of a file that does not
            // exist yet. fn changes only when the user confirms.
            case TVolumeStyle.vsCSV:
                var openFileDialog = new Microsoft.Win32.OpenFileDialog();
                openFileDialog.Title = "Select File for Volume Data";
                openFileDialog.FileName = fn;
                openFileDialog.Filter = "Comma Seperated (*.csv)|*.csv";
                openFileDialog.FilterIndex = 1;
                openFileDialog.DefaultExt = "csv";
                openFileDialog.CheckFileExists = false;
                if(openFileDialog.ShowDialog().Value)
                {
                    fn = openFileDialog.FileName;
                    bRetValue = true;
                }
                break;
            }
            return bRetValue;
        }

        /// <summary>
        /// Text is saved and restored around Items.Clear, so the text the user typed or selected
        /// survives the clear.
        /// </summary>
        public static void clearCombo(ComboBox cmb)
        {
            var sCur = cmb.Text;
            cmb.Items.Clear();
            cmb.Text = sCur;
        }

        /// <summary>
        /// Each integer in timeList is formatted with FormatTimeEx and added in list order. The
        /// current text is then restored, as in clearCombo.
        /// </summary>
        public static void upTimeCombo(ComboBox cmb, TIntegerValuesList timeList)
        {
            var sCur = cmb.Text;
            cmb.Items.Clear();
            for(int i = 0; i <= timeList.Len() - 1; i++)
            {
                cmb.Items.Add(FormatTimeEx(timeList.GetListIntegerValue(i)));
            }
            cmb.Text = sCur;
        }

        public static void upStringCombo(ComboBox cmb, TStringList strList)
        {
            var sCur = cmb.Text;
            cmb.Items.Clear();
            for(int i = 0; i <= strList.Count - 1; i++)
            {
                cmb.Items.Add(strList.Get(i));
            }

            cmb.Text = sCur;
        }

        /// <summary>
        /// Each integer is read as an OLE Automation date serial, so whole-day values turn into
        /// dates at midnight before they are formatted.
        /// </summary>
        public static void upDateCombo(ComboBox cmb, TIntegerValuesList timeList)
        {
            var sCur = cmb.Text;
            cmb.Items.Clear();
            for(int i = 0; i <= timeList.Len() - 1; i++)
            {
                cmb.Items.Add(StandardDateToString(DateTime.FromOADate(timeList.GetListIntegerValue(i)), false));
            }
            cmb.Text = sCur;
        }
    }
}
