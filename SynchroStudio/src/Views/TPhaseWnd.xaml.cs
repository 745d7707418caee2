/*
 * Drives the phase property window for one signal node: a grid with one column per phase of the
 * node's time plan, a node-edit sub-form and an interactive split picture. FormCreate builds the
 * grid view model, the sub-form and the split picture. UpdateData and UpdateUI load the signal and
 * its time plan into mSSignal and mPhaseWndTimePlan, and SetupColumns builds the columns from
 * them. Every data change recalculates the network MOEs and repaints the sub-form and split
 * picture. It then refreshes the caption warnings and runs the integrity check. Keyboard and mouse
 * events are forwarded to the split picture and the sub-form.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using SynchroStudio.Common.UI.Controls;
using SynchroStudio.Common.SupportClasses;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Synchro;
using SynchroStudio.Synchro.ViewModels;
using SynchroStudio.Common.UI.Controls.SynchroGridRows;
using SynchroStudioCore.Models.V12.Core;

namespace SynchroStudio.Synchro.Views
{
	public partial class TPhaseWnd : PropertyForm
	{
		/// <summary>
		/// Node-edit sub-form hosted in ChildFormContainer; shown only when no approach is
		/// selected, and its visibility decides whether DataChanged and SaveData refresh or save
		/// it.
		/// </summary>
		public SynNodeEditFrm nodewnd;
		/// <summary>
		/// Created at the end of FormCreate and drawn into SplitPicImg; the mouse, key and resize
		/// handlers all call it, so they rely on FormCreate having run.
		/// </summary>
		TSplitPic _splitpic = null;
		/// <summary>
		/// Set by UpdateData and UpdateUI; SetupColumns does nothing while it is null.
		/// </summary>
		internal SynTimePlan mPhaseWndTimePlan;
		internal TSSignal mSSignal;

		public TPhaseWnd()
		{
			InitializeComponent();
		}

		/// <summary>
		/// ob and PropFormProject are assigned before base.FormCreate runs. Grid setup errors are
		/// only logged, so the form still opens. PropFormNodeId is reset to 0, which DataChanged
		/// and SaveData treat as no node selected.
		/// </summary>
		public new void FormCreate(object Sender, EventArgs e)
		{
			ob = new SynchroGridPropViewModel<PhasingViewModel, PropFormGroupViewModel>(this, DataChanged);

            PropFormProject = (SynProject)SynchroDesktopSession.ProjectModel.CurrentProject;

			base.FormCreate(Sender, e);

			nodewnd = new SynNodeEditFrm();
			nodewnd.SetOwnerForm(this, this.ChildFormContainer);
		 	nodewnd.HorizontalAlignment = HorizontalAlignment.Left;

			try
			{
				SetupGrid(this.PropertyGrid, false);
			}
			catch (Exception ex)
			{
				CommonExceptions.PrepareAndRaiseException(SynchroDesktopSession.ProjectModel, ex.Message, "TPhaseWnd.FormCreate", TExceptionLevel.elLogOnly);
			}

			PropFormNodeId = 0;
			_splitpic = new TSplitPic(PropFormProject.ActiveNetwork, SplitPicImg);
		}

		public void CloseBoxClick(object Sender, RoutedEventArgs e)
		{
			// Closing this window opens the map window in its place.
			SynMainFrmModel.frmSynchroMain.DoOpenPropertyForm(SynchroStudioCore.Common.SupportClasses.eChildWindow.cwMap, -1, 0, true);
		}

		/// <summary>
		/// Reads the third character of the clicked control's name and passes its dVal value to
		/// GotoD; a button named "SB4" passes the character '4'.
		/// </summary>
		public void SB4Click(object Sender, RoutedEventArgs e)
		{
            int ip = 0;
			ip = GrapHelpUnitUnit.dVal(((Control)Sender).Name[2].ToString());
			GotoD(ip);
		}

		/// <summary>
		/// The MinSplit row uses the minimum-split rule; every other row wired to this handler uses
		/// the maximum-split rule.
		/// </summary>
		private void SplitValueValid(object sender, SynchroGridValueValidEventArgs e)
		{
			PhasingViewModel vm = e.ColumnData as PhasingViewModel;
			if (e.RowData.FieldName == "MinSplit")
			{
				e.IsValueValid = vm.EventHandler.MinSplitValueValid(e.Value);
			}
			else
			{
				e.IsValueValid = vm.EventHandler.MaxSplitValueValid(e.Value);
			}
		}

		void GetDefaultSplit(object sender, SynchroGridGetDefaultEventArgs e)
		{
			PhasingViewModel vm = e.ColumnData as PhasingViewModel;
			if (vm != null)
			{
				// GetMin receives true for the MinSplit row and false for any other row.
				e.DefaultValue = vm.GetMin(e.RowData.FieldName == "MinSplit");
			}
		}

		/// <summary>
		/// Enabled state of the cell comes from the column's phase event handler; the next two
		/// handlers do the same with other rules.
		/// </summary>
		protected void DisableIfNoPhase(object sender, SynchroGridUpdateStyleEventArgs e)
		{
			PhasingViewModel vm = e.ColumnData as PhasingViewModel;
			e.IsEnabled = vm.EventHandler.DisableIfNoPhase();
		}

		protected void DisableIfNoPhaseOrSwap(object sender, SynchroGridUpdateStyleEventArgs e)
		{
			PhasingViewModel vm = e.ColumnData as PhasingViewModel;
			e.IsEnabled = vm.EventHandler.DisableIfNoPhaseOrSwap();
		}

		protected void DisableIfNotPedPhase(object sender, SynchroGridUpdateStyleEventArgs e)
		{
			PhasingViewModel vm = e.ColumnData as PhasingViewModel;
			e.IsEnabled = vm.EventHandler.DisableIfNotPedPhase();
		}

		/// <summary>
		/// Entering the grid saves pending edits first.
		/// </summary>
		private void PropEnterGrid(object Sender)
		{
			SaveData();
		}

		public override void UpdateData()
		{
			try
			{
				// The node is cast to TSSignal, so this form expects PropFormNodeId to name a
				// signal.
				mSSignal = (TSSignal)PropFormProject.ActiveNetwork.NetNode(PropFormNodeId);
				mPhaseWndTimePlan = (SynTimePlan)mSSignal.GetTimePlan();
				// Without a time plan the form switches to the node edit window and leaves the
				// grid untouched.
				if (mPhaseWndTimePlan == null)
				{
					SynMainFrmModel.frmSynchroMain.DoOpenPropertyForm(eChildWindow.cwNodeEdit, -1, 0, false);

					return;
				}

				SetupColumns();
			}
			catch (Exception ex)
			{
				CommonExceptions.PrepareAndRaiseException(SynchroDesktopSession.ProjectModel, ex.Message, "TPhaseWnd.UpdateData", TExceptionLevel.elLogOnly);
			}

			try
			{
				// Recalculates and repaints before the grid is rebound; this block runs even when
				// the first block failed and was logged.
				DataChanged(this, null);

				this.PropertyGrid.ItemsSource = ob.ItemsSource;
				this.PropertyGrid.GroupItemsSource = ob.GroupItemsSource;
				ob.Refresh();
				this.PropertyGrid.RefreshCellStyles();

				if (this.PropertyGrid.IsFocused)
					SetActiveCellToCurrent(false);
			}
			catch (Exception ex)
			{
				CommonExceptions.PrepareAndRaiseException(SynchroDesktopSession.ProjectModel, ex.Message, "TPhaseWnd.UpdateData", TExceptionLevel.elLogOnly);
			}
		}

		/// <summary>
		/// Phases 1 to 32 are scanned and one column is made for each phase that exists. colIndex
		/// counts the columns built. Example: phases 2, 4 and 6 exist and the approach filter keeps
		/// 2 and 6, so columns 0 and 1 show them and RemoveUnusedColumns receives 2.
		/// </summary>
		protected void SetupColumns()
		{
			int i = 0;
			string s = string.Empty;

			TCLaneGroup lg;
			bool conflict;

			int colIndex = 0;

			if (mPhaseWndTimePlan == null) return;

			for (int i2 = 1; i2 <= 32; ++i2)
			{
				if (mPhaseWndTimePlan.timePlanScenario.mTimePlanPhases[i2] != null)
				{
					int j = 0;
					// conflict becomes true when any lane group in phase i2's list belongs to this
					// node and approach; phases with no such lane group get no column.
					if (PropFormApproachId > 0) //Approach specific
					{
						conflict = false;
						List<TCLaneGroup> lgs = new List<TCLaneGroup>();
						mPhaseWndTimePlan.GetLGList(i2, lgs, new SetOf<sPhaseTypeEnum>(sPhaseTypeEnum.lglProt, sPhaseTypeEnum.lglProt, sPhaseTypeEnum.lglPerm));

						for (i = 0; i <= lgs.Count - 1; ++i)
						{
							lg = lgs[i];
							if (lg.mLaneGroupNodeId == PropFormNodeId && lg.mLaneGroupApproachId == PropFormApproachId)
								conflict = true;
						}


						if (!conflict)
							continue;
					}

					// The column caption is the phase number, a dash and PhaseStr's text; j is
					// filled by PhaseStr and not used afterwards.
					s = GrapHelpUnitUnit.dStr(i2) + "-" + mPhaseWndTimePlan.PhaseStr(i2, ref j);
					ob.SetupColumn(colIndex, PropFormProject.ActiveNetwork.NetNode(PropFormNodeId), i2, DirectionEnum.LN_LEFT_TURN, s, i2);
					colIndex++;
				}
			}

			ob.RemoveUnusedColumns(colIndex, 0);

		}

		public void UpdateShowCaptions(TSSignal aNode)
		{
			// A phase counts as too short when min split exceeds max split, or when min green +
			// yellow + all-red exceeds min split. A pedestrian phase also counts when walk +
			// flashing don't walk + yellow + all-red exceeds min split. Example: 5 + 3.5 + 1.5 =
			// 10 against a min split of 8 gives true. All 32 phases are checked; there is no early
			// exit.
			bool GetTooShort(TSSignal aNode)
			{
				bool r = false;
				int iph = 0;

				r = false;
				for (iph = 1; iph <= 32; ++iph)
				{
					TCPhase phase = aNode.GetTimePlan().GetCPhaseObject(iph);
					if (phase != null)
					{
						if (phase.fminSplit > phase.fmaxSplit)
							r = true;
						if (phase.mPhaseMinGreen + phase.mPhaseYellowTime + phase.mPhaseAllRedtime > phase.fminSplit)
							r = true;
						if (phase.mIsPedestrianPhase && (phase.mWalkTime + phase.mFlashDontWalkTime + phase.mPhaseYellowTime + phase.mPhaseAllRedtime) > phase.fminSplit)
							r = true;
					}
				}
				return r;
			}


			bool CPingConflict = false;
			bool DefactoLane = false;
			bool DefactoLeft = false;
			bool DefactoRight = false;

			// Scans every node in the time plan's FNodeIDs, approaches 1 to 9 and directions from
			// LN_U_TURN up to value 6.
			for (int inode = 0; inode <= mPhaseWndTimePlan.FNodeCount - 1; ++inode)
			{
				/* Check for CPing error condition- Requires double comparison with all other lane groups.*/
				TCNode node = PropFormProject.ActiveNetwork.NetNode(mPhaseWndTimePlan.FNodeIDs[inode]);
				for (int iapp = 1; iapp <= 9; ++iapp)
				{
					if (node.mApproachs[iapp] != null)
					{
						for (DirectionEnum idir = DirectionEnum.LN_U_TURN; (byte)idir <= 6; ++idir)
						{
							TSLaneGroup lg = (TSLaneGroup)node.GetLG(iapp, idir);
							if (lg != null)
							{
								// i (0 or 1) is cast to SIM_ProtPermPhaseType and iphasing picks
								// one of four control phase slots. Only non-zero phase ids on
								// phaseable directions are tested, and once CPingConflict is true
								// no further PhaseConflicts calls are made.
								for (int i = 0; i <= 1; ++i)
								{
									for (int iphasing = 0; iphasing <= 3; ++iphasing)
                                    {
                                        if (lg.laneGroupScenario.mControlPhaseIds[i, iphasing] > 0 && CPingConflict == false && node.mApproachs[iapp].IsPhaseable(idir))
                                        {
                                            CPingConflict = CPingConflict || ((TSSignal)node).PhaseConflicts(lg.laneGroupScenario.mControlPhaseIds[i, iphasing], (SIM_ProtPermPhaseType)i, iapp, idir);
										}
									}
								}

                                // Only lane groups with volume are checked. A result below 0 or at
                                // least 100 sets DefactoLane; DefactoLeft and DefactoRight are
                                // filled but not passed on.
                                if (lg.laneGroupScenario.mLGTotalVolume > 0)
								{
									int Def = lg.CheckForDefactoLane(ref DefactoLeft, ref DefactoRight);
									if (Def<0 || Def >= 100)
										DefactoLane = true;
								}
							}
						}
					}
				}
			}

			// The too-short test runs on aNode, while the conflict and de facto scans cover every
			// node of the time plan.
			SynMainFrmModel.frmSynchroMain.DoShowcapMin(DefactoLane, GetTooShort(aNode), CPingConflict);
		}

		protected override eChildWindow PropFormType()
		{
			return eChildWindow.cwPhase;
		}

		public override string SetNodeApproachProject(int node_id, int approach_id, TSProject project)
		{
			string r = string.Empty;
			// With an approach selected, the node sub-form and split picture are hidden, which
			// also stops DataChanged and SaveData from using the sub-form.
			if (approach_id > 0)
			{
				nodewnd.Visibility = Visibility.Collapsed;
				SplitPicBox.Visibility = Visibility.Collapsed;
			}
			else
			{
				nodewnd.Visibility = Visibility.Visible;
				SplitPicBox.Visibility = Visibility.Visible;
			}

			base.SetNodeApproachProject(node_id, approach_id, project);
			// Returns an empty string whatever the base call did.
			return r;
		}

		protected override void FormPrepare()
		{
			base.FormPrepare();
		}

		/// <summary>
		/// Data change event handler
		/// </summary>
		/// <param name="sender">The sender that fired this handler</param>
		/// <param name="e">The property changed event arguments</param>
		public override void DataChanged(object sender, PropertyChangedEventArgs e)
		{
			if (PropFormNodeId == 0) //Zero based indexing with this grid layout
				return;

			// MOEs are recalculated before the sub-form and picture refresh, so both show current
			// results.
			PropFormProject.ActiveNetwork.CalcNetMOEs(PropFormNodeId);
			if (this.nodewnd.Visibility == Visibility.Visible)
			{
				nodewnd.SetLocalI(PropFormNodeId);
				nodewnd.UpdateData();
			}

			try
			{
				_splitpic.SetTimePlan(mPhaseWndTimePlan);
				_splitpic.PaintSplitPic(mPhaseWndTimePlan, true, false, false);
			}
			catch (Exception ex)
			{
				// Paint failures are only logged; the captions and integrity check still run.
				CommonExceptions.PrepareAndRaiseException(SynchroDesktopSession.ProjectModel, ex.Message, "TPhaseWnd.DataChanged", TExceptionLevel.elLogOnly);
			}

			UpdateShowCaptions(mSSignal);
			SynchroDesktopSession.ProjectModel.TIAIntegrityThreadModel.TIAIntegrityCheck(PropFormProject.ActiveNetwork);
		}

		public override void SaveData()
		{
			if (PropFormNodeId == 0) //Zero based indexing with this grid layout
				return;

			// The base form saves first, then the sub-form if it is visible.
			base.SaveData();
			if (this.nodewnd.Visibility == Visibility.Visible)
				nodewnd.SaveData();
		}

		public override void UpdateUI()
		{
			// When the network change flags include a new/old network or a deleted node, the map
			// window opens with node 0. If the node is no longer a TCSignal, the map opens with
			// -1.
			if ((PropFormProject.ActiveNetwork.networkScenario.mNetworkChangedFlags * new SetOf<NetworkChangeEnumsSetEnum>(NetworkChangeEnumsSetEnum.NET_CHANGED_NEW_OR_OLD, NetworkChangeEnumsSetEnum.NET_CHANGED_DELETED_NODE)) != new SetOf<NetworkChangeEnumsSetEnum>())
			{
				SynMainFrmModel.frmSynchroMain.DoOpenPropertyForm(eChildWindow.cwMap, 0, 0, false);
			}

			else if (!(PropFormProject.ActiveNetwork.NetNode(PropFormNodeId) is TCSignal))
				SynMainFrmModel.frmSynchroMain.DoOpenPropertyForm(eChildWindow.cwMap, -1, 0, false);

			else
			{
				// The signal and time plan are reloaded only for real node ids before the base
				// refresh.
				if (PropFormNodeId >= GrapHelpUnitUnit.MIN_NODE_ID)
				{
					mSSignal = PropFormProject.ActiveNetwork.NetNode(PropFormNodeId) as TSSignal;
					mPhaseWndTimePlan = (SynTimePlan)mSSignal.GetTimePlan();
				}
				base.UpdateUI();
			}
		}

		public void SplitPicBoxResize(object Sender, SizeChangedEventArgs e)
		{
			_splitpic.resize();
		}

		public new void SplitPicImgMouseDown(object Sender, MouseButtonEventArgs e)
		{
			if (PropFormProject.ActiveNetwork.NetNode(PropFormNodeId).GetTimePlan() != null)
			{
				// The mouse is captured so moves and the release still reach the picture outside
				// its bounds; nothing happens when the node has no time plan.
				SplitPicImg.CaptureMouse();
				_splitpic.MouseDown(e.ChangedButton, (int)e.GetPosition((IInputElement)Sender).X, (int)e.GetPosition((IInputElement)Sender).Y);
			}
		}

		public new void SplitPicImgMouseMove(object Sender, System.Windows.Input.MouseEventArgs e)
		{
			if (PropFormProject.ActiveNetwork.NetNode(PropFormNodeId).GetTimePlan() != null)
			{
				_splitpic.MouseMove((int)e.GetPosition((IInputElement)Sender).X, (int)e.GetPosition((IInputElement)Sender).Y);
			}
		}

		private void SplitPicImgMouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
		{
			_splitpic.MouseLeave();
		}

		public new void SplitPicImgMouseUp(object Sender, MouseButtonEventArgs e)
		{
			if (PropFormProject.ActiveNetwork.NetNode(PropFormNodeId).GetTimePlan() != null)
			{
				_splitpic.MouseUp(e.ChangedButton, (int)e.GetPosition((IInputElement)Sender).X, (int)e.GetPosition((IInputElement)Sender).Y);
			}
			// Capture is released even when there is no time plan, so the mouse never stays
			// captured.
			SplitPicImg.ReleaseMouseCapture();
		}

		public override void FormKeyUp(object Sender, KeyEventArgs e)
		{
			Key _wd2 = e.Key;

			// Releasing either Ctrl key ends the split picture's swap mode that FormKeyDown
			// started.
			if (((_wd2 == Key.LeftCtrl ? 1 : 0) != 0) || ((_wd2 == Key.RightCtrl ? 1 : 0) != 0))
				_splitpic.SwapDown(false);
		}

		public override void FormKeyDown(object Sender, KeyEventArgs e)
		{
			switch (e.Key)
			{
				// F9 moves focus from the grid to the visible sub-form's property sheet, or from
				// elsewhere back to the grid.
				case Key.F9:
					{
						if (PropertyGrid.IsFocused)
						{
							if (nodewnd.Visibility == Visibility.Visible)
								nodewnd.GetPropSheet().Focus();
						}
						else
							PropertyGrid.Focus();
						base.FormKeyDown(Sender, e);
						break;
					}
				case Key.Return:
					{
						// Ctrl+Return saves and marks the key handled without passing it to the
						// base form.
						if (Keyboard.Modifiers.HasFlag(ModifierKeys.Control))
						{
							SaveData();
							e.Handled = true;
							return;
						}
						else
							base.FormKeyDown(Sender, e);

						break;
					}
				case Key.LeftCtrl:
				case Key.RightCtrl:
					{
						// Holding either Ctrl key puts the split picture in swap mode until
						// FormKeyUp clears it.
						_splitpic.SwapDown(true);
						base.FormKeyDown(Sender, e);
						break;
					}
				default:
					base.FormKeyDown(Sender, e);
					break;
			}
		}

	}
}
