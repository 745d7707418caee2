/*
 * A pass-through node type whose per-tick step approves every vehicle pending on each of its
 * links, with no gap or signal logic. Clearing resets pedestrian readiness and empties the
 * pending, approved and pork-chop vehicle lists on every link present. Node updating is left to
 * the base class.
 */
using SynchroStudio.Common.SupportClasses;
using System;

namespace SynchroStudio.Graphics
{
    public class TBend : TNode, IDisposable
    {
        public static TBend CreateNode(int i)
        {
            return new TBend(i);
        }

        public TBend(int i):base(i)
        {

        }

        public override void ClearGapTimes()
        {
            int i = 0;
            i = 1;
            // Link slots run from 1 to 9; slot 0 is not visited.
            while (i <= 9)
            {
                if (mNodeLinks[i] != null)
                {
                    mNodeLinks[i].SetPedestrianReadiness();
                    mNodeLinks[i].mPendingVehList.Clear();
                    mNodeLinks[i].mApprovedVehList.Clear();
                    mNodeLinks[i].mPorkChopVehList.Clear();
                }
                i++;
            }
        }

        public override void IncrementNodeTime()
        {
            TVehInfo listVehInfo;
            int j;
            {
                int loopTo = 9;
                for (int i = 1; i <= loopTo; i++)
                {
                    var link = GetLink(i);
                    if (link != null)
                    {
                        // The upper bound is read once from the pending count before the inner
                        // loop starts.
                        var loopTo1 = link.mPendingVehList.Count - 1;
                        for (j = 0; j <= loopTo1; j++)
                        {
                            listVehInfo = link.mPendingVehList.GetListVehInfo(j);
                            // move vehicles out of q
                            NetManagerHelper.gNetManager.GetNetworkVehicle(listVehInfo.vehID).ApproveVeh(listVehInfo.mVehRouteStep);
                        }
                    }
                }
            }
        }
        public override void UpdateNode()
        {
            base.UpdateNode();
        }

    }
}
