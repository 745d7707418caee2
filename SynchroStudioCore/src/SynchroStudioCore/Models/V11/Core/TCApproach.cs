/*
 * Wraps a V11 approach and a V11 lane group. Each one creates a matching V12 core record as its
 * field store and passes it to TBaseClass. The id and direction properties read and write straight
 * through to that record. Each object gets its scenario dictionary from the network's
 * NewScenarios, which already holds an entry for every existing network scenario. The net argument
 * must be a TCNetwork, or the cast in the constructor throws.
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
    // A V11 approach: its lane groups (by direction) and its data per scenario.
    public class TCApproach : TBaseClass
    {
        /// <summary>
        /// Indexed by DirectionEnum value. The length LN_RIGHT_TURN_2 + 1 gives a slot to every
        /// direction up to and including that one.
        /// </summary>
        public TCLaneGroup[] lngrps = new TCLaneGroup[(int)DirectionEnum.LN_RIGHT_TURN_2 + 1];
        public TScenarioDictionary<TApproachScenario> scenarios;

        /// <summary>
        /// The core record is built with null owner and network. The scenario factory captures
        /// this, so every scenario entry created later has this approach as its owner.
        /// </summary>
        public TCApproach(IBaseClass own, IBaseClass net) : base(own, net, new CoreApproach(null, null))
        {
            scenarios = ((TCNetwork)net).NewScenarios(() => new TApproachScenario(this, net));
        }

        private CoreApproach Record => (CoreApproach)FRecord;

        /// <summary>
        /// The value lives in the record, so it shows up in the field map that TBaseClass builds
        /// from the record's fields.
        /// </summary>
        public int mApproachId
        {
            get => Record.mApproachId;
            set => Record.mApproachId = value;
        }

        public override eObjType objectType()
        {
            return eObjType.OT_APP;
        }

        protected override void Dispose(bool disposing)
        {
            if (!disposedValue && disposing)
            {
                // Each lane group is disposed and its slot set to null, so the array holds no
                // disposed objects afterwards.
                for (int i = 0; i < lngrps.Length; i++)
                {
                    lngrps[i]?.Dispose();
                    lngrps[i] = null;
                }
                // Scenarios are emptied here, before base.Dispose disposes the record.
                scenarios.empty();
            }
            base.Dispose(disposing);
        }
    }

    // A V11 lane group and its data per scenario.
    public class TCLaneGroup : TBaseClass
    {
        public TScenarioDictionary<TLaneGroupScenario> scenarios;

        public TCLaneGroup(IBaseClass own, IBaseClass net) : base(own, net, new CoreLaneGroup(null, null))
        {
            scenarios = ((TCNetwork)net).NewScenarios(() => new TLaneGroupScenario(this, net));
        }

        private CoreLaneGroup Record => (CoreLaneGroup)FRecord;

        public DirectionEnum mLaneGroupDirection
        {
            get => Record.mLaneGroupDirection;
            set => Record.mLaneGroupDirection = value;
        }

        public override eObjType objectType()
        {
            return eObjType.OT_LG;
        }

        protected override void Dispose(bool disposing)
        {
            if (!disposedValue && disposing)
            {
                scenarios.empty();
            }
            base.Dispose(disposing);
        }
    }
}
