using SynchroStudioCore.Common.SupportClasses;

namespace SynchroStudioCore.Synchro.Structs
{
	public struct TDrawInfo
	{
		public bool bVisible;
		public LineInfoF li;		// where to draw label
        /// <summary>
        /// pts is a heap array that is null by default, and copying the struct shares it between
        /// copies.
        /// </summary>
        public PointInfoF[] pts;
		public int frntSta;
		public int bkSta;
		public int color;			// design color to draw
        public int id;				// if child id (e.g. pt), is different from above
        public bool bLeft;			// left hand side of line?
        public bool bRight;		// right hand side of line?
        public bool bBreak;		// is the side a break?
	}
}
