// Delphi's Succ on the recall modes, which the overlap window loops over (for RecallType := srtMIN to srtMAX).
namespace SynchroStudioCore.Common.SupportClasses
{
    public static class SimRecallTypeExtensions
    {
        /// <summary>
        /// Adds one with no upper bound check, so the caller's loop limit is what ends the walk.
        /// </summary>
        public static SIM_RecallTypeEnum Next(this SIM_RecallTypeEnum value)
        {
            return (SIM_RecallTypeEnum)((byte)value + 1);
        }
    }
}
