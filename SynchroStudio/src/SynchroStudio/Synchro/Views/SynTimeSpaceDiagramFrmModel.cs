/*
 * Supplies brushes for the time-space diagram plus a static four-slot array of green flow
 * patterns. The brushes are loaded once from a shared colour resource dictionary, and their
 * private setters mean only the static constructor assigns them.
 */
using SynchroStudio.Synchro.Models;
using SynchroStudioCore.Synchro;
using SynchroStudioCore.Synchro.Models;
using System;
using System.Windows;
using System.Windows.Media;

namespace SynchroStudio.Synchro.Views
{
	public class SynTimeSpaceDiagramFrmModel
	{
        #region Variables
        public static Brush TimeSpaceOddColumnBrush { get; private set; }
        public static Brush TimeSpaceEvenColumnBrush { get; private set; }
        public static Brush LightBorderBrush { get; private set; }
        public static Brush DarkBorderBrush { get; private set; }
        public static Brush ArrowsBrush { get; private set; }
        #endregion
        #region Delegates
        #endregion
        #region Interfaces
        #endregion
        #region Contructors, Destructors, and Cleaners
        /// <summary>
        /// Runs once, before first use of any static member; if a key holds something other than a
        /// Brush, the cast throws and the type fails to initialize.
        /// </summary>
        static SynTimeSpaceDiagramFrmModel()
        {
            var rd = new ResourceDictionary()
            {
                Source = new Uri("/SynchroStudio;component/Common/UI/Styles/SynchroColors.xaml", UriKind.Relative)
            };
            TimeSpaceOddColumnBrush = (Brush)rd["TimeSpaceOddColumnColor"];
            TimeSpaceEvenColumnBrush = (Brush)rd["TimeSpaceEvenColumnColor"];
            // Resource keys do not match the property names: the light border takes the mid-gray
            // text colour and the arrows take the dark border colour.
            LightBorderBrush = (Brush)rd["MidGrayTextColor"];
            DarkBorderBrush = (Brush)rd["DarkGrayTextColor"];
            ArrowsBrush = (Brush)rd["SynchroDarkBorderColor"];
        }
        public SynTimeSpaceDiagramFrmModel()
		{
		}
        #endregion
        #region Properties
        /// <summary>
        /// Fixed length of four; the elements start at their default value.
        /// </summary>
        public static SynGreenFlowPattern[] grns { get; set; } = new SynGreenFlowPattern[4];
		#endregion
		#region Methods
		#endregion
	}
}
