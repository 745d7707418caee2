using System;
using SynchroStudioCore.Models;

namespace SynchroStudioCore.Synchro.Models
{
    /// <summary>
    /// The session's optimisation/MOE data module (SynchroProjectModel.DatabaseSynOpt). Declared nowhere in the
    /// source: written from its callers in the build, which create it for a session and dispose of it with it.
    /// </summary>
    public class SynMOEModel : IDisposable
    {
        private bool _disposedValue;

        public SynchroProjectModel ProjectModel { get; private set; }

        public SynMOEModel(SynchroProjectModel synchroProjectModel)
        {
            ProjectModel = synchroProjectModel;
        }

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
