using System;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro.Models.HCM;
using SynchroStudioCore.Synchro.Models.HCM.DllSupportClasses;
using SynchroStudioCore.Synchro.Models.HCM.HCM7th;
using SynchroStudioCore.Synchro.Models.HCM.HCM7th.Pointers;

namespace SynchroStudioCore.Synchro.Helpers
{
    // The unsignalized node's HCM calculation (the node windows, the reports and the volume diagram call
    // it before they show an unsignalized node's delay and LOS): an all-way stop runs through
    // HCM7th_AWSCSupport and the all-way-stop engine, a two-way stop through HCM7th_TWSCSupport and the
    // two-way-stop engine. The intersection's control delay goes to the node (mNodeDelay), each approach's
    // to its mUnsigApproachDelay; a node that neither analysis takes (a roundabout, an invalid sign
    // pattern) keeps no delay.
    public static class SynUnsignalCalcHelper
    {
        /// <summary>
        /// Runs the same calculation as findMaxVC and drops the ratio; the delays it stores are its
        /// result.
        /// </summary>
        public static void PerformHCMCalc(CoreUnsig node)
        {
            Calculate(node);
        }

        // The largest volume to capacity ratio of the node's lanes (the all-way stop's degree of
        // utilization); 0 when the node has no analysis.
        public static double findMaxVC(CoreUnsig node)
        {
            return Calculate(node);
        }

        private static double Calculate(CoreUnsig node)
        {
            if (node == null)
            {
                return 0;
            }
            // Cleared first, so a node that no analysis takes, or whose engine fails, shows 0
            // instead of an earlier run's delays.
            node.mNodeDelay = 0;
            for (int i = 1; i <= 9; i++)
            {
                if (node.mApproachs[i] is SynApproach app)
                {
                    app.mUnsigApproachDelay = 0;
                }
            }
            if (node.UNS_IntType == eUnsigType.uCircle)
            {
                return 0;
            }
            // Checked before the two-way test, so a node that passes both is taken as all-way.
            if (HCM_AWSCSupportBase.IsCurrentIntersectionAllWayStop(node))
            {
                return AllWayStop(node);
            }
            // An empty string means the two-way stop pattern is valid; any other text leaves the
            // delays at 0.
            if (HCM7th_TWSCSupport.IsCurrentIntersectionTwoWayStop(node) == string.Empty)
            {
                return TwoWayStop(node);
            }
            return 0;
        }

        private static double AllWayStop(CoreUnsig node)
        {
            HCM7th_InStructPtrAWSC ptr = null;
            // The engine runs only when initialization returned lanes; with ||, ptr is not read
            // when initialization fails.
            if (new HCM7th_AWSCSupport().InitializeIntersectionData(node, ref ptr) <= 0
                || HCM7thAWSCSupportUnit.HCM_AllWayStopControl(ref ptr.Value) != 0)
            {
                return 0;
            }
            var info = ptr.Value.IntersectionInformation;
            // Negative delays from the engine are stored as 0.
            node.mNodeDelay = Math.Max(0, info.controlDelay_intersection);
            double maxVC = 0;
            foreach (var a in info.approachesAtIntersection)
            {
                // An approach whose record name matches no label is skipped, and its lanes add
                // nothing to the ratio.
                if (a.recordName == null || SetApproachDelay(node, a.recordName.SbyteArrayToString(), a.controlDelay_approach) == 0)
                {
                    continue;
                }
                for (int l = 0; l < a.numberOfLanes && l < a.lanesAtIntersection.Length; l++)
                {
                    maxVC = Math.Max(maxVC, a.lanesAtIntersection[l].degreeOfUtilization);
                }
            }
            return maxVC;
        }

        private static double TwoWayStop(CoreUnsig node)
        {
            var ptr = new HCM7th_InStructPtrTWSC();
            int lanes = HCM7th_TWSCSupport.InitializeIntersectionData(node, ref ptr);
            int result = HCM7th_TWSCSupport.CallTwoWayStopDLL(node, ref ptr, lanes);
            // The output is used for result 0 and for result 2.
            if (result != 0 && result != 2)
            {
                return 0;
            }
            var info = ptr.Value.IntersectionInformation;
            node.mNodeDelay = Math.Max(0, info.controlDelay_intersection);
            double maxVC = 0;
            foreach (var a in info.approachesAtIntersection)
            {
                if (a.recordName == null || SetApproachDelay(node, a.recordName.SbyteArrayToString(), a.controlDelay_approach) == 0)
                {
                    continue;
                }
                for (int l = 0; l < a.numberOfLanes && a.volumeToCapacityRatio != null && l < a.volumeToCapacityRatio.Length; l++)
                {
                    maxVC = Math.Max(maxVC, a.volumeToCapacityRatio[l]);
                }
            }
            return maxVC;
        }

        // The approach named by the engine's record name ("EB", "NB"...) gets its delay; returns its id (0: none).
        private static int SetApproachDelay(CoreUnsig node, string recordName, double delay)
        {
            // IndexOf gives -1 for an unknown name, so id 0; the label at position k is approach k
            // + 1.
            int id = Array.IndexOf(CoreApproach.APPROACH_WORLD_POINT_LABELS, recordName) + 1;
            if (id > 0 && node.mApproachs[id] is SynApproach app)
            {
                app.mUnsigApproachDelay = Math.Max(0, delay);
            }
            return id;
        }
    }
}
