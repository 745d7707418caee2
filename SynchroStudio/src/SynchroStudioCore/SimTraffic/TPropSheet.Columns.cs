// Members of TPropSheet (SimPropSheet.Designed.cs) that its code and the overlap window call.
using System.Windows.Media;
using SynchroStudio.Common.SupportClasses;
using SynchroStudio.Synchro;

namespace SynchroStudioCore.SimTraffic;

public partial class TPropSheet
{
    /// <summary>The approach (phase) id of a column's data, 0 for a column without TColInfo.</summary>
    public int GetColApproachId(int Col)
    {
        // A null entry yields 0. Col must still be within mColInfos, or the indexer throws.
        return mColInfos[Col]?.mColApproachId ?? 0;
    }

    // The sheet calls the colour conversion by its simple name; `using static` does not bring extension methods in.
    private static Color IntToColor(int value) => ColorExtensions.IntToColor(value);
}
