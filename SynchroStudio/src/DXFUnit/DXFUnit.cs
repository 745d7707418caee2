/*
 * Declares a value-type enum and a struct holding a list's first and last items.
 */
using System.Windows.Media.Media3D;

namespace DXFUnit
{
    public enum eType
    {
        VarString = 0,
        VarInt = 1,
        VarFloat = 2,
    }

    public struct SIM_List
    {
        public SIM_ListItem mFirstListItem;

        public SIM_ListItem mLastListItem;
    }
}
