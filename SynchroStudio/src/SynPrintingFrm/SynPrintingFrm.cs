/*
 * Exposes one static, settable TPrintingSetup reference shared across the program.
 */
namespace SynPrintingFrm
{
    public class SynPrintingFrmUnit
    {
        public static TPrintingSetup iReportSetup { get; set; }
    }
}
