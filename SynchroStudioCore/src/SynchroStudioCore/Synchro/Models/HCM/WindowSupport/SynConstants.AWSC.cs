// The all-way-stop presenters' limits and result codes. The HCM all-way-stop method takes at most four approaches
// (CommonConstants.HCM*_AWSC_TOO_MANY_APPROACHES); the support's InitializeIntersectionData answers the number of
// lanes read (0: none, FALSE) and the presenters start from NOERROR.
namespace SynchroStudioCore.Synchro.Constants
{
    public static partial class SynConstants
    {
        /// <summary>
        /// The limit on how many approaches the all-way-stop method takes.
        /// </summary>
        public const int MAX_HCM_AWSC_APPROACHES = 4;
    }
}

namespace SynchroStudioCore.Common.Constants
{
    public partial class CommonConstants
    {
        /// <summary>
        /// NOERROR and FALSE are both 0, so a lane count of 0 compares equal to FALSE.
        /// </summary>
        public const int NOERROR = 0;
        public const int FALSE = 0;
    }
}
