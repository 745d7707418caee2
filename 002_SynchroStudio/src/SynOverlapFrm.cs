namespace SynOverlapFrm
{
    using System.Diagnostics.CodeAnalysis;
    using AdditionalClasses;
    using Ispirer.Delphi;
    using SynchroStudio.Models.V12.Core;
    using static SynchroStudio.Models.V12.Core.SIM_DataTypeEnum;
    using static SynchroStudio.Models.V12.Core.TNetNodes;

    public class SynOverlapFrmUnit
    {
        public static readonly int OVERLAP_COLUMN_NUMBER = 16;
        public static readonly int VC_ROWS_NUMBER = 32;
    }
}
