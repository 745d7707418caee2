/*
 * Same wrapper for HCM6th_TWSC_IN; a null wrapper throws on implicit conversion.
 */
using SynchroStudioCore.Synchro.Models.HCM.HCM6th.Structs;

namespace SynchroStudioCore.Synchro.Models.HCM.HCM6th.Pointers
{
    public class HCM6th_InStructPtrTWSC
    {
        public HCM6th_TWSC_IN Value;

        public static implicit operator HCM6th_TWSC_IN(HCM6th_InStructPtrTWSC pointer)
        {
            return pointer.Value;
        }
    }
}
