/*
 * Tags naming which kind of node a ReportComponent subclass is.
 */
namespace SynchroStudioCore.Models.Reports.Enums
{
    public enum ReportComponentType
    {
        VerticalTable,
        FooterNotes,
        ReportDocument,
        ValidationErrors
    }
}
