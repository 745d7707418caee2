/*
 * Three start conditions; stContinue is 0, so any unset field reads stContinue.
 */
namespace StatsUnit
{
    public enum eStartCond
    {
        stContinue,
        stQuick,
        stClear
    }
}
