/*
 * Holds one shared, settable TdmTG instance, created when the class is first initialized.
 */
using SynMainDM;
using SynTIADM;

namespace SynTIATripGenDM
{
    public class SynTIATripGenDMUnit
    {
        public static TdmTG dmTG { get; set; } = new TdmTG();
    }
}
