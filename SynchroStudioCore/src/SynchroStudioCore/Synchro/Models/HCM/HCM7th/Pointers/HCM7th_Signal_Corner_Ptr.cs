/*
 * Reference holder for a signal corner value. The implicit conversion returns Value and throws
 * NullReferenceException on a null holder.
 */
using SynchroStudioCore.Synchro.Models.HCM.HCM7th.Structs;

namespace SynchroStudioCore.Synchro.Models.HCM.HCM7th.Pointers
{
	public class HCM7th_Signal_Corner_Ptr
	{
		public HCM7th_Signal_Corner Value;

		public static implicit operator HCM7th_Signal_Corner(HCM7th_Signal_Corner_Ptr  pointer)
        {
			return pointer.Value;
        }
	}
}
