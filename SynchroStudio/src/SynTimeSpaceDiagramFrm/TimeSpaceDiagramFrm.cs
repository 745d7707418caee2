using Syrolio.Synchro;
using GrapHelpUnit;

namespace SynTimeSpaceDiagramFrm
{
  /// <summary>
  /// Per-row diagram data. Each Up/Dn pair holds one value per travel direction.
  /// </summary>
  public struct TSRowInfo
  {
    public int DUp;			// the master initialized progression up and down
    public int DDn;
    public int I;
    public int Y;				// y from bottom of axis
    public int distUp;
    public int distDn;
    public int[] delaysUp;
    public int[] delaysDn;

    public double intDelay;	// current passer int delay
  }

  /// <summary>
  /// lsFill is zero, so it is the default legend style.
  /// </summary>
  public enum eLegendStyle { lsFill, lsNB, lsSB, lsThrus,
    lsNBBand, lsSBBand, lsLeftQueue, lsNBGreen, lsSBGreen, lsLefts };

  public enum eTSMouse { tsNone, tsSplitAdjust, tsMoveOffset, tsDragVert};

  public enum eTSMove { mvRed, mvGreen, mvDown, mvUp, mvLeft,
    mvYellow, mvYDown, mvYUp, mvYLeft };
}
