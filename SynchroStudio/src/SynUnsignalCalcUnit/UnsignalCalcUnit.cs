namespace SynUnsignalCalcUnit

{
  // Values must remain so the earlier fmSynchro orderings to not break
  public enum eGetVolFootNote {fnNormal, fnA, fnC, fnLane, fnB, fnEF, fnD};
}
