/*
 * Enumerates five node MOE kinds, numbered 0 to 4 in declaration order.
 */
namespace SynMOECalcUnit
{
    public enum SIM_NodeMOEType
    {
        isNormal,
        isUncoord,
        isHalf,
        isOther,
        isLockedOther
    }
}
