/*
 * Selects among three HCM editions; HCM7th is zero and therefore the default.
 */
namespace SynMainFrm
{
    public enum HCMType
    {
        HCM7th,
        HCM6th,
        HCM2010
    };
}
