/*
 * Rounding choice with explicit values: none 0, rounded 1, rounded and formatted 2.
 */
namespace SynchroStudio.Common.UI.Controls
{
    public enum RoundType
    {
        None = 0,
        Rounded = 1,
        RoundedFormatted = 2
    }
}
