/*
 * Holds three ints saved together: p, an end offset and a ring.
 */
namespace SynchroStudioCore.Synchro.Structs
{
	public struct spSaveInfo
	{
		public int p;
		public int EndOffset;
		public int ring;
	}
}
