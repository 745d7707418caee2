/*
 * Choice between fixed and exponential notation for floating-point values.
 */
namespace SynchroStudio.Common.UI.Controls
{
    public enum FloatFormat
    {
        Fixed,
        Exponential
    }
}
