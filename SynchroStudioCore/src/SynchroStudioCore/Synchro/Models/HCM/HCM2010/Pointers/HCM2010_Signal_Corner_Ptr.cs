/*
 * Holds an HCM2010_Signal_Corner in a class instance that can be shared, with an implicit
 * conversion reading Value back.
 */
using SynchroStudioCore.Synchro.Models.HCM.HCM2010.Structs;

namespace SynchroStudioCore.Synchro.Models.HCM.HCM2010.Pointers
{
    public class HCM2010_Signal_Corner_Ptr
    {
        public HCM2010_Signal_Corner Value;
        public static implicit operator HCM2010_Signal_Corner(HCM2010_Signal_Corner_Ptr pointer)
        {
            return pointer.Value;
        }
    }
}
