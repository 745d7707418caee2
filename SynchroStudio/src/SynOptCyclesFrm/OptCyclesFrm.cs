/*
 * Lists four optimize options by declaration order; ooCycle is zero and ooSimulate is three.
 */
namespace SynOptCyclesFrm
{
    public enum eOptOption
    {
        ooCycle,
        ooAll,
        ooSome,
        ooSimulate
    }
}
