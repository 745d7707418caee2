namespace SynSplitPicUnit
{
  public enum eSplitMode 
  { 
    spNone, 
    spDragPhase 
  }

  /// <summary>
  /// Plain value type, so each copy saved for the Timing Manager stands alone.
  /// </summary>
  public struct spSaveInfo // for Timing Manager
  {
    public int p;
    public int EndOffset;
    public int ring; //barrier seq
  }
}
