using System.Globalization;

namespace Synchro.BingMaps.Com
{
    /// <summary>
    /// Number format of the tile list: invariant, '.' as the decimal separator.
    /// </summary>
    internal static class Const
    {
        /// <summary>
        /// ToSynchro uses this so coordinates print with '.' whatever the machine culture; a comma
        /// would split the CSV columns.
        /// </summary>
        public static readonly NumberFormatInfo nfi = CultureInfo.InvariantCulture.NumberFormat;
    }
}
