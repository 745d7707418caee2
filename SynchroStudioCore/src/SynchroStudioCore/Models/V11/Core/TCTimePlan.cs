/*
 * Wraps V12 core records for a timing plan, a phase and a detector template in V11 classes whose
 * properties read and write those records. A TCTimePlan also owns a scenario dictionary made by
 * its TCNetwork, holding one TTimePlanScenario per scenario id, and empties it on dispose before
 * its base is disposed. Phases and detector templates carry no scenarios of their own.
 */
using SynchroStudioCore.Common.SupportClasses;
using BaseClass = SynchroStudioCore.Models.V12.Core.BaseClass;
using CoreNode = SynchroStudioCore.Models.V12.Core.CoreNode;
using CoreIntersection = SynchroStudioCore.Models.V12.Core.CoreIntersection;
using CoreSignal = SynchroStudioCore.Models.V12.Core.CoreSignal;
using CoreUnsig = SynchroStudioCore.Models.V12.Core.CoreUnsig;
using CoreBend = SynchroStudioCore.Models.V12.Core.CoreBend;
using CoreApproach = SynchroStudioCore.Models.V12.Core.CoreApproach;
using CoreLaneGroup = SynchroStudioCore.Models.V12.Core.CoreLaneGroup;
using CoreTimePlan = SynchroStudioCore.Models.V12.Core.CoreTimePlan;
using CorePhase = SynchroStudioCore.Models.V12.Core.CorePhase;
using CoreDetectTemplate = SynchroStudioCore.Models.V12.Core.CoreDetectTemplate;
using CoreNetwork = SynchroStudioCore.Models.V12.Core.CoreNetwork;
using SynchroStudioCore.Models.V12.Interfaces;
using SynchroStudioCore.Models.V11.Scenario;

namespace SynchroStudioCore.Models.V11.Core
{
    // A V11 timing plan: the nodes it serves and, per scenario, its timing and phases.
    public class TCTimePlan : TBaseClass
    {
        /// <summary>
        /// Each entry is a TTimePlanScenario owned by this plan and built on first lookup; the net
        /// passed to the constructor must be a TCNetwork for the cast there.
        /// </summary>
        public TScenarioDictionary<TTimePlanScenario> scenarios;

        public TCTimePlan(IBaseClass own, IBaseClass net) : base(own, net, new CoreTimePlan(null, null))
        {
            scenarios = ((TCNetwork)net).NewScenarios(() => new TTimePlanScenario(this, net));
        }

        /// <summary>
        /// Casts the record given to the base constructor; each property below goes through it, so
        /// the V11 object stores none of these values itself.
        /// </summary>
        private CoreTimePlan Record => (CoreTimePlan)FRecord;

        /// <summary>
        /// Exposes the record's node ids with no setter here; FNodeCount is a separate record
        /// property.
        /// </summary>
        public int[] FNodeIDs => Record.FNodeIDs;

        public int FNodeCount
        {
            get => Record.FNodeCount;
            set => Record.FNodeCount = value;
        }

        public override eObjType objectType()
        {
            return eObjType.OT_TIME_PLAN;
        }

        protected override void Dispose(bool disposing)
        {
            if (!disposedValue && disposing)
            {
                // Disposes each plan scenario and clears the dictionary before base.Dispose runs.
                scenarios.empty();
            }
            base.Dispose(disposing);
        }
    }

    // A V11 phase of a timing plan scenario.
    public class TCPhase : TBaseClass
    {
        public TCPhase(IBaseClass own, IBaseClass net) : base(own, net, new CorePhase(null, null))
        {
        }

        private CorePhase Record => (CorePhase)FRecord;

        public int mPhaseId
        {
            get => Record.mPhaseId;
            set => Record.mPhaseId = value;
        }

        public override eObjType objectType()
        {
            return eObjType.OT_PHASE;
        }
    }

    // A V11 detector template.
    public class TCDetectTemplate : TBaseClass
    {
        /// <summary>
        /// The idNum goes straight to the CoreDetectTemplate constructor; this class keeps no copy
        /// of it.
        /// </summary>
        public TCDetectTemplate(IBaseClass own, IBaseClass net, int idNum) : base(own, net, new CoreDetectTemplate(null, null, idNum))
        {
        }

        private CoreDetectTemplate Record => (CoreDetectTemplate)FRecord;

        public int mDetectsNumber
        {
            get => Record.mDetectsNumber;
            set => Record.mDetectsNumber = value;
        }

        public string name
        {
            get => Record.name;
            set => Record.name = value;
        }

        public DetectInfo[] Detects => Record.Detects;

        public override eObjType objectType()
        {
            return eObjType.OT_DETECT_TEMPLATE;
        }
    }
}
