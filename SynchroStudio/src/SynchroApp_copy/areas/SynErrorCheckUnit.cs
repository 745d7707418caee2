/*
 * Builds one set of four check options in the static constructor and exposes it as chkAll.
 */
using AdditionalClasses;
using System.Runtime.CompilerServices;
using Excel = Microsoft.Office.Interop.Excel;

namespace SynErrorCheckUnit
{
    public class SynErrorCheckUnitUnit
    {
        public static readonly SetOf<sChkOptionsEnum> chkAll;

        static SynErrorCheckUnitUnit()
        {
            SetOf<sChkOptionsEnum> options = default(SetOf<sChkOptionsEnum>);
            options.Add(sChkOptionsEnum.chErrors);
            options.Add(sChkOptionsEnum.chVolumes);
            options.Add(sChkOptionsEnum.chCaps);
            options.Add(sChkOptionsEnum.chBlocking);
            // Assigned only after all four Adds, and readonly, so it cannot be reassigned outside
            // this constructor.
            chkAll = options;
        }
    }
}
