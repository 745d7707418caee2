// The section directory of the sparse pointer array (12.3-Code TSparsePointerArray): an index splits into a section
// number (index >> shift) and a place in the section (index & mask); the quantum chooses small (16-item) or large
// (256-item) sections.

namespace SynchroStudio.Synchro;

internal static partial class SynDelphiCustomGridHelper
{
    // Indexed by TSPAQuantum: SPASmall, SPALarge.
    public static readonly int[] SPAIndexMask = { 15, 255 };
    /// <summary>
    /// Example, large quantum: index 300 lies in section 300 &gt;&gt; 8 = 1, at place 300 &amp; 255
    /// = 44.
    /// </summary>
    public static readonly int[] SPASecShift = { 4, 8 };

    // Grows the directory to hold at least newSlots sections; the sections it held keep their places.
    public static object[] ExpandDir(ref object[] secDir, ref int slotsInDir, int newSlots)
    {
        // Growth at least doubles, so 4 slots asked to hold 5 become 8. A request above double is
        // taken as asked.
        int size = System.Math.Max(newSlots, slotsInDir * 2);
        var dir = new object[size];
        if (secDir != null)
        {
            System.Array.Copy(secDir, dir, System.Math.Min(secDir.Length, size));
        }
        secDir = dir;
        slotsInDir = size;
        return dir;
    }

    // A new, empty section of the directory's slot secIndex.
    public static object MakeSec(int secIndex, int sectionSize)
    {
        return new object[sectionSize];
    }
}
