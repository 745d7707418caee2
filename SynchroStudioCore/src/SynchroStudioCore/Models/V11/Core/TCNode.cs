/*
 * Models the V11 node kinds as a class tree whose properties read and write a V12 core record.
 * Each subclass passes its own record type up the constructor chain, so the one Record cast on
 * TCNode serves all of them, and each reports its own object type tag. Every node gets a scenario
 * dictionary from its network and, when disposed, releases its approaches and then its scenarios.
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
    // A V11 node: its approaches and its data per scenario of the network.
    public class TCNode : TBaseClass
    {
        /// <summary>
        /// Fixed room for ten approaches; unused slots stay null, and Dispose checks each slot for
        /// null.
        /// </summary>
        public TCApproach[] mApproachs = new TCApproach[10];
        public TScenarioDictionary<TNodeScenario> scenarios;

        public TCNode(IBaseClass own, IBaseClass net) : this(own, net, new CoreNode(null, null))
        {
        }

        protected TCNode(IBaseClass own, IBaseClass net, CoreNode aRecord) : base(own, net, aRecord)
        {
            // The net argument must be a TCNetwork, because the scenario dictionary is built by
            // it; any other type fails this cast.
            var network = (TCNetwork)net;
            scenarios = network.NewScenarios(() => new TNodeScenario(this, net));
        }

        /// <summary>
        /// Holds for every subclass, since each passes a CoreNode record, such as a CoreSignal
        /// through TCIntersection.
        /// </summary>
        protected CoreNode Record => (CoreNode)FRecord;

        public int mNodeId
        {
            get => Record.mNodeId;
            set => Record.mNodeId = value;
        }

        public override eObjType objectType()
        {
            return eObjType.OT_NODE;
        }

        /// <summary>
        /// Plain nodes have no timing plan and return null; TCSignal overrides this.
        /// </summary>
        public virtual TCTimePlan GetTimePlan()
        {
            return null;
        }

        protected override void Dispose(bool disposing)
        {
            if (!disposedValue && disposing)
            {
                // Approaches are disposed and their slots nulled, then the scenarios are emptied,
                // all before base.Dispose runs; the disposedValue check skips this part once that
                // flag is set.
                for (int i = 0; i < mApproachs.Length; i++)
                {
                    mApproachs[i]?.Dispose();
                    mApproachs[i] = null;
                }
                scenarios.empty();
            }
            base.Dispose(disposing);
        }
    }

    public class TCIntersection : TCNode
    {
        public TCIntersection(IBaseClass own, IBaseClass net) : this(own, net, new CoreIntersection(null, null))
        {
        }

        protected TCIntersection(IBaseClass own, IBaseClass net, CoreNode aRecord) : base(own, net, aRecord)
        {
        }

        public override eObjType objectType()
        {
            return eObjType.OT_INT;
        }
    }

    // A V11 signal: its timing plan is shared by the nodes of the plan.
    public class TCSignal : TCIntersection
    {
        /// <summary>
        /// Set from outside and returned by GetTimePlan; the plan can serve several nodes, and
        /// TCNode.Dispose leaves it alone.
        /// </summary>
        public TCTimePlan mSignalTimePlan;

        public TCSignal(IBaseClass own, IBaseClass net) : base(own, net, new CoreSignal(null, null))
        {
        }

        public override eObjType objectType()
        {
            return eObjType.OT_SIGNAL;
        }

        public override TCTimePlan GetTimePlan()
        {
            return mSignalTimePlan;
        }
    }

    public class TCUnsig : TCIntersection
    {
        public TCUnsig(IBaseClass own, IBaseClass net) : base(own, net, new CoreUnsig(null, null))
        {
        }

        public override eObjType objectType()
        {
            return eObjType.OT_UNSIG;
        }
    }

    public class TCBend : TCNode
    {
        public TCBend(IBaseClass own, IBaseClass net) : base(own, net, new CoreBend(null, null))
        {
        }

        public override eObjType objectType()
        {
            return eObjType.OT_BEND;
        }
    }
}
