/*
 * Names the HCM2000 input checks a report can fail: lanes per approach, approach count, and sign
 * configuration.
 */
namespace SynchroStudioCore.Models.Reports.Enums
{
    public enum ReportValidationError
    {
        HCM2000TooManyLanesPerApproach,

        HCM2000TooManyApproaches,

        HCM2000InvalidSignConfiguration
    }

}
