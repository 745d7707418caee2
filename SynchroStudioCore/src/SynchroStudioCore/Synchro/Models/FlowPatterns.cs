/*
 * Keeps the project model for flow-pattern and queue-counter objects and records disposal of input
 * flows. TFlowPattern holds the model for its subclasses, and SynGreenFlowPattern passes it
 * straight to that base. TInpFlow releases no resources: Dispose only sets the Disposed flag.
 */
using System;
using SynchroStudioCore.Models;

namespace SynchroStudioCore.Synchro.Models
{
    // Flow patterns of an approach over a cycle (SynApproachsModel's work arrays, which it creates for a session).

    public partial class TFlowPattern
    {
        protected readonly SynchroProjectModel synchroProjectModel;

        public TFlowPattern(SynchroProjectModel synchroProjectModel)
        {
            this.synchroProjectModel = synchroProjectModel;
        }
    }

    public partial class SynGreenFlowPattern : TFlowPattern
    {
        public SynGreenFlowPattern(SynchroProjectModel synchroProjectModel) : base(synchroProjectModel)
        {
        }
    }

    public class TQueueCounter
    {
        private readonly SynchroProjectModel _synchroProjectModel;

        public TQueueCounter(SynchroProjectModel synchroProjectModel)
        {
            _synchroProjectModel = synchroProjectModel;
        }
    }

    public partial class TInpFlow : IDisposable
    {
        public bool Disposed { get; private set; }

        public void Dispose()
        {
            Disposed = true;
            // Runs after the flag is set, so the runtime skips any finalizer for this object.
            GC.SuppressFinalize(this);
        }
    }
}
