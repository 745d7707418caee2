/*
 * Keeps one shared map window, created when the class first initializes, and two read-only default
 * points.
 */
using SynchroStudio.Synchro.Views;
using SynchroStudioCore.Common.SupportClasses;

namespace SynchroStudio.Synchro
{
	public class SynMapFrmModel
	{

		public static SynMapFrm gMapWnd { get; set; } = new SynMapFrm();
		public static readonly PointInfo ptZero;
		public static readonly PointInfo zeroPt;

	}
}
