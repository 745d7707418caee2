/*
 * Shared constants for the timing cluster window: the seven colors AddToList gives to clashing
 * members, and a default point passed with map mode changes.
 */
using System.Windows.Media;

namespace SynTimeClusterFrm;

public class SynTimeClusterFrmUnit
{
  public static readonly Color[] pastels = new Color[7]
  {
    Color.FromRgb((byte) 140 /*0x8C*/, (byte) 106, (byte) 19),
    Color.FromRgb((byte) 25, (byte) 110, (byte) 250),
    Color.FromRgb((byte) 0, (byte) 141, (byte) 167),
    Color.FromRgb((byte) 106, (byte) 15, (byte) 239),
    Color.FromRgb((byte) 7, (byte) 141, (byte) 106),
    Color.FromRgb((byte) 178, (byte) 86, (byte) 25),
    Color.FromRgb((byte) 216, (byte) 49, (byte) 132)
  };
  public static readonly linecalc6.PointInfo zeroPt;
}
