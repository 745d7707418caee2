/*
 * Lists eight import steps in declared order, from bucket selection to closing.
 */
namespace viewModelATMSImport
{
    public enum eStep
    {
        stepSelectBucket,
        stepSelectFile,
        stepSelectDate,
        stepSelectIntersection,
        stepValidate,
        stepPreview,
        stepImport,
        stepClose
    }
}
