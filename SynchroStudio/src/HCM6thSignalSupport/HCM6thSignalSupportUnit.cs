/*
 * Holds shared static state for HCM 6th signal analysis: five-slot arrays of approaches and of
 * left, through and right lane groups, a lanes-modified flag, the index of an approach with a fake
 * through movement, and fixed indices for the approaches carrying phases 2, 4, 6 and 8.
 * DoGetOutDir resolves the output folder for exported values, creating it on demand.
 */
using System.IO;

using AdditionalClasses;
using HCM6thExportImportPrepareUnit;
using GrapHelpUnit;
using SynTimePlansUnit;
using SynDialogUnit;
using SynCommonSUnit;
using SynLine6Unit;
using HCM6thSignalUnit;
using SynDialogHCM6thInput;
using GlobalNames;

using SynchroStudio.Models.V12.Core;

namespace HCM6thSignalSupport
  {
  public class HCM6thSignalSupportUnit
    {
    public static TCApproach[] HCM6th_localApproaches { get; set; } = new TCApproach[5];
    public static TCLaneGroup[] HCM6th_localLeftLaneGroup { get; set; } = new TCLaneGroup[5];
    public static TCLaneGroup[] HCM6th_localThruLaneGroup { get; set; } = new TCLaneGroup[5];
    public static TCLaneGroup[] HCM6th_localRightLaneGroup { get; set; } = new TCLaneGroup[5];

    public static bool HCM6th_flagLanesModified { get; set; } = false;

    public static readonly int HCM6th_NOT_DEFINED = -1;
    /// <summary>
    /// Phase approaches occupy indices 1 to 4 of the five-slot arrays, so index 0 is not named by
    /// these constants.
    /// </summary>
    public static readonly int HCM6th_INDEX_OF_APPROACH_WITH_PHASE_2 = 1;
    public static readonly int HCM6th_INDEX_OF_APPROACH_WITH_PHASE_4 = 2;
    public static readonly int HCM6th_INDEX_OF_APPROACH_WITH_PHASE_6 = 3;
    public static readonly int HCM6th_INDEX_OF_APPROACH_WITH_PHASE_8 = 4;
    
    public static int HCM6th_approachIndexWithFakeThru { get; set; } = 0;

    /// <summary>
    /// Builds the HCM6th and then SynchroValues folder under the local app-data folder, creating
    /// each level only if it is missing, and returns the path ending in a backslash.
    /// </summary>
    public static string DoGetOutDir()
      {
      string Result;
      Result = CommonConstants.CommonConstantsUnit.SynchroLocalAppDataFolder() + "HCM6th\\";
      if (new DirectoryInfo(Result).Exists == false)
        {
        Directory.CreateDirectory(Result);
        }

      Result += "SynchroValues\\";
      if (new DirectoryInfo(Result).Exists == false)
        {
        Directory.CreateDirectory(Result);
        }

      return Result;
      }
    }
  }
