/*
 * Lays out a property grid of lane columns for a two-way stop-controlled intersection from an HCM
 * 7th input structure, and recalculates the node whenever grid data changes. FormCreate builds the
 * view model and grid with node id 0, which keeps SaveData and DataChanged inert. SetLocalI then
 * supplies the node id and the input pointer that the lane view models share. UpdateData rebuilds
 * the columns from that pointer, recalculates, and rebinds the grid, so SetLocalI must run before
 * it or the pointer is null.
 */
using DevExpress.Xpf.Grid;
using SynchroStudio.Common.SupportClasses;
using SynchroStudio.Common.UI.Controls;
using SynchroStudio.Synchro.ViewModels;
using SynchroStudio.Synchro.ViewModels.HCM7TH;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro;
using SynchroStudioCore.Synchro.Models.HCM.HCM7th.Pointers;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace SynchroStudio.Synchro.Views.HCM7TH
{
	public partial class HCM7thTWSCLaneForm : SynchroStudio.Synchro.Views.PropertyForm
	{
		/// <summary>
		/// Input structure read by SetupColumnsLane and handed to each lane view model; it is set
		/// only through SetLocalI.
		/// </summary>
		public HCM7th_InStructPtrTWSC HCMInPtrTWSC { get; private set; }

		public HCM7thTWSCLaneForm()
		{
			InitializeComponent();
		}

		public void FormCreate(Object Sender, EventArgs e)
		{
			base.FormCreate(Sender, e);
			// DataChanged is passed as the callback the view model raises on edits, which reruns
			// the node calculations.
			PropertyFormViewModel = new SynchroGridPropViewModel<HCM7thTWSCLaneViewModel, PropFormGroupViewModel>(this, DataChanged);
			this.PropFormProject = (SynProject)SynchroDesktopSession.ProjectModel.CurrentProject;
			PropertyFormViewModel.SetupColumnsFormType = eChildWindow.cwHCM7thTWSCLaneForm;
			SetupGrid(PropertyGrid, false);
			// A node id of 0 means no node is loaded yet: SaveData and DataChanged return early
			// until SetLocalI sets a real id.
			PropFormNodeId = 0;
			PropFormApproachId = 0;
		}

		public void PropEnterGrid(Object Sender)
		{
			SaveData();
		}

		public void CloseBoxClick(Object Sender, System.Windows.RoutedEventArgs e)
		{
			SynMainFrmModel.frmSynchroMain.OpenMapView();
		}

		public void SB4Click(Object Sender)
		{
			// Uses the third character of the clicked control's name as the argument to dVal, so
			// this handler depends on how its sender controls are named.
			this.GotoD(GrapHelpUnitUnit.dVal(((Control)Sender).Name[2].ToString()));
		}

		public override string SetNodeApproachProject(int node_id, int approach_id, SynProject project)
		{
			// Returns an empty string without calling the base, so a selection passed through this
			// method loads nothing; in this class the node id is set only by SetLocalI.
			return string.Empty;
		}

		public override void SaveData()
		{
			if (PropFormNodeId == 0)
			{
				return;
			}
			base.SaveData();
		}

		public override void FormKeyDown(Object Sender, KeyEventArgs e)
		{
		}

		/// <summary>
		/// Stores the node id and pointer, then pushes the pointer into the view models already in
		/// the items source; columns created later get it in SetupColumnsLane.
		/// </summary>
		public void SetLocalI(int i, HCM7th_InStructPtrTWSC hcmPtr)
		{
			PropFormNodeId = i;
			HCMInPtrTWSC = hcmPtr;
			foreach(HCM7thTWSCLaneViewModel item in PropertyFormViewModel.ItemsSource.Cast<HCM7thTWSCLaneViewModel>())
			{
				item.HCMInPtrTWSC = HCMInPtrTWSC;
			}
		}

		public override void UpdateData()
		{
			try
			{
				// Columns are rebuilt before recalculation and binding so the grid shows one
				// column per current movement or lane.
				SetupColumnsLane();
				this.DataChanged(this, null);
				PropertyGrid.ItemsSource = PropertyFormViewModel.ItemsSource;
				PropertyGrid.GroupItemsSource = PropertyFormViewModel.GroupItemsSource;
				PropertyFormViewModel.Refresh();
				PropertyGrid.RefreshCellStyles();
			}
			catch(Exception ex)
			{
                // Any failure while rebuilding or binding is reported at critical level rather
                // than passed to the caller.
                CommonExceptions.PrepareAndRaiseException(SynchroDesktopSession.ProjectModel, ex.Message, "HCM7thTWSCLaneForm.UpdateData", TExceptionLevel.elCritical, "Main");
			}
		}

		/// <summary>
		/// Walks the approaches in order and matches each one by record name against the two major
		/// and two minor approach records. The four checks are separate ifs, so a name that matches
		/// several records adds columns from each. n is the running column index across all
		/// approaches, which keeps the columns contiguous, and anything past n is removed at the
		/// end.
		/// </summary>
		private void SetupColumnsLane()
		{
			int i;
			int j = HCMInPtrTWSC.Value.IntersectionInformation.numberOfApproaches;
			int m;
			int n = 0;
			int lastApproach = j - 1;
			for(int h = 0; h <= lastApproach; h++)
			{
				string str = DelphiFunctions.SbyteArrayToString(HCMInPtrTWSC.Value.IntersectionInformation.approachesAtIntersection[h].recordName);
				if(str == DelphiFunctions.SbyteArrayToString(HCMInPtrTWSC.Value.IntersectionInformation.majorApproach1.recordName))
				{
					m = HCMInPtrTWSC.Value.IntersectionInformation.majorApproach1.numberOfMovements;
					// Once a movement whose third name byte is 85 is seen, bIsTurn stays true for
					// the rest of this approach, and later movements get id v instead of v+1. For
					// example, with movements 0, 1 and 2 where 0 matches and has no lanes, 0 is
					// skipped and 1 and 2 get ids 1 and 2; with no match at all they would get 1,
					// 2 and 3.
					bool bIsTurn = false;
					int lastMovement = m - 1;
					for(int v = 0; v <= lastMovement; v++)
					{
						if(HCMInPtrTWSC.Value.IntersectionInformation.majorApproach1.movementsAtIntersection[v].recordName[2] == 85)
						{
							bIsTurn = true;
							if(HCMInPtrTWSC.Value.IntersectionInformation.majorApproach1.movementsAtIntersection[v].numberOfLanes <= 0)
							{
								continue;
							}
						}
						string utrnMvmt = DelphiFunctions.SbyteArrayToString(HCMInPtrTWSC.Value.IntersectionInformation.majorApproach1.movementsAtIntersection[v].recordName);
						PropertyFormViewModel.SetupColumn(n, ((CoreNetwork)this.PropFormProject.ActiveNetwork).NetNode(PropFormNodeId), h, DirectionEnum.LN_NONE, utrnMvmt, 0);
						((this.PropertyFormViewModel.ItemsSource[n] as HCM7thTWSCLaneViewModel)).HCMInPtrTWSC = HCMInPtrTWSC;
						((this.PropertyFormViewModel.ItemsSource[n] as HCM7thTWSCLaneViewModel)).IntersectionLaneId = v + (!bIsTurn ? 1 : 0);
						n += 1;
					}
				}
				if(str == DelphiFunctions.SbyteArrayToString(HCMInPtrTWSC.Value.IntersectionInformation.majorApproach2.recordName))
				{
					m = HCMInPtrTWSC.Value.IntersectionInformation.majorApproach2.numberOfMovements;
					bool bIsTurn = false;
					int lastMovement = m - 1;
					for(int v = 0; v <= lastMovement; v++)
					{
						if(HCMInPtrTWSC.Value.IntersectionInformation.majorApproach2.movementsAtIntersection[v].recordName[2] == 85)
						{
							bIsTurn = true;
							if(HCMInPtrTWSC.Value.IntersectionInformation.majorApproach2.movementsAtIntersection[v].numberOfLanes <= 0)
							{
								continue;
							}
						}
						string utrnMvmt = DelphiFunctions.SbyteArrayToString(HCMInPtrTWSC.Value.IntersectionInformation.majorApproach2.movementsAtIntersection[v].recordName);
						PropertyFormViewModel.SetupColumn(n, ((CoreNetwork)this.PropFormProject.ActiveNetwork).NetNode(PropFormNodeId), h, DirectionEnum.LN_NONE, utrnMvmt, 0);
						((this.PropertyFormViewModel.ItemsSource[n] as HCM7thTWSCLaneViewModel)).HCMInPtrTWSC = HCMInPtrTWSC;
						((this.PropertyFormViewModel.ItemsSource[n] as HCM7thTWSCLaneViewModel)).IntersectionLaneId = v + (!bIsTurn ? 1 : 0);
						n += 1;
					}
				}
				if(str == DelphiFunctions.SbyteArrayToString(HCMInPtrTWSC.Value.IntersectionInformation.minorApproach1.recordName))
				{
					// Minor approaches get one column per lane rather than one per movement,
					// labelled with the approach name plus a 1-based lane number and given a
					// 0-based lane id; two lanes on approach "X" give "XLn1" with id 0 and "XLn2"
					// with id 1.
					m = HCMInPtrTWSC.Value.IntersectionInformation.minorApproach1.numberOfLanes;
					for(i = 0; i <= m - 1; i++)
					{
						PropertyFormViewModel.SetupColumn(n, ((CoreNetwork)this.PropFormProject.ActiveNetwork).NetNode(PropFormNodeId), h, DirectionEnum.LN_NONE, str + "Ln" + Convert.ToString(i + 1), 0);
						((this.PropertyFormViewModel.ItemsSource[n] as HCM7thTWSCLaneViewModel)).HCMInPtrTWSC = HCMInPtrTWSC;
						((this.PropertyFormViewModel.ItemsSource[n] as HCM7thTWSCLaneViewModel)).IntersectionLaneId = i;
						n += 1;
					}
				}
				if(str == DelphiFunctions.SbyteArrayToString(HCMInPtrTWSC.Value.IntersectionInformation.minorApproach2.recordName))
				{
					m = HCMInPtrTWSC.Value.IntersectionInformation.minorApproach2.numberOfLanes;
					for(i = 0; i <= m - 1; i++)
					{
						PropertyFormViewModel.SetupColumn(n, ((CoreNetwork)this.PropFormProject.ActiveNetwork).NetNode(PropFormNodeId), h, DirectionEnum.LN_NONE, str + "Ln" + Convert.ToString(i + 1), 0);
						((this.PropertyFormViewModel.ItemsSource[n] as HCM7thTWSCLaneViewModel)).HCMInPtrTWSC = HCMInPtrTWSC;
						((this.PropertyFormViewModel.ItemsSource[n] as HCM7thTWSCLaneViewModel)).IntersectionLaneId = i;
						n += 1;
					}
				}
			}
			// Drops columns left over from an earlier layout that had more lanes.
			this.PropertyFormViewModel.RemoveUnusedColumns(n, 0);
		}

		public override void DataChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			if (PropFormNodeId == 0)
			{
				return;
			}
			PropFormError = false;
			// Natural cycles are recalculated before CalcNetMOEs for the same node, then the
			// integrity check runs on the updated network.
			PropFormProject.ActiveNetwork.CalcNatCycs(PropFormNodeId);
			((CoreNetwork)this.PropFormProject.ActiveNetwork).CalcNetMOEs(PropFormNodeId);
            SynchroDesktopSession.ProjectModel.TIAIntegrityThreadModel.TIAIntegrityCheck(PropFormProject.ActiveNetwork);
        }

		protected SynchroGrid GetPropSheet()
		{
			return this.PropertyGrid;
		}

		protected override eChildWindow PropFormType()
		{
			return eChildWindow.cwHCM7thTWSCLaneForm;
		}
	}
}
