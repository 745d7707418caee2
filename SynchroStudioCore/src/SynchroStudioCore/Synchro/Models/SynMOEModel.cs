using System;
using SynchroStudioCore.Models;

namespace SynchroStudioCore.Synchro.Models
{
    /// <summary>
    /// The session's optimisation/MOE data module (SynchroProjectModel.DatabaseSynOpt), created for a session
    /// and disposed of with it.
    /// </summary>
    public partial class SynMOEModel : IDisposable
    {
        private bool _disposedValue;

        public SynchroProjectModel ProjectModel { get; private set; }

        // The last optimization run, as the timing files write it (TTimingFile): its date and time, whether the timings
        // come from it (InOpt), the phase weighting chosen (PhaseChoice: 2 = one weight for all phases, in tenths) and that weight.
        public string RunDate { get; set; } = string.Empty;
        public string RunTime { get; set; } = string.Empty;
        public bool InOpt { get; set; }
        public int PhaseChoice { get; set; }
        public int Weight { get; set; }

        public SynMOEModel(SynchroProjectModel synchroProjectModel)
        {
            ProjectModel = synchroProjectModel;
        }

        /// <summary>
        /// Repeat calls do nothing. With no finalizer, disposing only drops the project reference.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_disposedValue)
            {
                if (disposing)
                {
                    ProjectModel = null;
                }
                _disposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
