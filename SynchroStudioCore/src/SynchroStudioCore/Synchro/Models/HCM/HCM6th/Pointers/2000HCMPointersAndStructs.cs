/*
 * Wraps an HCM6th_Signal_Corner in a class with implicit conversion to its Value; converting a
 * null wrapper throws.
 */
using SynchroStudioCore.Synchro.Models.HCM.HCM6th.Structs;

namespace SynchroStudioCore.Synchro.Models.HCM.HCM6th.Pointers
{
    public class HCM6th_Signal_Corner_Ptr
    {
        public HCM6th_Signal_Corner Value;

        public static implicit operator HCM6th_Signal_Corner(HCM6th_Signal_Corner_Ptr pointer)
        {
            return pointer.Value;
        }
    }
}
