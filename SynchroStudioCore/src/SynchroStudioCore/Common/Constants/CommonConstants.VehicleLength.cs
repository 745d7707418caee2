// The message that the 6th/2010 vehicle node windows log when a stored heavy vehicle would not be longer than a
// stored passenger car (their length setters' check).
namespace SynchroStudioCore.Common.Constants
{
    public partial class CommonConstants
    {
        /// <summary>
        /// Equal lengths also trigger this, because the heavy vehicle must be strictly longer.
        /// </summary>
        public static readonly string MSG_HEAVY_VEHICLE_LENGTH_GT_PASSENGER = "The stored heavy vehicle length must be greater than the stored passenger car length.";
    }
}
