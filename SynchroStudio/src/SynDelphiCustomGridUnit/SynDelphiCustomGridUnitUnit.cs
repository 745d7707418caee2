// The grid unit's error of a refused grid operation (Delphi's InvalidOp raising EInvalidGridOperation): a row or
// column of a string grid's Cols/Rows cannot be inserted or deleted.
using System;

namespace SynDelphiCustomGridUnit
{
    public static class SynDelphiCustomGridUnitUnit
    {
        /// <summary>
        /// Always throws InvalidOperationException carrying Msg, so it never returns normally.
        /// </summary>
        public static void InvalidOp(string Msg)
        {
            throw new InvalidOperationException(Msg);
        }
    }
}
