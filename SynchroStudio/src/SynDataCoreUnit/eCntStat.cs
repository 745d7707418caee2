/*
 * Count statuses valid, question and bad; csValid is 0, so unset reads valid.
 */
namespace SynDataCoreUnit
{
    public enum eCntStat
    {
        csValid, csQuestion, csBad
    }
}
