/*
 * Describes one report data row: its label plus three option sets for report, row and row-skip
 * options.
 */
using SynchroStudioCore.Common.SupportClasses;

namespace SynchroStudioCore.Synchro.Structs
{
    public struct TDataRowInfo
    {
        public string lbl;
        public SetOf<TReportOptionsEnum> opts;
        public SetOf<sRowOptsEnum> rOpts;
        public SetOf<TRowSkipOptionsEnum> rSkipOpts;
    };
}
