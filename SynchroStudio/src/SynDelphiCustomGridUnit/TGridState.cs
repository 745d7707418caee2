/*
 * Grid interaction states; gsNormal is 0, the default for unset fields.
 */
namespace SynDelphiCustomGridUnit
{
    public enum TGridState
    {
        gsNormal, gsSelecting, gsRowSizing, gsColSizing, gsRowMoving, gsColMoving
    }
}
