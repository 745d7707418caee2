/*
 * Declares HCM7thBicycleNodeFormUnit, an empty class with no members.
 */
using SynchroStudio.Synchro;


namespace HCM7thBicycleNodeForm
{
    public class HCM7thBicycleNodeFormUnit
    {
    }
}
