namespace SynchroStudio.Synchro.Views
{
	using SynchroStudioCore.Models.V12.Core;

	/// <summary>
	///  SynBingRegionFrm class helper
	/// </summary>
	public class SynBingRegionFrmUnit
	{
		#region Constant

		/// <summary>
		/// Full screen height compensation constant
		/// </summary>
		public static readonly int gHeightAddition = 52;

		#endregion

		#region Variables

		/// <summary>
		/// Gets or sets Set internal window handle
		/// </summary>
		public static SynBingRegionFrm frmBingRegion { get; set; }

		/// <summary>
		/// Gets or sets Set network to use
		/// </summary>
		public static CoreNetwork Net { get; set; }

		#endregion
	}
}
