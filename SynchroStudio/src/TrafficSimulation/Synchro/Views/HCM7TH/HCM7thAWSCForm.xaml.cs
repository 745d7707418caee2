/*
 * Shows the AWSC property grid for one node and hosts two child forms: a node form and a lane
 * form. FormCreate builds the grid view model and places the children in their containers.
 * SetNodeApproachProject shows or hides both children depending on whether an approach is
 * selected. DataChanged refreshes the node form, hands its HCMInPtrAWSC to the lane form, then
 * recalculates the node and runs the integrity check. UpdateData builds the grid columns and
 * copies that pointer into every row before binding the grid.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using SynchroStudio.Common.UI.Controls;
using SynchroStudio.Common.SupportClasses;
using SynchroStudio.Synchro.ViewModels;
using SynchroStudio.Synchro.ViewModels.HCM7TH;
using SynchroStudioCore.Common.SupportClasses;
using log4net;

namespace SynchroStudio.Synchro.Views.HCM7TH
{
	/// <summary>
	/// Interaction logic for HCM7thAWSCForm.xaml
	/// </summary>
	public partial class HCM7thAWSCForm : PropertyForm
	{

		#region Fields

		#region UI Fields

		internal HCM7thAWSCNodeForm mHCM7thAWSCNodeForm;
    protected HCM7thAWSCLaneForm mHCM7thAWSCLaneForm;

		#endregion UI Fields

		#endregion Fields

		#region Constructors

		public HCM7thAWSCForm()
		{
			InitializeComponent();
		}

		#endregion Constructors

		#region Methods

		#region Event Methods

		public void CloseBoxClick(object Sender, RoutedEventArgs e)
		{
			SynMainFrmModel.frmSynchroMain.OpenMapView();
		}

		public void FormCreate(object Sender, EventArgs e)
		{
			base.FormCreate(Sender, e);
			
			// DataChanged is given to the view model as its callback, so edits in the grid run the
			// same refresh and recalculation path as UpdateData.
			PropertyFormViewModel = new SynchroGridPropViewModel<HCM7thAWSCViewModel, PropFormGroupViewModel>(this, DataChanged);
			PropFormProject = (SynchroStudioCore.Synchro.SynProject)SynchroDesktopSession.ProjectModel.CurrentProject;
			PropertyFormViewModel.SetupColumnsFormType = eChildWindow.HCM7thForm;

			// DataChanged, UpdateData and SaveData use this child form without a null check, so
			// they must not run before FormCreate.
			mHCM7thAWSCNodeForm = new HCM7thAWSCNodeForm();
			mHCM7thAWSCNodeForm.SetOwnerForm(this, ChildFormContainer1);
			mHCM7thAWSCNodeForm.HorizontalAlignment = HorizontalAlignment.Left;			
			mHCM7thAWSCNodeForm.Focus();

      mHCM7thAWSCLaneForm = new HCM7thAWSCLaneForm();
      mHCM7thAWSCLaneForm.SetOwnerForm(this, ChildFormContainer2);
      mHCM7thAWSCLaneForm.VerticalAlignment = VerticalAlignment.Bottom;
      // Clears the left and top margins and keeps the existing right and bottom margins.
      mHCM7thAWSCLaneForm.Margin = new Thickness(0, 0, mHCM7thAWSCLaneForm.Margin.Right, mHCM7thAWSCLaneForm.Margin.Bottom);      
      mHCM7thAWSCLaneForm.Focus();

			// A node id of 0 means no node is loaded; SaveData, DataChanged and UpdateData all
			// return early while it stays 0.
			PropFormNodeId = 0;
			PropFormApproachId = 0;

			SetupGrid(PropertyGrid, true);
		}

		public void PropEnterGrid(object Sender)
		{
			SaveData();
		}

		public void SB4Click(object Sender, RoutedEventArgs e)
		{
			int d;

			// Index 2 of the sender's name is converted with dVal; for example, a control named
			// "SB4" gives the string "4". A name shorter than three characters throws here.
			d = GrapHelpUnitUnit.dVal(((Control)Sender).Name[2].ToString());
			GotoD(d);
		}

		/// <summary>
		/// The body is empty and does not call base, so the base key handling does not run for this
		/// form.
		/// </summary>
		public override void FormKeyDown(object Sender, KeyEventArgs e)
		{
		}

		#endregion Event Methods

		#region Utility Methods

		public override void SaveData()
		{

			if (PropFormNodeId == 0)
				return;

			base.SaveData();
			// The node form is visible only when SetNodeApproachProject last received an
			// approach_id of 0 or less, so only then are its edits saved.
			if (mHCM7thAWSCNodeForm.Visibility == Visibility.Visible)
				mHCM7thAWSCNodeForm.SaveData();
		}

    public override string SetNodeApproachProject(int node_id, int approach_id, SynchroStudioCore.Synchro.SynProject project)
    {
      string result = string.Empty;
      // Any positive approach id hides both child forms; an id of 0 or a negative id shows them.
      if (approach_id > 0)
      {
        mHCM7thAWSCNodeForm.Visibility = Visibility.Collapsed;
        mHCM7thAWSCLaneForm.Visibility = Visibility.Collapsed;
      }
      else
      {
        mHCM7thAWSCNodeForm.Visibility = Visibility.Visible;
        mHCM7thAWSCLaneForm.Visibility = Visibility.Visible;
      }
      base.SetNodeApproachProject(node_id, approach_id, project);
      // The result from base is discarded and an empty string is always returned.
      return result;
    }

		protected SynchroGrid GetPropSheet()
		{
			return PropertyGrid;
		}

		protected override eChildWindow PropFormType()
		{
			return eChildWindow.cwHCM7thAWSCForm;
		}

		public override void DataChanged(object sender, PropertyChangedEventArgs e)
		{
			if (PropFormNodeId == 0)
				return;

			// The node form must be refreshed first, so that its HCMInPtrAWSC is current before it
			// is handed to the lane form.
			mHCM7thAWSCNodeForm.SetLocalI(PropFormNodeId);
			mHCM7thAWSCNodeForm.UpdateDataAWSC();
			mHCM7thAWSCLaneForm.SetLocalI(PropFormNodeId, mHCM7thAWSCNodeForm.HCMInPtrAWSC);
      mHCM7thAWSCLaneForm.UpdateData();
			PropFormError = false;
			// Natural cycles and MOEs are recalculated for this node only, but the integrity check
			// that follows covers the whole active network.
			PropFormProject.ActiveNetwork.CalcNatCycs(PropFormNodeId);
			((SynchroStudioCore.Models.V12.Core.CoreNetwork)PropFormProject.ActiveNetwork).CalcNetMOEs(PropFormNodeId);
			SynchroDesktopSession.ProjectModel.TIAIntegrityThreadModel.TIAIntegrityCheck(PropFormProject.ActiveNetwork);
		}

		public override void UpdateData()
		{
			if (PropFormNodeId == 0)
				return;

			var CurrentNode = ((SynchroStudioCore.Models.V12.Core.CoreNetwork)PropFormProject.ActiveNetwork).NetNode(PropFormNodeId);

			try
			{					
				PropertyFormViewModel.SetupColumns(CurrentNode);
				// Every row gets the node form's pointer, so grid cells read the same structure
				// that the child forms use.
				foreach (var item in PropertyFormViewModel.ItemsSource.Cast<HCM7thAWSCViewModel>())
				{
					item.HCMInPtrAWSC = mHCM7thAWSCNodeForm.HCMInPtrAWSC;
				}

				// Runs with null args so the child forms are refreshed and the recalculation is
				// done before the grid is bound.
				DataChanged(this, null);

				PropertyGrid.ItemsSource = PropertyFormViewModel.ItemsSource;
				PropertyGrid.GroupItemsSource = PropertyFormViewModel.GroupItemsSource;
				PropertyFormViewModel.Refresh();
				PropertyGrid.RefreshCellStyles();
			}
			catch(Exception e)
			{
				// Any failure in column setup, refresh or binding is passed to
				// PrepareAndRaiseException at error level, tagged with this method's name.
				CommonExceptions.PrepareAndRaiseException(SynchroDesktopSession.ProjectModel, e.Message, "HCM7thAWSCForm.UpdateData", TExceptionLevel.elError, "Main");
			}
		}

		#endregion Utility Methods

		#endregion Methods
	}
}
