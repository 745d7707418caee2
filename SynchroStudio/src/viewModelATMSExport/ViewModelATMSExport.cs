/*
 * Lists the export steps in declared order: selecting a bucket, then exporting.
 */
namespace viewModelATMSExport
{
    public enum eStep
    {
        stepSelectBucket,
        stepExport
    }
}
