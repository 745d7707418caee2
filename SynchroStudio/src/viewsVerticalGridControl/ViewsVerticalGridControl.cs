/*
 * Enumerates grid row kinds: filler header, header, and even or odd rows.
 */
namespace viewsVerticalGridControl
{
    public enum RowType
    {
        FillerHeader,
        Header,
        Even,
        Odd
    }
}
