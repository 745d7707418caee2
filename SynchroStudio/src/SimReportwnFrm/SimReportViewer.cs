/*
 * Exposes two static read-only integer limits on an otherwise empty class.
 */
namespace SimReportwnFrm
{
	public class SimReportwnFrmUnit
	{
		public static readonly System.Int32 maxArt = 29;

		public static readonly System.Int32 maxFiles = 200;

		public SimReportwnFrmUnit()
		{
		}
	}
}
