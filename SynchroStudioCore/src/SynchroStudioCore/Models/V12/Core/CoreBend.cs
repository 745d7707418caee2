/*
 * A node that only joins two legs of one link. It reports itself as a bend, is named by its node
 * number, and finds the through leg as the other occupied slot in the inherited approach array.
 * Both lookups scan approach slots 1 to 9.
 */
using System;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Interfaces;
using SynchroStudioCore.Models.V12.Factories;

namespace SynchroStudioCore.Models.V12.Core
{
    // A bend: two legs of one link.
    public class CoreBend : CoreNode, ICoreBend
    {
        public CoreBend(IBaseClass own, IBaseClass net) : base(own, net)
        {
        }

        public CoreBend(IBaseClass own, IBaseClass a_net, int idNum) : base(own, a_net, idNum)
        {
        }

        public override eObjType objectType()
        {
            return eObjType.OT_BEND;
        }

        /// <summary>
        /// Returns the lowest approach id from 1 to 9 that holds an approach and is not the
        /// entering one, or 0 if there is none. For example, with approaches at 2 and 6, entering
        /// at 6 gives 2 and entering at 2 gives 6.
        /// </summary>
        public override int FindClassicThruApproachId(int enter_approach_id)
        {
            for (int d = 1; d <= 9; d++)
            {
                if (d != enter_approach_id && mApproachs[d] != null)
                {
                    return d;
                }
            }
            return 0;
        }

        public override string GetIntName(bool bDisp)
        {
            // When bDisp is false the result is always empty, because a bend has no street names
            // to fall back on.
            return bDisp ? "Bend #" + mNodeId : string.Empty;
        }

        public override string GetIntNameEx(bool bNodeNumber)
        {
            return bNodeNumber ? mNodeId + ": bend" : "bend";
        }

        /// <summary>
        /// Sets mInputApproachLanesNumberPlus1 to 0 on every approach present in slots 1 to 9.
        /// Empty slots are skipped.
        /// </summary>
        public void MarkApproachsAsNew()
        {
            for (int d = 1; d <= 9; d++)
            {
                if (mApproachs[d] != null)
                {
                    mApproachs[d].mInputApproachLanesNumberPlus1 = 0;
                }
            }
        }
    }
}
