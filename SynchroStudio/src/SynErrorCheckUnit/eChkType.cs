/*
 * Three check targets: chSynchro at 0, then chNetsim and chHCS.
 */
namespace SynErrorCheckUnit
{
    public enum eChkType
    {
        chSynchro, chNetsim, chHCS
    };
}
