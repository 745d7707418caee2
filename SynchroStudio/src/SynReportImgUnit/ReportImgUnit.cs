/*
 * Declares line-format styles and graph options for report images.
 */
using System;

namespace SynReportImgUnit
{
    /// <summary>
    /// Lists ten formats; lfNone is zero.
    /// </summary>
    public enum TLineFormat
    {
        lfNone,
        lfSpace,
        lfLine,
        lfLineBold,
        lf10Space,
        lf50Space,
        lfNewSection,
        lfNewSection1,
        lfNewSection2,
        lfNoShade
    }

    /// <summary>
    /// Values follow declaration order from zero, so each goN equals N minus 1; for example, go10
    /// is 9 and go25 is 24.
    /// </summary>
    [Flags]
    public enum TGraphOptionsEnum
    {
        goShading = 0,
        goHLines = 1,
        goVLines = 2,
        go4 = 3,
        go5 = 4,
        go6 = 5,
        go7 = 6,
        go8 = 7,
        go9 = 8,
        go10 = 9,
        go11 = 10,
        go12 = 11,
        go13 = 12,
        go14 = 13,
        go15 = 14,
        go16 = 15,
        go17 = 16,
        go18 = 17,
        go19 = 18,
        go20 = 19,
        go21 = 20,
        go22 = 21,
        go23 = 22,
        go24 = 23,
        go25 = 24,
    }
}
