/*
 * A bend node: a network node that holds approaches but has no signal control of its own. It can
 * be built in memory from an owner, a network and an id, or read from a buffered file. It reports
 * itself as OT_BEND, labels itself "Bend", and picks a through approach for a given entry
 * approach. It can copy itself, and can reset each approach's new lane count from its link.
 */
using System;
using SynchroStudioCore.Common.SupportClasses;

namespace SynchroStudioCore.Models.V10
{
    public class TCLegacyBend : TCNode, IDisposable
    {
        /// <summary>
        /// Returns the Object Type of this class
        /// </summary>
        /// <returns>object type</returns>
        public override eObjType objectType()
        {
            return eObjType.OT_BEND;
        }

        public TCLegacyBend(TBaseClass own, TBaseClass a_net, int idNum)
            : base(own, a_net, idNum)
        {

        }

        public static TCLegacyBend CreateB(TBaseClass own, TBaseClass a_net, int idNum)
        {
            return new TCLegacyBend(own, a_net, idNum);
        }

        public TCLegacyBend(TBaseClass a_net, DBufferedFile bf, int size)
            : base(a_net, bf, size)
        {
        }

        public static TCLegacyBend CreateFromFile(TBaseClass a_net, DBufferedFile bf, int size)
        {
            return new TCLegacyBend(a_net, bf, size);
        }

        /// <summary>
        /// Returns 0 when the entry id is outside 1..9. Otherwise it scans ids 1 to 9 and returns
        /// the first approach that exists and is not the entry approach. For example, entry 3 with
        /// approaches at 3 and 7 gives 7. Returns 0 when the entry is the only approach.
        /// </summary>
        public override int FindClassicThruApproachId( int enter_approach_id) {
            int result=0;
            int approach_id=0;
            result = 0;
            if (enter_approach_id < 1 || enter_approach_id > 9) {
                return result;
            }
            for (approach_id = 1; approach_id <= 9; approach_id++) {
                if (approach_id != enter_approach_id && mApproachs[approach_id] != null) {
                    result = approach_id;
                    return result;
                }
            }
            return result;
        }

        public override string GetIntName(bool bDisp) {
            string result=string.Empty;
            result = "Bend";
            return result;
        }

        public override string GetIntNameEx(bool bNodeNumber) {
            string result=string.Empty;
            if (bNodeNumber) {
                result = GrapHelpUnitUnit.dStr( mNodeId) + ": Bend";
            } else {
                result = "Bend #" + GrapHelpUnitUnit.dStr( mNodeId);
            }
            return result;
        }

        public override TCNode Duplicate(TBaseClass own) {
            // The constructor is found by the runtime types of own, own and mNodeId, so own serves
            // as both owner and network. Assign then copies this node's state into the new
            // instance.
            TCLegacyBend result= (TCLegacyBend)TCNetwork.classrefs[5].
                                                GetConstructor(new Type[] { own.GetType(), own.GetType(), mNodeId.GetType() }).
                                                Invoke(new Object[] { own, own, mNodeId });
            result.Assign( own, this);
            return result;
        }
        public void MarkApproachsAsNew() {
            int approach_id=0;
            // Only approach slots 1..9 that exist are updated, each with its link's main lane
            // count (second argument false).
            for (approach_id = 1; approach_id <= 9; approach_id++) {
                if (mApproachs[approach_id] != null) {
                    mApproachs[approach_id].mNewApproachLanesNumber = GetLinkMainLanesNumber( approach_id, false);
                }
            }
        }
    }
}
