/*
 * Builds the all-way-stop engine input for a node. It fills a new HCM7th_AWSC_IN through the base
 * Initialize and returns the lane count.
 */
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro.Models.HCM.HCM7th.Pointers;
using SynchroStudioCore.Synchro.Models.HCM.HCM7th.Structs;

// The input of the HCM 7th all-way-stop engine (HCM7thAWSCSupportUnit.HCM_AllWayStopControl) from a
// node, built by HCM_AWSCSupportBase.
namespace SynchroStudioCore.Synchro.Models.HCM.HCM7th
{
    public partial class HCM7th_AWSCSupport : HCM_AWSCSupportBase
    {
        public int InitializeIntersectionData(CoreNode node, ref HCM7th_InStructPtrAWSC hcmInPtrAWSC)
        {
            // The wrapper is always created, even for a null node, which returns 0 with Value
            // unset.
            hcmInPtrAWSC ??= new HCM7th_InStructPtrAWSC();
            if (node == null)
            {
                return 0;
            }
            // The struct is boxed so Initialize can fill it in place; the cast copies the filled
            // struct out.
            object box = new HCM7th_AWSC_IN();
            int lanes = Initialize(box, node);
            hcmInPtrAWSC.Value = (HCM7th_AWSC_IN)box;
            return lanes;
        }
    }
}
