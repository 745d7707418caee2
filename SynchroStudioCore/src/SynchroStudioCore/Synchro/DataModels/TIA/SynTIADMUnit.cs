/*
 * Declares an empty class with no members in the TIA data-model namespace.
 */
namespace SynchroStudioCore.Synchro.DataModels.TIA
{
    public class SynTIADMUnit
    {
    }
}
