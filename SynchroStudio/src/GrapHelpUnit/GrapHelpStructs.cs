/*
 * Holds a float value with a flag marking it as manually set.
 */
namespace GrapHelpUnit
{
    public struct SIM_Overridable
    {
        public bool IsManual;
        public float Value;
    }
}
