/*
 * Supplies shared time-space diagram state: a four-slot green-flow pattern array and five brushes
 * read once from the application's colour resource dictionary.
 */
using SynchroStudio.GuiUtilities.Utilities;
using SynchroStudioCore;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace SynchroStudio.Synchro
{
	public class SynTimeSpaceDiagramFrmModel
	{
		/// <summary>
		/// Fixed at four slots; the array starts with default entries and callers fill the slots.
		/// </summary>
		public static SynchroStudioCore.Synchro.SynGreenFlowPattern[] grns { get; set; } = new SynchroStudioCore.Synchro.SynGreenFlowPattern[4];


		public static System.Windows.Media.Brush TimeSpaceOddColumnBrush { get; private set; }
		public static System.Windows.Media.Brush TimeSpaceEvenColumnBrush { get; private set; }
		public static System.Windows.Media.Brush LightBorderBrush { get; private set; }
		public static System.Windows.Media.Brush DarkBorderBrush { get; private set; }
		public static System.Windows.Media.Brush ArrowsBrush { get; private set; }

		/// <summary>
		/// Runs once, before the first use of any static member; the brushes have private setters,
		/// so this is the only place they are set.
		/// </summary>
		static SynTimeSpaceDiagramFrmModel()
		{
			ResourceDictionary dict = new ResourceDictionary
			{
				Source = new Uri("/SynchroStudio;component/Common/UI/Styles/SynchroColors.xaml", UriKind.Relative)
			};
			TimeSpaceOddColumnBrush = (System.Windows.Media.Brush)dict["TimeSpaceOddColumnColor"];
			TimeSpaceEvenColumnBrush = (System.Windows.Media.Brush)dict["TimeSpaceEvenColumnColor"];
			LightBorderBrush = (System.Windows.Media.Brush)dict["MidGrayTextColor"];
			DarkBorderBrush = (System.Windows.Media.Brush)dict["DarkGrayTextColor"];
			ArrowsBrush = (System.Windows.Media.Brush)dict["SynchroDarkBorderColor"];
		}

	}
}
