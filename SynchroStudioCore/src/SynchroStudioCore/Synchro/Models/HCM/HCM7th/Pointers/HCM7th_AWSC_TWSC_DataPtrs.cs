/*
 * Holds either an AWSC or a TWSC input holder. Each constructor sets only one, leaving the other
 * null, and neither can be reassigned from outside.
 */
using SynchroStudioCore.Synchro.Models.HCM.HCM7th.Structs;

namespace SynchroStudioCore.Synchro.Models.HCM.HCM7th.Pointers
{
	public class HCM7th_AWSC_TWSC_DataPtrs
	{
		public HCM7th_InStructPtrAWSC PointerAWSC { get; private set; }
		public HCM7th_InStructPtrTWSC PointerTWSC { get; private set; }

		public HCM7th_AWSC_TWSC_DataPtrs(HCM7th_InStructPtrAWSC pointerAWSC)
		{
			PointerAWSC = pointerAWSC;
		}

		public HCM7th_AWSC_TWSC_DataPtrs(HCM7th_InStructPtrTWSC pointerTWSC)
		{
			PointerTWSC = pointerTWSC;
		}
	}
}
