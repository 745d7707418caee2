/*
 * Lists seven modes; mtNone is zero, so a default value is mtNone.
 */
namespace SynMapAnchorFrm
{
    public enum eMode
    {
        mtNone,
        mtWBase,
        mtBBase,
        mtWLength1,
        mtWLength2,
        mtBLength1,
        mtBLength2
    }
}
