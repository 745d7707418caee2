// propgrid (issue 18): the column member of TPropSheet (SimPropSheet.Designed.cs) that the overlap window calls and
// the first commit declares nowhere.
using SynchroStudio.Synchro;

namespace SynchroStudioCore.SimTraffic;

public partial class TPropSheet
{
    /// <summary>The approach (phase) id of a column's data, 0 for a column without TColInfo.</summary>
    public int GetColApproachId(int Col)
    {
        return mColInfos[Col]?.mColApproachId ?? 0;
    }
}
