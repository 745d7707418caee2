/*
 * Builds the 2010 all-way-stop input for a node through the shared HCM_AWSCSupportBase.Initialize,
 * stores it in the caller's pointer and returns the lane count that Initialize reports.
 */
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro.Models.HCM.HCM2010.Pointers;
using SynchroStudioCore.Synchro.Models.HCM.HCM2010.Structs;

// The input of the HCM 2010 all-way-stop engine (HCM2010AWSCSupportUnit.HCM_AllWayStopControl) from a
// node, built by HCM_AWSCSupportBase.
namespace SynchroStudioCore.Synchro.Models.HCM.HCM2010
{
    public partial class HCM2010_AWSCSupport : HCM_AWSCSupportBase
    {
        public int InitializeIntersectionData(CoreNode node, ref HCM2010_InStructPtrAWSC hcmInPtrAWSC)
        {
            hcmInPtrAWSC ??= new HCM2010_InStructPtrAWSC();
            // A null node leaves the pointer allocated, writes no input into it and returns zero
            // lanes.
            if (node == null)
            {
                return 0;
            }
            object box = new HCM2010_AWSC_IN();
            int lanes = Initialize(box, node);
            hcmInPtrAWSC.Value = (HCM2010_AWSC_IN)box;
            return lanes;
        }
    }
}
