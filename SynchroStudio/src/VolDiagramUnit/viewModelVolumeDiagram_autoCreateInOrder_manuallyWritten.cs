/*
 * Declares two enums with explicit codes: HcmTypeCode runs from 0 to 4 and HcmMovementType from 0
 * to 2.
 */
namespace VolDiagramUnit
{
    public enum HcmTypeCode
    {
        NON_COMPLIANT = 0,
        SIGNAL = 1,
        AWSC = 2,
        TWSC = 3,
        ROUND_ABOUT = 4
    }

    public enum HcmMovementType
    {
        HCM_MAJOR = 0,
        HCM_MINOR = 1,
        HCM_NA = 2
    }
}
