/*
 * eLineFormat numbers its ten formats 0 to 9 by declaration order; sGraphOptionsEnum, marked
 * Flags, lists twenty-five graph options.
 */
using System;

namespace SimReportImgUnit
{
    public enum eLineFormat
    {
        lfNone, lfSpace, lfLine, lfLineBold, lf10Space, lf50Space, lfNewSection,
        lfNewSection1, lfNewSection2, lfNoShade
    };

    [Flags]
    public enum sGraphOptionsEnum
    {
        goShading, goHLines, goVLines, go4, go5, go6,
        go7, go8, go9, go10, go11, go12, go13,
        go14, go15, go16, go17, go18, go19, go20,
        go21, go22, go23, go24, go25
    };
}
