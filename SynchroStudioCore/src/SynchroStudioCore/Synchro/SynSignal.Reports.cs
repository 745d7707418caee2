using SynchroStudioCore.Synchro.Models.HCM.HCM2010;
using SynchroStudioCore.Synchro.Models.HCM.HCM6th;

namespace SynchroStudioCore.Synchro
{
    // The HCM 2010 and HCM 6th Edition signalized results kept on a signal beside mHCM7th, read by the report writer's
    // notes (DoHCM2010/6thIsClearanceTimesChanged).
    public partial class SynSignal
    {
        /// <summary>
        /// Allocated when the signal is built, before the report notes read it.
        /// </summary>
        public HCM2010_Signal mHCM2010 = new HCM2010_Signal();

        public HCM6th_Signal mHCM6th = new HCM6th_Signal();
    }
}
