/*
 * Reference holder for an AWSC input value. The implicit conversion returns Value and throws
 * NullReferenceException on a null holder.
 */
using SynchroStudioCore.Synchro.Models.HCM.HCM7th.Structs;

namespace SynchroStudioCore.Synchro.Models.HCM.HCM7th.Pointers
{
	public class HCM7th_InStructPtrAWSC
	{
		public HCM7th_AWSC_IN Value;
		public static implicit operator HCM7th_AWSC_IN(HCM7th_InStructPtrAWSC pointer)
        {
			return pointer.Value;
		}

	}
}
