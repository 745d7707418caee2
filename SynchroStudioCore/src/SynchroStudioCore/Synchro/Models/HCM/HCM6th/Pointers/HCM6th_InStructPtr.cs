/*
 * Wraps an HCM6th_AWSC_IN in a class with implicit conversion to its Value; converting a null
 * wrapper throws.
 */
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Synchro.Models.HCM.HCM6th.Structs;

namespace SynchroStudioCore.Synchro.Models.HCM.HCM6th.Pointers
{
    public class HCM6th_InStructPtrAWSC
    {
        public HCM6th_AWSC_IN Value;

        public static implicit operator HCM6th_AWSC_IN(HCM6th_InStructPtrAWSC pointer)
        {
            return pointer.Value;
        }
    }
}
