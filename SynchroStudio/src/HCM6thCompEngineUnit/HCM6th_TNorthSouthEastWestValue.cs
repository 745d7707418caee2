/*
 * Declares twelve members with gapless values 0 through 11, in four groups of three that share a
 * leading letter.
 */
namespace HCM6thCompEngineUnit
{
    public enum TNorthSouthEastWestValue
    {
        EL = 0,
        ET = 1,
        ER = 2,
        WL = 3,
        WT = 4,
        WR = 5,
        NL = 6,
        NT = 7,
        NR = 8,
        SL = 9,
        ST = 10,
        SR = 11
    }
}
