using SynchroStudioCore.Synchro.Models.HCM.HCM7th;

namespace SynchroStudioCore.Synchro
{
    // The HCM 7th Edition signalized results that SignalHCM7thSupport.PerformComputation writes onto a signal
    // and its presenters and report writers read.
    public partial class SynSignal
    {
        /// <summary>
        /// Allocated with the signal, before any computation writes its results.
        /// </summary>
        public HCM7th_Signal mHCM7th = new HCM7th_Signal();
    }
}
