using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro.Models.HCM.HCM2010.Pointers;
using SynchroStudioCore.Synchro.Models.HCM.HCM2010.Structs;
using SynchroStudioCore.Synchro.Models.HCM.HCM6th.Pointers;
using SynchroStudioCore.Synchro.Models.HCM.HCM6th.Structs;
using SynchroStudioCore.Synchro.Models.HCM.HCM7th.Pointers;
using SynchroStudioCore.Synchro.Models.HCM.HCM7th.Structs;

namespace SynchroStudioCore.Synchro.Models.HCM.HCM2010
{
    // The map's volume diagram (TVolDiagram) reads one lane of an all-way stop's analysed input: the approach that the
    // engine names by the leg's point label ("EB", "NB"...), and of its lane `lane` (0-based) the control delay
    // (what 0), the level of service (1) or the degree of utilization, the lane's v/c (2).
    public partial class HCM2010_AWSCSupport
    {
        public HCM2010_ApproachInformation GetCurrentApproach(CoreNode node, int approachId, HCM2010_InStructPtrAWSC hcmInPtrAWSC)
        {
            var approaches = hcmInPtrAWSC?.Value.IntersectionInformation.approachesAtIntersection;
            // approachId is 1-based, so 1 picks APPROACH_WORLD_POINT_LABELS[0]. Default is
            // returned for a null input, a null node, an id outside 1..Length, or a label that no
            // approach carries.
            if (approaches == null || node == null || approachId < 1 || approachId > CoreApproach.APPROACH_WORLD_POINT_LABELS.Length)
            {
                return default;
            }
            string label = CoreApproach.APPROACH_WORLD_POINT_LABELS[approachId - 1];
            foreach (var approach in approaches)
            {
                // Approaches without a recordName are skipped, and the first whose name equals the
                // label wins.
                if (approach.recordName != null && approach.recordName.SbyteArrayToString() == label)
                {
                    return approach;
                }
            }
            return default;
        }

        public string GetDataToBeDisplayedForCurrentLane(HCM2010_ApproachInformation currentApproach, int lane, int what)
        {
            // The lane must be below both numberOfLanes and the array's length, because the two
            // are kept separately. A lane past the counted ones shows "N/A" even if the array has
            // a slot for it.
            if (currentApproach.lanesAtIntersection == null || lane < 0 || lane >= currentApproach.numberOfLanes
                || lane >= currentApproach.lanesAtIntersection.Length)
            {
                return "N/A";
            }
            var info = currentApproach.lanesAtIntersection[lane];
            // Any value of what other than 0 or 1 shows the degree of utilization.
            switch (what)
            {
                case 0:
                    // Delay is given one decimal place and utilization two.
                    return GrapHelpUnitUnit.FormatFloatE(info.controlDelay, 1);
                case 1:
                    // A NUL level of service means none was set, so it shows as "N/A" rather than
                    // as an empty string.
                    return info.levelOfService_lane == '\0' ? "N/A" : info.levelOfService_lane.ToString();
                default:
                    return GrapHelpUnitUnit.FormatFloatE(info.degreeOfUtilization, 2);
            }
        }
    }
}

namespace SynchroStudioCore.Synchro.Models.HCM.HCM6th
{
    // The map's volume diagram (TVolDiagram) reads one lane of an all-way stop's analysed input: the approach that the
    // engine names by the leg's point label ("EB", "NB"...), and of its lane `lane` (0-based) the control delay
    // (what 0), the level of service (1) or the degree of utilization, the lane's v/c (2).
    public partial class HCM6th_AWSCSupport
    {
        public HCM6th_ApproachInformation GetCurrentApproach(CoreNode node, int approachId, HCM6th_InStructPtrAWSC hcmInPtrAWSC)
        {
            var approaches = hcmInPtrAWSC?.Value.IntersectionInformation.approachesAtIntersection;
            // The lookup is the same as in HCM2010_AWSCSupport: the id is 1-based, the first
            // approach whose recordName matches the label is returned, and default otherwise.
            if (approaches == null || node == null || approachId < 1 || approachId > CoreApproach.APPROACH_WORLD_POINT_LABELS.Length)
            {
                return default;
            }
            string label = CoreApproach.APPROACH_WORLD_POINT_LABELS[approachId - 1];
            foreach (var approach in approaches)
            {
                if (approach.recordName != null && approach.recordName.SbyteArrayToString() == label)
                {
                    return approach;
                }
            }
            return default;
        }

        public string GetDataToBeDisplayedForCurrentLane(HCM6th_ApproachInformation currentApproach, int lane, int what)
        {
            // The bounds are the same as in the HCM2010 reader: the lane must be below both
            // numberOfLanes and the array length, or "N/A" is returned.
            if (currentApproach.lanesAtIntersection == null || lane < 0 || lane >= currentApproach.numberOfLanes
                || lane >= currentApproach.lanesAtIntersection.Length)
            {
                return "N/A";
            }
            var info = currentApproach.lanesAtIntersection[lane];
            switch (what)
            {
                case 0:
                    return GrapHelpUnitUnit.FormatFloatE(info.controlDelay, 1);
                case 1:
                    return info.levelOfService_lane == '\0' ? "N/A" : info.levelOfService_lane.ToString();
                default:
                    return GrapHelpUnitUnit.FormatFloatE(info.degreeOfUtilization, 2);
            }
        }
    }
}

namespace SynchroStudioCore.Synchro.Models.HCM.HCM7th
{
    // The map's volume diagram (TVolDiagram) reads one lane of an all-way stop's analysed input: the approach that the
    // engine names by the leg's point label ("EB", "NB"...), and of its lane `lane` (0-based) the control delay
    // (what 0), the level of service (1) or the degree of utilization, the lane's v/c (2).
    public partial class HCM7th_AWSCSupport
    {
        public HCM7th_ApproachInformation GetCurrentApproach(CoreNode node, int approachId, HCM7th_InStructPtrAWSC hcmInPtrAWSC)
        {
            var approaches = hcmInPtrAWSC?.Value.IntersectionInformation.approachesAtIntersection;
            // The lookup is the same as in HCM2010_AWSCSupport: the id is 1-based, the first
            // approach whose recordName matches the label is returned, and default otherwise.
            if (approaches == null || node == null || approachId < 1 || approachId > CoreApproach.APPROACH_WORLD_POINT_LABELS.Length)
            {
                return default;
            }
            string label = CoreApproach.APPROACH_WORLD_POINT_LABELS[approachId - 1];
            foreach (var approach in approaches)
            {
                if (approach.recordName != null && approach.recordName.SbyteArrayToString() == label)
                {
                    return approach;
                }
            }
            return default;
        }

        public string GetDataToBeDisplayedForCurrentLane(HCM7th_ApproachInformation currentApproach, int lane, int what)
        {
            // The bounds are the same as in the HCM2010 reader: the lane must be below both
            // numberOfLanes and the array length, or "N/A" is returned.
            if (currentApproach.lanesAtIntersection == null || lane < 0 || lane >= currentApproach.numberOfLanes
                || lane >= currentApproach.lanesAtIntersection.Length)
            {
                return "N/A";
            }
            var info = currentApproach.lanesAtIntersection[lane];
            switch (what)
            {
                case 0:
                    return GrapHelpUnitUnit.FormatFloatE(info.controlDelay, 1);
                case 1:
                    return info.levelOfService_lane == '\0' ? "N/A" : info.levelOfService_lane.ToString();
                default:
                    return GrapHelpUnitUnit.FormatFloatE(info.degreeOfUtilization, 2);
            }
        }
    }
}
