/*
 * Named row indices into one table. Indices 4, 6, 8 and 12 have no constant.
 */
namespace SynSimulateFrm
{
public class SynSimulateFrmUnit {
public const int RowStorageIndex = 3;
public const int RowTaperIndex = 5;
public const int RowWidthIndex = 7;
public const int RowMedianIndex = 9;
/// <summary>
/// From here the indices run in steps of one, except that 12 is skipped.
/// </summary>
public const int RowCLOffsetIndex = 10;
public const int RowCrossWalkIndex = 11;
public const int RowHeadwayFactIndex = 13;
public const int RowTurnSpeedIndex = 14;
public const int RowMandIndex = 15;
public const int RowPositIndex = 16;
public const int RowMand2Index = 17;
public const int RowPosit2Index = 18;
}
}
