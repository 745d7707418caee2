/*
 * Holds two shared read-only integer constants, 16 and 32, on a class with an empty constructor,
 * so other code can read them by class name.
 */
using System.Windows;
using System.Windows.Forms;
using DevExpress.Xpf.Grid;
using SynchroStudioCore.Synchro;
using SynchroStudioCore.Synchro.Support;
using SynchroStudio.Properties;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Synchro.Constants;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudio.Synchro.ViewModels;
using SynchroStudio.Utilities;

namespace SynchroStudio.Synchro.Views
{
	public class SynOverlapFrmUnit
	{
		public SynOverlapFrmUnit()
		{
		}

		public static readonly int OVERLAP_COLUMN_NUMBER = 16;
		public static readonly int VC_ROWS_NUMBER = 32;
	}
}
