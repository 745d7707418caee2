/*
 * Every member returns SynReportUnitUnit's member of the same name. The static readonly fields
 * take the report unit's values once, when SynConstants is first initialized, and each method
 * calls straight through with its arguments unchanged. A value that the report unit later assigns
 * to one of those members therefore does not reach the fields here, while the methods always give
 * the report unit's current answer.
 */
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Synchro.Models.HCM.HCM2010;
using SynchroStudioCore.Synchro.Models.HCM.HCM6th;
using SynchroStudioCore.Synchro.Models.HCM.HCM7th;
using SynchroStudioCore.Synchro.Structs;
using SynReportUnit;

namespace SynchroStudioCore.Synchro.Constants
{
    // The report writer reads the lanes/volumes/timings row table, the report titles, the skip options and the
    // clearance-time checks as SynConstants members; SynReportUnitUnit (SynchroStudio
    // SynchroStudio/SynReport/SynReportUnit/SynReportUnit.cs, built in SynchroStudioCore) declares them. Named here as the writer
    // reads them.
    public static partial class SynConstants
    {
        /// <summary>
        /// This line copies no elements: the field keeps the array reference that the report unit's
        /// member yields when SynConstants is initialized.
        /// </summary>
        public static readonly TDataRowInfo[] SIM_REPORT_ROW_INFO = SynReportUnitUnit.SIM_REPORT_ROW_INFO;

        public static readonly int drLast = SynReportUnitUnit.drLast;

        public static readonly SetOf<TRowSkipOptionsEnum> TSkips = SynReportUnitUnit.TSkips;

        public static readonly string[] TReportTitles = SynReportUnitUnit.TReportTitles;

        public static readonly string[] refPosType = SynReportUnitUnit.refPosType;

        /// <summary>
        /// The three clearance-time checks differ only in their HCM edition's signal model, and
        /// each returns the report unit's result for that signal.
        /// </summary>
        public static bool DoHCM2010IsClearanceTimesChanged(HCM2010_Signal mHCM2010)
        {
            return SynReportUnitUnit.DoHCM2010IsClearanceTimesChanged(mHCM2010);
        }

        public static bool DoHCM6thIsClearanceTimesChanged(HCM6th_Signal mHCM6th)
        {
            return SynReportUnitUnit.DoHCM6thIsClearanceTimesChanged(mHCM6th);
        }

        public static bool DoHCM7thIsClearanceTimesChanged(HCM7th_Signal mHCM7th)
        {
            return SynReportUnitUnit.DoHCM7thIsClearanceTimesChanged(mHCM7th);
        }

        /// <summary>
        /// The phase index is passed on here unchecked, together with the edition's signal model.
        /// </summary>
        public static bool DoHCM2010IsCurrentPhaseInterGreenEqualToSumOfRedAndYellowTimes(int currentPhaseIndex, HCM2010_Signal mHCM2010)
        {
            return SynReportUnitUnit.DoHCM2010IsCurrentPhaseInterGreenEqualToSumOfRedAndYellowTimes(currentPhaseIndex, mHCM2010);
        }

        public static bool DoHCM7thIsCurrentPhaseInterGreenEqualToSumOfRedAndYellowTimes(int currentPhaseIndex, HCM7th_Signal mHCM7th)
        {
            return SynReportUnitUnit.DoHCM7thIsCurrentPhaseInterGreenEqualToSumOfRedAndYellowTimes(currentPhaseIndex, mHCM7th);
        }
    }
}
