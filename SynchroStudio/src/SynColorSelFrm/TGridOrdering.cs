/*
 * Four grid ordering choices; go8x2 is 0, the default value.
 */
namespace SynColorSelFrm
{
    public enum TGridOrdering
    {
        go8x2,
        go8x6,
        go13x24,
        go25x48
    }
}
