/*
 * Answers two questions that the volume diagrams ask of a node: which movements one lane carries,
 * and how one HCM edition classes and analyses an unsignalized node. The three Fill methods take
 * the same steps with each edition's own types. They class the node through NodeHcmType, then
 * either build an all-way stop input, set its analysis period and run the analysis, or build a
 * two-way stop input and run the two-way engine. The returned holder carries the filled input,
 * whose fields hold the results.
 */
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro;
using SynchroStudioCore.Synchro.Models.HCM;
using SynchroStudioCore.Synchro.Models.HCM.DllSupportClasses;
using SynchroStudioCore.Synchro.Models.HCM.HCM2010;
using SynchroStudioCore.Synchro.Models.HCM.HCM2010.Pointers;
using SynchroStudioCore.Synchro.Models.HCM.HCM6th;
using SynchroStudioCore.Synchro.Models.HCM.HCM6th.Pointers;
using SynchroStudioCore.Synchro.Models.HCM.HCM7th;
using SynchroStudioCore.Synchro.Models.HCM.HCM7th.Pointers;

namespace SynchroStudio.Graphics
{
    // The map's volume diagrams (TVolDiagram, NetworkVolDiagram): the movements of one lane, and the HCM
    // unsignalized results of a node per edition.
    public static partial class GraphicsConstants
    {
        // The movements that lane `lane` (0 = the group's leftmost) of the lane group `dir` of an approach carries: the
        // group's own and those of the groups without lanes that share into it (the map's lane arrows).
        public static SetOf<DirectionEnum> GetLaneUse(CoreApproach approach, DirectionEnum dir, int lane)
        {
            // Lanes are taken as one list across the approach, with lane groups in DirectionEnum
            // order from LN_U_TURN; the groups before dir are skipped by adding their lane counts,
            // and a null group counts 0.
            var lanes = approach.GetLaneInfos(-1);
            int index = lane;
            for (int k = (int)DirectionEnum.LN_U_TURN; k < (int)dir; k++)
            {
                index += approach.lngrps[k]?.mLaneGroupLanesNumber ?? 0;
            }
            // Example: if the groups before dir hold 1 and 2 lanes and lane = 1, the index is 4;
            // an index outside the list, including one from a negative lane, yields an empty set.
            return index >= 0 && index < lanes.Count ? lanes[index].DirectionSet : new SetOf<DirectionEnum>();
        }

        // The HCM type of a node (signal, all-way stop, two-way stop, roundabout; else non-compliant), and for a stop
        // its all-way or two-way stop analysis run by the edition's engine: the filled input holds the results.
        public static HCM2010_AWSC_TWSC_DataPtrs FillHCM2010Data(CoreNode node, ref HcmTypeCode hcmType)
        {
            // hcmType is written before any branch, so the caller gets the class even when no
            // analysis runs.
            hcmType = NodeHcmType(node, HCM2010_TWSCSupport.IsCurrentIntersectionTwoWayStop);
            if (hcmType == HcmTypeCode.AWSC)
            {
                HCM2010_InStructPtrAWSC awsc = null;
                new HCM2010_AWSCSupport().InitializeIntersectionData(node, ref awsc);
                // The period is set after initialization and before the analysis, so the analysis
                // uses the network scenario's minutes over any value initialization left.
                awsc.Value.IntersectionInformation.lenghtOfAnalysisPeriod = AnalysisPeriod(node);
                HCM2010AWSCSupportUnit.HCM_AllWayStopControl(ref awsc.Value);
                return new HCM2010_AWSC_TWSC_DataPtrs(awsc);
            }
            // For a signal, roundabout or non-compliant node this input is returned with its
            // fields unfilled; hcmType tells the caller whether the holder has results.
            var twsc = new HCM2010_InStructPtrTWSC();
            if (hcmType == HcmTypeCode.TWSC)
            {
                // The lane count returned by initialization is handed on to the two-way run.
                int lanes = HCM2010_TWSCSupport.InitializeIntersectionData((CoreIntersection)node, ref twsc);
                HCM2010_TWSCSupport.CallTwoWayStopDLL((CoreIntersection)node, ref twsc, lanes);
            }
            return new HCM2010_AWSC_TWSC_DataPtrs(twsc);
        }

