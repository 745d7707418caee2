/*
 * Indexes the twelve turning movements, zero through eleven, grouped by direction.
 */
namespace HCM7thCompEngineUnit
{
	public enum TNorthSouthEastWestValue
	{
		EL = 0, ET, ER, WL, WT, WR, NL, NT, NR, SL, ST, SR
	}
}
