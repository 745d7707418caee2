/*
 * Declares an empty class whose only member is a parameterless constructor.
 */
using SynchroStudioCore.Synchro.Models.HCM.HCM6th.Structs;

namespace SynchroStudioCore.Synchro.Models.HCM.HCM6th
{
    public class HCM6th_SignalSupport
    {
        public HCM6th_SignalSupport()
        { }
    }
}
