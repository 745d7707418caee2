using SynchroStudioCore.Synchro.Models.HCM.HCM2010;
using SynchroStudioCore.Synchro.Models.HCM.HCM6th;

namespace SynchroStudioCore.Synchro
{
    // The HCM 6th Edition and 2010 signalized results that SignalHCM6thSupport / SignalHCM2010Support write onto
    // a signal and the presenters and report writers read, beside the 7th edition's mHCM7th.
    public partial class SynSignal
    {
        /// <summary>
        /// Both allocated with the signal, before any computation fills them.
        /// </summary>
        public HCM6th_Signal mHCM6th = new HCM6th_Signal();
        public HCM2010_Signal mHCM2010 = new HCM2010_Signal();
    }
}
