/*
 * Holds either an AWSC or a TWSC input wrapper. Each constructor sets one property and leaves the
 * other null, and the private setters fix both after construction.
 */
namespace SynchroStudioCore.Synchro.Models.HCM.HCM6th.Pointers
{
    public class HCM6th_AWSC_TWSC_DataPtrs
    {
        public HCM6th_InStructPtrAWSC PointerAWSC { get; private set; }
        public HCM6th_InStructPtrTWSC PointerTWSC { get; private set; }

        public HCM6th_AWSC_TWSC_DataPtrs(HCM6th_InStructPtrAWSC pointerAWSC)
        {
            PointerAWSC = pointerAWSC;
        }

        public HCM6th_AWSC_TWSC_DataPtrs(HCM6th_InStructPtrTWSC pointerTWSC)
        {
            PointerTWSC = pointerTWSC;
        }
    }
}
