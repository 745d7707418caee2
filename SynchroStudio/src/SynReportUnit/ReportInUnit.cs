/*
 * Declares a report row's label with three option sets, and the MOE aggregation levels.
 */
using AdditionalClasses;
using GrapHelpUnit;


namespace SynReportUnit
{
    public struct TDataRowInfo
    {
        public string lbl;
        public SetOf<TReportOptionsEnum> opts;
        public SetOf<sRowOptsEnum> rOpts;
        public SetOf<TRowSkipOptionsEnum> rSkipOpts;
    }

    /// <summary>
    /// mlLG is zero and therefore the default.
    /// </summary>
    public enum TMOELevel
    {
        mlLG,
        mlApp,
        mlArt,
        mlNetwork,
        mlFilesArt,
        mlFilesNet
    }
}
