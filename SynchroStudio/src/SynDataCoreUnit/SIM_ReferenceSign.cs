/*
 * Internal three-way reference sign: none at 0, then plus and minus.
 */
namespace SynDataCoreUnit
{
    enum SIM_ReferenceSign
    {
        SIM_NO_REF_SIGN,
        SIM_PLUS_REF_SIGN,
        SIM_MINUS_REF_SIGN
    }
}
