/*
 * Integer constants that name grid row positions for the detector template editor, from rowLabel 0
 * to rowExtend2 15, with numRows 28.
 */
namespace SynDetectTempFrm
{
  public class SynDetectTempFrmUnit
  {
      public const int rowLabel = 0;
      public const int rowTemplate = 1;
      public const int rowNumDects = 2;
      public const int rowLeading = 3;
      public const int rowTrailing = 4;
      public const int rowTemplateAdd = 5;
      public const int rowPosition1 = 6;
      public const int rowSize1 = 7;
      public const int rowType1 = 8;
      public const int rowExtend1 = 9;
      public const int rowQueue1 = 10;
      public const int rowDelay1 = 11;
      public const int rowPosition2 = 12;
      public const int rowSize2 = 13;
      public const int rowType2 = 14;
      public const int rowExtend2 = 15;
      /// <summary>
      /// There are no named rows between 16 and 27.
      /// </summary>
      public const int numRows = 28;
  }
}
