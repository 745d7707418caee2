/*
 * Builds the 6th-edition all-way-stop input for a node through the shared
 * HCM_AWSCSupportBase.Initialize, stores it in the caller's pointer and returns the lane count
 * that Initialize reports.
 */
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro.Models.HCM.HCM6th.Pointers;
using SynchroStudioCore.Synchro.Models.HCM.HCM6th.Structs;

// The input of the HCM 6th all-way-stop engine (HCM6thAWSCSupportUnit.HCM_AllWayStopControl) from a
// node, built by HCM_AWSCSupportBase.
namespace SynchroStudioCore.Synchro.Models.HCM.HCM6th
{
    public partial class HCM6th_AWSCSupport : HCM_AWSCSupportBase
    {
        public int InitializeIntersectionData(CoreNode node, ref HCM6th_InStructPtrAWSC hcmInPtrAWSC)
        {
            hcmInPtrAWSC ??= new HCM6th_InStructPtrAWSC();
            // A null node leaves the pointer allocated, writes no input into it and returns zero
            // lanes.
            if (node == null)
            {
                return 0;
            }
            object box = new HCM6th_AWSC_IN();
            int lanes = Initialize(box, node);
            hcmInPtrAWSC.Value = (HCM6th_AWSC_IN)box;
            return lanes;
        }
    }
}
