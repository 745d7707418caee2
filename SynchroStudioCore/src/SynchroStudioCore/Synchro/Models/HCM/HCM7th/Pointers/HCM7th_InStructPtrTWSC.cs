/*
 * Reference holder for a TWSC input value. The implicit conversion returns Value and throws
 * NullReferenceException on a null holder.
 */
using SynchroStudioCore.Synchro.Models.HCM.HCM7th.Structs;

namespace SynchroStudioCore.Synchro.Models.HCM.HCM7th.Pointers
{
	public class HCM7th_InStructPtrTWSC
	{
		public HCM7th_TWSC_IN Value;

		public static implicit operator HCM7th_TWSC_IN(HCM7th_InStructPtrTWSC pointer)
        {
			return pointer.Value;
        }

	}
}
