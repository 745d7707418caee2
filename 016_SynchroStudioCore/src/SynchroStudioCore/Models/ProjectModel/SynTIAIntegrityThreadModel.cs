using System.Collections.Generic;
using System.Threading;
using SynchroStudioCore.Models;

namespace SynchroStudioCore.Synchro.Models
{
    /// <summary>
    /// The background checks of a session's TIA data (one thread a check). Declared nowhere in the source:
    /// written from SynchroProjectModel, which creates it with the session and frees its threads on Dispose.
    /// </summary>
    public class SynTIAIntegrityThreadModel
    {
        private readonly SynchroProjectModel _synchroProjectModel;
        private readonly List<Thread> _tiaThreads = new List<Thread>();
        private readonly CancellationTokenSource _cancellation = new CancellationTokenSource();

        public SynTIAIntegrityThreadModel(SynchroProjectModel synchroProjectModel)
        {
            _synchroProjectModel = synchroProjectModel;
        }

        public void FreeTIAThreads()
        {
            _cancellation.Cancel();
            lock (_tiaThreads)
            {
                foreach (var thread in _tiaThreads)
                {
                    if (thread.IsAlive) thread.Join();
                }
                _tiaThreads.Clear();
            }
        }
    }
}
