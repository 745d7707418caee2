/*
 * Drives the roundabout property form for one network node. It builds a grid with three columns
 * per existing approach (left lane, right lane, bypass lane) and hosts a child node form whose
 * roundabout model every column's view model shares. FormCreate must run first, because it creates
 * the view model, the combo values and the child form. SetNodeApproachProject then binds a node,
 * and until then the node id stays 0 and saving or recalculating does nothing. Edits reach
 * DataChanged, which recalculates the legs, and UpdateData pushes the view model back into the
 * grid and the child form.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using SynchroStudio.Common.SupportClasses;
using SynchroStudio.Common.UI.Controls.SynchroGridRows;
using SynchroStudio.Graphics;
using SynchroStudio.Synchro.ViewModels;
using SynchroStudio.Synchro.ViewModels.HCM2010;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro;
using SynchroStudioCore.Synchro.Models.HCM;
using SynchroStudioPresentation;

namespace SynchroStudio.Synchro.Views.HCM2010;

public partial class HCM2010RoundaboutForm : PropertyForm
{
	public const int VC_RATIO_ROW_INDEX = 23;

	public const int DELAY_ROW_INDEX = 24;

	public const int LOS_ROW_INDEX = 25;

	internal bool bMetric;

	/// <summary>
	/// Child form whose HCM2010Roundabout model is also assigned to each grid column in
	/// SetNodeApproachProject, so both views edit the same roundabout.
	/// </summary>
	public HCM2010RoundaboutNodeForm mHCM2010RoundaboutNodeForm;

	public HCM2010RoundaboutForm()
	{
		InitializeComponent();
	}

	public void CloseBoxClick(object Sender, RoutedEventArgs e)
	{
		SynMainFrmModel.frmSynchroMain.OpenMapView();
	}

	public void FormCreate(object Sender, EventArgs e)
	{
		base.FormCreate(Sender, e);
		// Passing DataChanged as the callback makes every edited property trigger a leg
		// recalculation.
		PropertyFormViewModel = new SynchroGridPropViewModel<HCM2010RoundaboutViewModel, PropFormGroupViewModel>(this, DataChanged);
		PropFormProject = (SynProject)(object)SynchroDesktopSession.ProjectModel.CurrentProject;
		// Node id 0 means no node is bound; SaveData and DataChanged skip all work until
		// SetNodeApproachProject sets a real id.
		PropFormNodeId = 0;
		PropFormApproachId = 0;
		// Appends the channelized right-turn choices in the order none, yield, free, each pairing
		// its display name from the names table with its value.
		ArrayList arrayList = base.Resources["RightTurnChannelizedComboValues"] as ArrayList;
		arrayList.Add(new ComboBoxStringItem
		{
			Name = GrapHelpUnitUnit.RT_CHANNELIZED_NAMES[GrapHelpUnitUnit.RT_CHANNELIZED_NONE],
			Value = GrapHelpUnitUnit.RT_CHANNELIZED_NONE
		});
		arrayList.Add(new ComboBoxStringItem
		{
			Name = GrapHelpUnitUnit.RT_CHANNELIZED_NAMES[GrapHelpUnitUnit.RT_CHANNELIZED_YIELD],
			Value = GrapHelpUnitUnit.RT_CHANNELIZED_YIELD
		});
		arrayList.Add(new ComboBoxStringItem
		{
			Name = GrapHelpUnitUnit.RT_CHANNELIZED_NAMES[GrapHelpUnitUnit.RT_CHANNELIZED_FREE],
			Value = GrapHelpUnitUnit.RT_CHANNELIZED_FREE
		});
		SetupGrid(PropertyGrid, false);
		mHCM2010RoundaboutNodeForm = new HCM2010RoundaboutNodeForm();
		// Hosts the child form inside ChildFormContainer with this form as its owner.
		mHCM2010RoundaboutNodeForm.SetOwnerForm(this, ChildFormContainer);
		mHCM2010RoundaboutNodeForm.HorizontalAlignment = HorizontalAlignment.Left;
		mHCM2010RoundaboutNodeForm.Focus();
		mHCM2010RoundaboutNodeForm.Visibility = Visibility.Visible;
	}

	public void PropEnterGrid(object Sender)
	{
		SaveData();
	}

	public void SB4Click(object Sender, RoutedEventArgs e)
	{
		// The direction comes from the third character of the clicked control's name, converted
		// with dVal, so these buttons' names must carry it at index 2.
		int dir = GrapHelpUnitUnit.dVal(((Control)Sender).Name[2].ToString());
		GotoD(dir);
	}

	public override void FormKeyDown(object Sender, KeyEventArgs e)
	{
		Key key = e.Key;
		switch (key)
		{
		// Ctrl+Enter saves and consumes the key, while plain Enter is forwarded to the base as Tab
		// so it moves to the next cell.
		case Key.Return:
			if (Keyboard.Modifiers.HasFlag(ModifierKeys.Control))
			{
				SaveData();
				e.Handled = true;
				return;
			}
			key = Key.Tab;
			break;
		// F9 moves focus from the grid to the child form's sheet when the child is visible, or
		// otherwise back to the grid; the key is still forwarded to the base.
		case Key.F9:
			if (PropertyGrid.IsFocused)
			{
				if (mHCM2010RoundaboutNodeForm.Visibility == Visibility.Visible)
				{
					mHCM2010RoundaboutNodeForm.GetPropSheet().Focus();
				}
			}
			else
			{
				PropertyGrid.Focus();
			}
			break;
		}
		// The base receives a copy carrying the possibly remapped key, not the original event.
		base.FormKeyDown(Sender, new KeyEventArgs(e.KeyboardDevice, e.InputSource, e.Timestamp, key));
	}

	public override void SaveData()
	{
		// Saves the grid first, then the child form only if it is visible.
		if (PropFormNodeId != 0)
		{
			base.SaveData();
			if (mHCM2010RoundaboutNodeForm.Visibility == Visibility.Visible)
			{
				mHCM2010RoundaboutNodeForm.SaveData();
			}
		}
	}

	public override string SetNodeApproachProject(int node_id, int approach_id, SynProject project)
	{
		string result = string.Empty;
		int num = 0;
		// If the roundabout model rejects the node, the form is unbound and returns an empty
		// string without building columns or calling the base.
		if (!mHCM2010RoundaboutNodeForm.HCM2010Roundabout.SetRoundaboutNode(PropFormProject.ActiveNetwork, node_id))
		{
			SetPropFormNodeId(0);
			return result;
		}
		SetPropFormNodeId(node_id);
		// For each report column 1 to 9 whose approach exists, fills three consecutive columns, so
		// two approaches give columns 0 to 5 and leave num at 6; only the right-lane column
		// carries the approach label.
		for (int i = 1; i <= 9; i++)
		{
			int num2 = GrapHelpUnitUnit.ReportColumnApproachId(i);
			if (PropFormProject.ActiveNetwork.NetNode(PropFormNodeId).GetApproach(num2) != null)
			{
				PropertyFormViewModel.SetupColumn(num, PropFormProject.ActiveNetwork.NetNode(PropFormNodeId), num2, DirectionEnum.LN_NONE, string.Empty, -1);
				((HCM2010RoundaboutViewModel)PropertyFormViewModel.ItemsSource[num]).LaneType = HCM2010_RoundaboutLaneType.RB_LEFT_LANE;
				((HCM2010RoundaboutViewModel)PropertyFormViewModel.ItemsSource[num]).HCM2010Roundabout = mHCM2010RoundaboutNodeForm.HCM2010Roundabout;
				num++;
				PropertyFormViewModel.SetupColumn(num, PropFormProject.ActiveNetwork.NetNode(PropFormNodeId), num2, DirectionEnum.LN_NONE, GrapHelpUnitUnit.APPROACH_WORLD_POINT_LABELS[num2 - 1], -1);
				((HCM2010RoundaboutViewModel)PropertyFormViewModel.ItemsSource[num]).LaneType = HCM2010_RoundaboutLaneType.RB_RIGHT_LANE;
				((HCM2010RoundaboutViewModel)PropertyFormViewModel.ItemsSource[num]).HCM2010Roundabout = mHCM2010RoundaboutNodeForm.HCM2010Roundabout;
				num++;
				PropertyFormViewModel.SetupColumn(num, PropFormProject.ActiveNetwork.NetNode(PropFormNodeId), num2, DirectionEnum.LN_NONE, string.Empty, -1);
				((HCM2010RoundaboutViewModel)PropertyFormViewModel.ItemsSource[num]).LaneType = HCM2010_RoundaboutLaneType.RB_BYPASS_LANE;
				((HCM2010RoundaboutViewModel)PropertyFormViewModel.ItemsSource[num]).HCM2010Roundabout = mHCM2010RoundaboutNodeForm.HCM2010Roundabout;
				num++;
			}
		}
		// Removes columns at index num and beyond that a previously bound node with more
		// approaches left behind.
		PropertyFormViewModel.RemoveUnusedColumns(num, 0);
		mHCM2010RoundaboutNodeForm.SetLocalI(PropFormNodeId);
		base.SetNodeApproachProject(node_id, approach_id, project);
		return result;
	}

	protected override eChildWindow PropFormType()
	{
		return eChildWindow.cwHCM2010RoundaboutForm;
	}

	/// <summary>
	/// These style callbacks enable or disable a cell by asking the column's view model
	/// EventHandler for the lane rule.
	/// </summary>
	private void DisableIfNotRightRoundLane(object sender, SynchroGridUpdateStyleEventArgs e)
	{
		HCM2010RoundaboutViewModel hCM2010RoundaboutViewModel = e.ColumnData as HCM2010RoundaboutViewModel;
		e.IsEnabled = hCM2010RoundaboutViewModel.EventHandler.DisableIfNotRightRoundLane();
	}

	private void DisableIfNoneRoundMove(object sender, SynchroGridUpdateStyleEventArgs e)
	{
		HCM2010RoundaboutViewModel hCM2010RoundaboutViewModel = e.ColumnData as HCM2010RoundaboutViewModel;
		e.IsEnabled = hCM2010RoundaboutViewModel.EventHandler.DisableIfNoneRoundMove();
	}

	private void DisableIfNotBypassLane(object sender, SynchroGridUpdateStyleEventArgs e)
	{
		HCM2010RoundaboutViewModel hCM2010RoundaboutViewModel = e.ColumnData as HCM2010RoundaboutViewModel;
		e.IsEnabled = hCM2010RoundaboutViewModel.EventHandler.DisableIfNotBypassLane();
	}

	private void DisableIfBypassOrNoneRoundMove(object sender, SynchroGridUpdateStyleEventArgs e)
	{
		HCM2010RoundaboutViewModel hCM2010RoundaboutViewModel = e.ColumnData as HCM2010RoundaboutViewModel;
		e.IsEnabled = hCM2010RoundaboutViewModel.EventHandler.DisableIfBypassOrNoneRoundMove();
	}

	public override void DataChanged(object sender, PropertyChangedEventArgs e)
	{
		CoreNode coreNode = null;
		if (PropFormNodeId > 0)
		{
			coreNode = PropFormProject.ActiveNetwork.NetNode(PropFormNodeId);
		}
		else
		{
			return;
		}
		// Recalculates only for an unsignalized node whose scenario type is the circle controller.
		if (!(coreNode is CoreUnsig { nodeScenario: var nodeScenario }) || nodeScenario.mUnsigNodeType != ControlTypeEnum.CIRCLE_CONTROLLER_TYPE)
		{
			return;
		}
		_ = PropFormProject.ActiveNetwork.NetNode(PropFormNodeId);
		// Rebinds the node before CalculateLegs so the legs are computed from the network as it
		// now stands.
		mHCM2010RoundaboutNodeForm.HCM2010Roundabout.SetRoundaboutNode(PropFormProject.ActiveNetwork, PropFormNodeId);
		mHCM2010RoundaboutNodeForm.HCM2010Roundabout.CalculateLegs();
		// Runs the integrity check over the whole active network after each accepted change.
		SynchroDesktopSession.ProjectModel.TIAIntegrityThreadModel.TIAIntegrityCheck(PropFormProject.ActiveNetwork);
	}

	public override void UpdateData()
	{
		try
		{
			// Failures are only logged, so the grid is still rebound and refreshed below.
			DataChanged(this, null);
		}
		catch (Exception ex)
		{
			CommonExceptions.PrepareAndRaiseException(SynchroDesktopSession.ProjectModel, ex.Message, "HCM2010RoundaboutForm.UpdateData", TExceptionLevel.elLogOnly, "Main");
		}
		// Reassigns both sources before Refresh and RefreshCellStyles so that the enable rules are
		// applied to the current columns.
		PropertyGrid.ItemsSource = PropertyFormViewModel.ItemsSource;
		PropertyGrid.GroupItemsSource = PropertyFormViewModel.GroupItemsSource;
		PropertyFormViewModel.Refresh();
		PropertyGrid.RefreshCellStyles();
		if (mHCM2010RoundaboutNodeForm.Visibility == Visibility.Visible)
		{
			mHCM2010RoundaboutNodeForm.UpdateData();
		}
	}
}
