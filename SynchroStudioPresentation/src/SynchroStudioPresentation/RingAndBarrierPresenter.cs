/*
 * Exposes a node's time plan to a ring-and-barrier view. Three bounds-checked indexes, each
 * starting at 1, select one phase number from the plan's barrier-by-ring-by-position array.
 * Read-only flags report which sequence-plan options the plan's set contains. The node is looked
 * up in Network by NodeId on every access, so TimePlan always reflects the current node.
 */
using System;
using SynchroStudioCore.Common.Constants;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro;

namespace SynchroStudioPresentation
{
    public class RingAndBarrierPresenter : PropFormPresenterBase
    {
        private int _barrierIndex = 1;
        private int _ringIndex = 1;
        private int _phaseIndex = 1;

        public RingAndBarrierPresenter(IInvokeNotifyPropertyChanged parent) : base(parent)
        {
        }

        /// <summary>
        /// Null when there is no node or when its time plan is not a TSTimePlan.
        /// </summary>
        public TSTimePlan TimePlan => Node?.GetTimePlan() as TSTimePlan;

        public int NodeId { get; set; }

        public virtual TCNode Node
        {
            get => Network.nodes[NodeId];
            // A null node stores id 0.
            set => NodeId = (short)(value?.mNodeId ?? 0);
        }

        public int BarrierIndex
        {
            get => _barrierIndex;
            set
            {
                // Each index setter rejects values outside the phase block range with
                // ArgumentException and leaves the stored index unchanged.
                if (value < CommonConstants.PHASE_BLOCK_MIN_INDEX || value > CommonConstants.PHASE_BLOCK_MAX_INDEX)
                {
                    throw new ArgumentException("Barrier index out of bounds");
                }
                _barrierIndex = value;
            }
        }

        public int RingIndex
        {
            get => _ringIndex;
            set
            {
                if (value < CommonConstants.PHASE_BLOCK_MIN_INDEX || value > CommonConstants.PHASE_BLOCK_MAX_INDEX)
                {
                    throw new ArgumentException("Ring index out of bounds");
                }
                _ringIndex = value;
            }
        }

        public int PhaseIndex
        {
            get => _phaseIndex;
            set
            {
                if (value < CommonConstants.PHASE_BLOCK_MIN_INDEX || value > CommonConstants.PHASE_BLOCK_MAX_INDEX)
                {
                    throw new ArgumentException("Phase index out of bounds");
                }
                _phaseIndex = value;
            }
        }

        /// <summary>
        /// The array is indexed by barrier, then ring, then phase position, using the three current
        /// indexes.
        /// </summary>
        public short Phase => (short)TimePlan.timePlanScenario.mTimePlaneBarRingPosPhases[BarrierIndex, RingIndex, PhaseIndex];

        public bool IsAutoUpdateSequencePlan => TimePlan.timePlanScenario.SequencePlan.Contains(sSequencePlanEnum.spAuto);
        public bool IsNonStandardSequencePlan => TimePlan.timePlanScenario.SequencePlan.Contains(sSequencePlanEnum.spNonStandard);
        public bool Is1256SequencePlan => TimePlan.timePlanScenario.SequencePlan.Contains(sSequencePlanEnum.sp1256);
        public bool Is3478SequencePlan => TimePlan.timePlanScenario.SequencePlan.Contains(sSequencePlanEnum.sp3478);
        /// <summary>
        /// Manual means neither auto nor non-standard; the 1256 and 3478 flags do not affect it.
        /// </summary>
        public bool IsManualSequencePlan => !IsAutoUpdateSequencePlan && !IsNonStandardSequencePlan;
    }
}
