/*
 * Shows one grid column per lane across every approach of the AWSC node that the parent form
 * selects. The parent calls SetLocalI with the node id and its HCMInPtrAWSC, then calls
 * UpdateData. UpdateData rebuilds the columns from that pointer, recalculates the node and binds
 * the grid. Grid edits go to DataChanged, which only recalculates the node and runs the network
 * integrity check.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Linq;
using SynchroStudio.Common.UI.Controls;
using SynchroStudio.Synchro.ViewModels;
using SynchroStudio.Synchro.ViewModels.HCM7TH;
using SynchroStudio.Common.SupportClasses;
using SynchroStudioCore.Common.SupportClasses;
using log4net;
using SynchroStudioCore.Synchro.Models.HCM.HCM7th.Pointers;

namespace SynchroStudio.Synchro.Views.HCM7TH
{
	/// <summary>
	/// Interaction logic for HCM7thAWSCLaneForm.xaml
	/// </summary>
	public partial class HCM7thAWSCLaneForm : PropertyForm
	{

    #region Properties

    /// <summary>
    /// Set only through SetLocalI; SetupColumnsLane reads its Value, so calling UpdateData before
    /// SetLocalI fails inside the try block.
    /// </summary>
    public HCM7th_InStructPtrAWSC HCMInPtrAWSC { get; private set; }

    #endregion Properties

    #region Constructors

    public HCM7thAWSCLaneForm()
		{
			InitializeComponent();
		}

		#endregion Constructors

		#region Methods

		#region Event Methods
		public void FormCreate(object Sender, EventArgs e)
		{
      base.FormCreate(Sender, e);

			PropertyFormViewModel = new SynchroGridPropViewModel<HCM7thAWSCLaneViewModel, PropFormGroupViewModel>(this, DataChanged);
      PropFormProject = (SynchroStudioCore.Synchro.SynProject)SynchroDesktopSession.ProjectModel.CurrentProject;
			PropertyFormViewModel.SetupColumnsFormType = eChildWindow.HCM7thForm;
			SetupGrid(PropertyGrid, false);

			// A node id of 0 keeps SaveData and DataChanged inactive until SetLocalI provides a
			// node.
			PropFormNodeId = 0;
			PropFormApproachId = 0;
		}

		public void PropEnterGrid(object Sender)
		{
			SaveData();
		}

		public void CloseBoxClick(object Sender, RoutedEventArgs e)
		{
			SynMainFrmModel.frmSynchroMain.OpenMapView();
		}

		public void SB4Click(object Sender)
		{
			int d = 0;

      // Takes index 2 of the sender's name in the same way as the parent form, so a name shorter
      // than three characters throws.
      d = GrapHelpUnitUnit.dVal(((Control)Sender).Name[2].ToString());
      GotoD(d);
		}

    public override string SetNodeApproachProject(int node_id, int approach_id, SynchroStudioCore.Synchro.SynProject project)
    {
      // Does not call base, so the node and approach passed here are ignored; this form gets its
      // node id only from SetLocalI.
      return string.Empty;
    }

    public override void SaveData()
    {

      if (PropFormNodeId == 0)
        return;

      base.SaveData();
    }

    public override void FormKeyDown(object Sender, KeyEventArgs e)
		{
		}

    public void SetLocalI(int i, HCM7th_InStructPtrAWSC hcmPtr)
    {
      PropFormNodeId = i;
      HCMInPtrAWSC = hcmPtr;
      // Existing rows are updated here, and rows filled later in SetupColumnsLane get the pointer
      // again.
      foreach (var item in PropertyFormViewModel.ItemsSource.Cast<HCM7thAWSCLaneViewModel>())
      {
        item.HCMInPtrAWSC = HCMInPtrAWSC;
      }
    }

    #endregion Event Methods

    #region Utility Methods
    public override void UpdateData()
    {
      try
      {
        SetupColumnsLane();
        DataChanged(this, null);

        PropertyGrid.ItemsSource = PropertyFormViewModel.ItemsSource;
        PropertyGrid.GroupItemsSource = PropertyFormViewModel.GroupItemsSource;
        PropertyFormViewModel.Refresh();
        PropertyGrid.RefreshCellStyles();
      }
      catch (Exception e)
      {
        CommonExceptions.PrepareAndRaiseException(SynchroDesktopSession.ProjectModel, e.Message, "HCM7thAWSCLaneForm.UpdateData", TExceptionLevel.elError, "Main");
      }
    }

    private void SetupColumnsLane()
    {
      // Column indexes run on across approaches; for example, approaches with 2 and 3 lanes fill
      // indexes 0 to 4.
      var numApproaches = HCMInPtrAWSC.Value.IntersectionInformation.numberOfApproaches;
      string approachname;
      int currentVisibleIndex = 0;
      for (int app = 0; app <= numApproaches - 1; app++)
      {
        approachname = HCMInPtrAWSC.Value.IntersectionInformation.approachesAtIntersection[app].recordName.SbyteArrayToString();
        var numLanes = HCMInPtrAWSC.Value.IntersectionInformation.approachesAtIntersection[app].numberOfLanes;
        for (int ln = 0; ln <= numLanes - 1; ln++)
        {
          // The header is the approach record name, then "Ln", then the lane number counted from
          // 1, while IntersectionLaneId stores the lane index counted from 0.
          PropertyFormViewModel.SetupColumn(currentVisibleIndex, ((SynchroStudioCore.Models.V12.Core.CoreNetwork)PropFormProject.ActiveNetwork).NetNode(PropFormNodeId), app, DirectionEnum.LN_NONE, $"{approachname}Ln{Convert.ToString(ln + 1)}", 0);
          ((PropertyFormViewModel.ItemsSource[currentVisibleIndex] as HCM7thAWSCLaneViewModel)).HCMInPtrAWSC = HCMInPtrAWSC;
          ((PropertyFormViewModel.ItemsSource[currentVisibleIndex] as HCM7thAWSCLaneViewModel)).IntersectionLaneId = ln;
          currentVisibleIndex++;
        }
      }
      // Passes the number of columns filled, so columns past that count are handled as unused.
      PropertyFormViewModel.RemoveUnusedColumns(currentVisibleIndex, 0);
    }

		public override void DataChanged(object sender, PropertyChangedEventArgs e)
		{
			if (PropFormNodeId == 0)
				return;

			// Clears the error flag before recalculating natural cycles and MOEs for this node
			// only.
			PropFormError = false;
			PropFormProject.ActiveNetwork.CalcNatCycs(PropFormNodeId);
      ((SynchroStudioCore.Models.V12.Core.CoreNetwork)PropFormProject.ActiveNetwork).CalcNetMOEs(PropFormNodeId);
			SynchroDesktopSession.ProjectModel.TIAIntegrityThreadModel.TIAIntegrityCheck(PropFormProject.ActiveNetwork);
		}
    protected override eChildWindow PropFormType()
		{
			return eChildWindow.cwHCM7thAWSCLaneForm;
		}
    #endregion Utility Methods

    #endregion Methods
  }
}