        /// <summary>
        /// The same steps as FillHCM2010Data, with the HCM 6th edition's types and its two-way
        /// check.
        /// </summary>
        public static HCM6th_AWSC_TWSC_DataPtrs FillHCM6thData(CoreNode node, ref HcmTypeCode hcmType)
        {
            hcmType = NodeHcmType(node, HCM6th_TWSCSupport.IsCurrentIntersectionTwoWayStop);
            if (hcmType == HcmTypeCode.AWSC)
            {
                HCM6th_InStructPtrAWSC awsc = null;
                new HCM6th_AWSCSupport().InitializeIntersectionData(node, ref awsc);
                awsc.Value.IntersectionInformation.lenghtOfAnalysisPeriod = AnalysisPeriod(node);
                HCM6thAWSCSupportUnit.HCM_AllWayStopControl(ref awsc.Value);
                return new HCM6th_AWSC_TWSC_DataPtrs(awsc);
            }
            var twsc = new HCM6th_InStructPtrTWSC();
            if (hcmType == HcmTypeCode.TWSC)
            {
                int lanes = HCM6th_TWSCSupport.InitializeIntersectionData((CoreIntersection)node, ref twsc);
                HCM6th_TWSCSupport.CallTwoWayStopDLL((CoreIntersection)node, ref twsc, lanes);
            }
            return new HCM6th_AWSC_TWSC_DataPtrs(twsc);
        }

        /// <summary>
        /// The same steps again, with the HCM 7th edition's types and its two-way check.
        /// </summary>
        public static HCM7th_AWSC_TWSC_DataPtrs FillHCM7thData(CoreNode node, ref HcmTypeCode hcmType)
        {
            hcmType = NodeHcmType(node, HCM7th_TWSCSupport.IsCurrentIntersectionTwoWayStop);
            if (hcmType == HcmTypeCode.AWSC)
            {
                HCM7th_InStructPtrAWSC awsc = null;
                new HCM7th_AWSCSupport().InitializeIntersectionData(node, ref awsc);
                awsc.Value.IntersectionInformation.lenghtOfAnalysisPeriod = AnalysisPeriod(node);
                HCM7thAWSCSupportUnit.HCM_AllWayStopControl(ref awsc.Value);
                return new HCM7th_AWSC_TWSC_DataPtrs(awsc);
            }
            var twsc = new HCM7th_InStructPtrTWSC();
            if (hcmType == HcmTypeCode.TWSC)
            {
                int lanes = HCM7th_TWSCSupport.InitializeIntersectionData((CoreIntersection)node, ref twsc);
                HCM7th_TWSCSupport.CallTwoWayStopDLL((CoreIntersection)node, ref twsc, lanes);
            }
            return new HCM7th_AWSC_TWSC_DataPtrs(twsc);
        }

        /// <summary>
        /// The checks run in this order, so a signal wins over a circle control type and a
        /// roundabout wins over an all-way stop; the two-way check comes in as a delegate because
        /// each edition has its own.
        /// </summary>
        private static HcmTypeCode NodeHcmType(CoreNode node, System.Func<CoreIntersection, string> twoWayStopCheck)
        {
            if (node is SynSignal)
            {
                return HcmTypeCode.SIGNAL;
            }
            if (node is CoreIntersection intersection)
            {
                if (node.nodeScenario?.mUnsigNodeType == ControlTypeEnum.CIRCLE_CONTROLLER_TYPE
                    || node.GetControlType() == ControlTypeEnum.CIRCLE_CONTROLLER_TYPE)
                {
                    return HcmTypeCode.ROUND_ABOUT;
                }
                if (HCM_AWSCSupportBase.IsCurrentIntersectionAllWayStop(node))
                {
                    return HcmTypeCode.AWSC;
                }
                // An empty string from the check means the node qualifies as a two-way stop; any
                // other text leaves it non-compliant.
                if (twoWayStopCheck(intersection) == string.Empty)
                {
                    return HcmTypeCode.TWSC;
                }
            }
            // Nodes that are not intersections end here, as do intersections that fail every
            // check.
            return HcmTypeCode.NON_COMPLIANT;
        }

        private static int AnalysisPeriod(CoreNode node)
        {
            // Minutes from the network's scenario, or 15 when the node's network is not a
            // CoreNetwork or has no scenario.
            return (node.mNodeNet as CoreNetwork)?.networkScenario?.mAnalysisPeriodMins ?? 15;
        }
    }
}
