/*
 * Event handlers for a WPF window (one part of a partial class) whose DevExpress grids and map
 * panel edit developments, routes, pass-by trips and future growth scenarios. Grid resize handlers
 * split the available width across chosen columns by fixed fractions. Inbound/outbound tab
 * handlers swap visible grids, then re-sync the selected route through
 * vwSharedFocusedRecordChanged. That handler is muted by FFocusedViewChanging and
 * FIsDevelopmentLoading, and it sets FRtID, which DoPaintTIAMap reads. Pass-by toggles, scenario
 * editors and colour pickers write to the project's TIA database or saved defaults, and most
 * editing entry points first check demo or light licensing.
 */
using System;
using System.Data;
using System.Windows;
using System.Windows.Input;
using DevExpress.Xpf.Grid;
using SynchroStudio.Common.SupportClasses;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using Color = System.Windows.Media.Color;

namespace SynchroStudio.Synchro.Views.TIA
{
	/// <summary>
	/// Interaction logic for TfrmTIA.xaml
	/// </summary>

	public partial class TfrmTIA : Window
	{
		/// <summary>
		/// Subtracts 24 from the new width and splits the rest across columns 0, 4, 5, 6 and 7 at
		/// 15%, 50%, 12%, 14% and 9%, which adds up to 100%; columns 1 to 3 keep their widths.
		/// Example: a new width of 424 gives w = 400, so the widths are 60, 200, 48, 56 and 36.
		/// </summary>
		public void dbgPassByResize(object Sender, SizeChangedEventArgs e)
		{
			int w = 0;
			// The cast to int truncates the fraction, so a width of 424.8 also gives w = 400.
			w = (int)(e.NewSize.Width - 24);
			((BaseColumn)dbgPassByDBTableView1.Grid.Columns[0]).Width = Math.Round(System.Convert.ToDouble(w * 0.15), MidpointRounding.ToEven);
			((BaseColumn)dbgPassByDBTableView1.Grid.Columns[4]).Width = Math.Round(System.Convert.ToDouble(w * 0.5), MidpointRounding.ToEven);
			((BaseColumn)dbgPassByDBTableView1.Grid.Columns[5]).Width = Math.Round(System.Convert.ToDouble(w * 0.12), MidpointRounding.ToEven);
			((BaseColumn)dbgPassByDBTableView1.Grid.Columns[6]).Width = Math.Round(System.Convert.ToDouble(w * 0.14), MidpointRounding.ToEven);
			((BaseColumn)dbgPassByDBTableView1.Grid.Columns[7]).Width = Math.Round(System.Convert.ToDouble(w * 0.09), MidpointRounding.ToEven);
		}

		
		/// <summary>
		/// Does nothing until the window is initialized. The clicked toggle is checked, the other
		/// is unchecked, and the matching grid container is shown. FFocusedViewChanging stays true
		/// during the swap so vwSharedFocusedRecordChanged ignores focus changes raised by the
		/// visibility changes. The flag is cleared in finally before SetInboundOutboundView runs,
		/// so that synthetic refresh is not ignored, and the flag cannot stay stuck if the swap
		/// throws.
		/// </summary>
		public void TripDistributionViewChanged(object Sender, RoutedEventArgs e)
		{
			if (IsInitialized)
			{
				FFocusedViewChanging = true;
				try
				{
					// Any sender other than the inbound tab is handled as the outbound tab.
					if (Sender == (object)InboundTripDistTab)
					{
						InboundTripDistTab.IsChecked = true;
						OutboundTripDistTab.IsChecked = false;
						TripDistInboundGridContainer.Visibility = Visibility.Visible;
						TripDistOutboundGridContainer.Visibility = Visibility.Collapsed;
					}
					else
					{
						InboundTripDistTab.IsChecked = false;
						OutboundTripDistTab.IsChecked = true;
						TripDistInboundGridContainer.Visibility = Visibility.Collapsed;
						TripDistOutboundGridContainer.Visibility = Visibility.Visible;
					}
				}
				finally
				{
					FFocusedViewChanging = false;
					if (Sender == (object)InboundTripDistTab)
						SetInboundOutboundView(vwTripDistInbound);
					else
						SetInboundOutboundView(vwTripDistOutbound);
				}
			}
		}

		/// <summary>
		/// Uses the same flag, swap and finally pattern as TripDistributionViewChanged, applied to
		/// the trip-assignment tabs and views.
		/// </summary>
		public void TripAssignmentViewChanged(object Sender, RoutedEventArgs e)
		{
			if (IsInitialized)
			{
				FFocusedViewChanging = true;
				try
				{
					if (Sender == (object)InboundTripAssignTab)
					{
						InboundTripAssignTab.IsChecked = true;
						OutboundTripAssignTab.IsChecked = false;
						TripAssignInboundGridContainer.Visibility = Visibility.Visible;
						TripAssignOutboundGridContainer.Visibility = Visibility.Collapsed;
					}
					else
					{
						InboundTripAssignTab.IsChecked = false;
						OutboundTripAssignTab.IsChecked = true;
						TripAssignInboundGridContainer.Visibility = Visibility.Collapsed;
						TripAssignOutboundGridContainer.Visibility = Visibility.Visible;
					}
				}
				finally
				{
					FFocusedViewChanging = false;
					if (Sender == (object)InboundTripAssignTab)
						SetInboundOutboundView(vwTripAssnInbound);
					else
						SetInboundOutboundView(vwTripAssnOutbound);
				}
			}
		}

		/// <summary>
		/// Sends a current-item change with a null NewItem for the view's grid. This makes
		/// vwSharedFocusedRecordChanged select that grid's first row, if it has one, and repaint
		/// the map.
		/// </summary>
		public void SetInboundOutboundView(TableView oView)
		{
			vwSharedFocusedRecordChanged(oView.Grid, new CurrentItemChangedEventArgs(oView.Grid, null, null));
		}

		/// <summary>
		/// Only a left-button press starts a drag. The drag element is the sender's Tag, which is
		/// null if the sender or its Tag is not a FrameworkElement, and the start point is stored
		/// relative to the window.
		/// </summary>
		public void PanelHeaderMouseDown(object Sender, MouseButtonEventArgs e)
		{
			if (e.ChangedButton == MouseButton.Left)
			{
				this._dragElement = (Sender as FrameworkElement)?.Tag as FrameworkElement;
				this._dragStart = e.GetPosition(this);
			}
		}
		
		/// <summary>
		/// Turns pass-by off for the current development. The in-memory flag is set first, then the
		/// stored row for this TIA and development is updated with PassBy 0. Database errors go to
		/// PrepareAndRaiseException, and the panel is hidden and FPBNet set to 0 only if that call
		/// returns.
		/// </summary>
		public void rdoPBNClick(object Sender, RoutedEventArgs e)
		{
			FCurDev.PassBy = false;
			try
			{
				// The same command object is reused by rdoPBYClick, so old parameters must be
				// cleared or each click would add a duplicate set.
				SynchroDesktopSession.ProjectModel.DatabaseTIA.qryUpdatePassByTIADev.Parameters.Clear();
				SynchroDesktopSession.ProjectModel.DatabaseTIA.qryUpdatePassByTIADev.Parameters.AddWithValue("@TIA_ID", SynchroDesktopSession.ProjectModel.DatabaseTIA.TIAID);
				SynchroDesktopSession.ProjectModel.DatabaseTIA.qryUpdatePassByTIADev.Parameters.AddWithValue("@DevID", FCurDev.ID);
				SynchroDesktopSession.ProjectModel.DatabaseTIA.qryUpdatePassByTIADev.Parameters.AddWithValue("@PassBy", 0);
				SynchroDesktopSession.ProjectModel.DatabaseTIA.qryUpdatePassByTIADev.ExecuteNonQuery();
			}
			catch (Exception ex)
			{
				CommonExceptions.PrepareAndRaiseException(SynchroDesktopSession.ProjectModel, ex.Message, "TfrmTIA.rdoPBNClick", TExceptionLevel.elError, "Main");
			}
			dbgPassByPanel.Visibility = Visibility.Collapsed;
			FPBNet = 0;
		}

		/// <summary>
		/// Stores PassBy 1 the same way rdoPBNClick stores 0, then checks whether the development
		/// has any pass-by route. If it has none, the radio buttons are set back to No. The user
		/// may also remove pass-by volume from trip generation, which zeroes PassByInManual and
		/// rewrites the manual trip-generation figures through InsManualTG. If routes exist, the
		/// pass-by grid is shown and refreshed.
		/// </summary>
		public void rdoPBYClick(object Sender, RoutedEventArgs e)
		{
			FCurDev.PassBy = true;
			try
			{
				SynchroDesktopSession.ProjectModel.DatabaseTIA.qryUpdatePassByTIADev.Parameters.Clear();
				SynchroDesktopSession.ProjectModel.DatabaseTIA.qryUpdatePassByTIADev.Parameters.AddWithValue("@TIA_ID", SynchroDesktopSession.ProjectModel.DatabaseTIA.TIAID);
				SynchroDesktopSession.ProjectModel.DatabaseTIA.qryUpdatePassByTIADev.Parameters.AddWithValue("@DevID", FCurDev.ID);
				SynchroDesktopSession.ProjectModel.DatabaseTIA.qryUpdatePassByTIADev.Parameters.AddWithValue("@PassBy", 1);
				SynchroDesktopSession.ProjectModel.DatabaseTIA.qryUpdatePassByTIADev.ExecuteNonQuery();
			}
			catch (Exception ex)
			{
				CommonExceptions.PrepareAndRaiseException(SynchroDesktopSession.ProjectModel, ex.Message, "TfrmTIA.rdoPBYClick", TExceptionLevel.elError, "Main");
			}
			if (!this.DoPassByExists(FCurDev.ID))
			{
				// Because of short-circuit evaluation, the question is asked only when the inbound
				// pass-by volume is above zero.
				if (_tripGenerationOutput.OutputModel.PassByIn > 0 && System.Windows.MessageBox.Show("There are no valid routes available for pass-by calculation.  Do you wish to remove pass-by volume from Trip Generation?", "Confirmation", System.Windows.MessageBoxButton.YesNo, System.Windows.MessageBoxImage.Asterisk) == MessageBoxResult.Yes)
				{
					_tripGenerationOutput.OutputModel.PassByInManual = 0;
					SynchroDesktopSession.ProjectModel.DatabaseTIA.InsManualTG(FCurDev.ID,
						  _tripGenerationOutput.OutputModel.TripsIn, _tripGenerationOutput.OutputModel.TripsOut, _tripGenerationOutput.OutputModel.TripsTotal,
						  _tripGenerationOutput.OutputModel.PassByIn, _tripGenerationOutput.OutputModel.PassByOut, _tripGenerationOutput.OutputModel.PassByTotal,
						  _tripGenerationOutput.OutputModel.AdjustIn, _tripGenerationOutput.OutputModel.AdjustOut, _tripGenerationOutput.OutputModel.AdjustTotal);
				}
				rdoPBY.IsChecked = false;
				rdoPBN.IsChecked = true;
			}
			else
			{
				dbgPassByPanel.Visibility = Visibility.Visible;
				DoRefreshGrid(dbgPassByDBTableView1);
			}
		}


		/// <summary>
		/// DoHandleScreenGUI is in finally, so the screen layout is updated even if repainting the
		/// map throws.
		/// </summary>
		public void spdTripDistCloseClick(object Sender, RoutedEventArgs e)
		{
			try
			{
				pnlTripDist.Visibility = Visibility.Collapsed;
				DoPaintTIAMap();
			}
			finally
			{
				DoHandleScreenGUI();
			}
		}
		
		
		/// <summary>
		/// Reacts only to DataRowView items or to no item, and returns while a tab swap or a
		/// development load is in progress. FRtID is reset to -1 so an empty grid leaves no route
		/// selected. With no item, the first row is selected and its RouteID is used, then the map
		/// is painted. Otherwise the new row's RouteID is used. Example: switching to a view whose
		/// first row has RouteID 7 sets FRtID to 7.
		/// </summary>
		public void vwSharedFocusedRecordChanged(object Sender, CurrentItemChangedEventArgs e)
		{
			if (e.NewItem is DataRowView || e.NewItem == null)
			{
				if (FFocusedViewChanging || FIsDevelopmentLoading)
					return;
				FRtID = -1L;
				// Sender must be the GridControl itself, which is what SetInboundOutboundView
				// passes.
				TableView oView = (TableView)((GridControl)Sender).View;
				if (e.NewItem == null)
				{
					// The grid's ItemsSource must be a DataView for this cast and the Count check
					// to work.
					if (((DataView)oView.Grid.ItemsSource).Count > 0)
					{
						oView.Grid.SelectItem(oView.Grid.GetRowHandleByListIndex(0));
						FRtID = Convert.ToInt64(((DataRowView)oView.Grid.GetRowByListIndex(0)).Row["RouteID"]);
					}
				}
				if (e.NewItem == null)
				{
					DoPaintTIAMap();
					return;
				}
				FRtID = Convert.ToInt64(((DataRowView)e.NewItem).Row["RouteID"]);
				DoPaintTIAMap();
			}
		}


		/// <summary>
		/// Blocked in demo mode. Volumes are updated before the distribution is recalculated, and
		/// the route selection is cleared to 0 before the table filters are applied again for the
		/// current development and the map is repainted.
		/// </summary>
		public void btnRecalcDistClick(object Sender, RoutedEventArgs e)
		{
			if (CommonLicensingUnit.NotAllowedForDemoMessage())
				return;
			DoUpdateVolumes();
			DoCalculateDistribution();
			FRtID = 0L;
			DoSetTableFilters(FCurDev.ID);
			DoPaintTIAMap();
		}

		
		public void btnSaveCloseClick(object Sender, RoutedEventArgs e)
		{
			// Set before Close so the flag is already true while the window is closing.
			FSave = true;
			this.Close();
		}

		/// <summary>
		/// Ignored while developments are loading or when nothing is selected. The selected DevID
		/// becomes the current development, and its inbound and outbound trip assignments are
		/// reloaded. The pass-by assignment grid is then filtered to that ID as a quoted value, for
		/// example DevID = '42'.
		/// </summary>
		public void dbgDevDBTableView1CellClick(object sender, SelectedItemChangedEventArgs e)
		{
			if (FIsDevelopmentLoading || e.NewItem == null)
				return;
			FCurDev.ID = Convert.ToInt64(((DataRowView)e.NewItem)["DevID"]);
			SynchroDesktopSession.ProjectModel.DatabaseTIA.GetTripAssnInbound(FCurDev.ID);
			SynchroDesktopSession.ProjectModel.DatabaseTIA.GetTripAssnOutbound(FCurDev.ID);
			((DataView)dbgPassByAssn.ItemsSource).RowFilter = "DevID = '" + FCurDev.ID.ToString() + "'";
			DoRefreshGrid(dbgPassByAssnDBTableView1);
			DoAlignDBG(dbgPassByAssn);
		}
		
		public void dbgDevDBTableView1EditValueChanged(object Sender, DevExpress.Xpf.Grid.CellValueChangedEventArgs e)
		{
			if (FIsDevelopmentLoading)
				return;
			// Only edits to the Include column are saved. The row is written back, then the
			// development table is loaded again.
			if (e.Column == dbgDevDBTableView1Include)
			{
				SynchroDesktopSession.ProjectModel.DatabaseTIA.DatabaseTIADev.UpdateTblDev(((DataRowView)e.Row).Row);
				SynchroDesktopSession.ProjectModel.DatabaseTIA.DatabaseTIADev.LoadTblDev();
			}
		}
		
		/// <summary>
		/// Splits the width after the 24 reserved at 80% and 20%; for example, w = 400 gives 320
		/// and 80.
		/// </summary>
		public void dbgDevResize(object Sender, SizeChangedEventArgs e)
		{
			int w = 0;
			w = (int)(e.NewSize.Width - 24);
			((BaseColumn)dbgDevDBTableView1.Grid.Columns[0]).Width = Math.Round(System.Convert.ToDouble(w * 0.8), MidpointRounding.ToEven);
			((BaseColumn)dbgDevDBTableView1.Grid.Columns[1]).Width = Math.Round(System.Convert.ToDouble(w * 0.2), MidpointRounding.ToEven);
		}
		
		/// <summary>
		/// Columns 1, 5, 6 and 7 get 15%, 55%, 10% and 20% of the width, and the other columns keep
		/// theirs. The grid is then realigned, because the column widths have changed.
		/// </summary>
		public void dbgPassByAssnResize(object Sender, SizeChangedEventArgs e)
		{
			int w = 0;
			w = (int)(e.NewSize.Width - 24);
			((BaseColumn)dbgPassByAssnDBTableView1.Grid.Columns[1]).Width = Math.Round(System.Convert.ToDouble(w * 0.15), MidpointRounding.ToEven);
			((BaseColumn)dbgPassByAssnDBTableView1.Grid.Columns[5]).Width = Math.Round(System.Convert.ToDouble(w * 0.55), MidpointRounding.ToEven);
			((BaseColumn)dbgPassByAssnDBTableView1.Grid.Columns[6]).Width = Math.Round(System.Convert.ToDouble(w * 0.1), MidpointRounding.ToEven);
			((BaseColumn)dbgPassByAssnDBTableView1.Grid.Columns[7]).Width = Math.Round(System.Convert.ToDouble(w * 0.2), MidpointRounding.ToEven);
			DoAlignDBG(dbgPassByAssn);
		}
		
		public void pnlAssnSMLeftEnter(object Sender, RoutedEventArgs e)
		{
			double p = 0.0;
			int y = 0;
			// p and y are passed by reference to GetFutureScenario, and then the scenario text is
			// redisplayed.
			SynchroDesktopSession.ProjectModel.DatabaseTIA.GetFutureScenario(ref p, ref y);
			DoDisplayScenarioText();
		}
		
		public void spdTripAssnCloseClick(object Sender, RoutedEventArgs e)
		{
			try
			{
				pnlTripAssn.Visibility = Visibility.Collapsed;
				DoPaintTIAMap();
			}
			finally
			{
				DoHandleScreenGUI();
			}
		}

		public void chkIncludeClick(object Sender, RoutedEventArgs e)
		{
			((CoreNetwork)FNet).bScenarioInclude = chkInclude.IsChecked.Value;
			DoScenarioControls();
		}

		/// <summary>
		/// Focus entering the box stores the current rate and finds the scenario record for that
		/// rate and slot 1's truncated year. Focus leaving stores the edited rate in FNewRate and
		/// passes the earlier rate and record ID to DoHandleGrowthInput. The handlers for slots 2
		/// to 4 work the same way.
		/// </summary>
		public void edtG1IsKeyboardFocusWithinChanged(object Sender, DependencyPropertyChangedEventArgs e)
		{
			if (edtG1.IsKeyboardFocusWithin)
			{
				FCurrentRate = edtG1.Value;
				FScenarioRecID = this.DoFindScenarioRecID(FCurrentRate, (int)Math.Truncate(edtY1.Value));
			}
			else
			{
				FNewRate = edtG1.Value;
				DoHandleGrowthInput(FCurrentRate, FScenarioRecID, 1);
			}
		}

		public void edtG2IsKeyboardFocusWithinChanged(object Sender, DependencyPropertyChangedEventArgs e)
		{
			if (edtG2.IsKeyboardFocusWithin)
			{
				FCurrentRate = edtG2.Value;
				FScenarioRecID = this.DoFindScenarioRecID(FCurrentRate, (int)Math.Truncate(edtY2.Value));
			}
			else
			{
				FNewRate = edtG2.Value;
				DoHandleGrowthInput(FCurrentRate, FScenarioRecID, 2);
			}
		}

		public void edtG3IsKeyboardFocusWithinChanged(object Sender, DependencyPropertyChangedEventArgs e)
		{
			if (edtG3.IsKeyboardFocusWithin)
			{
				FCurrentRate = edtG3.Value;
				FScenarioRecID = this.DoFindScenarioRecID(FCurrentRate, (int)Math.Truncate(edtY3.Value));
			}
			else
			{
				FNewRate = edtG3.Value;
				DoHandleGrowthInput(FCurrentRate, FScenarioRecID, 3);
			}
		}

		public void edtG4IsKeyboardFocusWithinChanged(object Sender, DependencyPropertyChangedEventArgs e)
		{
			if (edtG4.IsKeyboardFocusWithin)
			{
				FCurrentRate = edtG4.Value;
				FScenarioRecID = this.DoFindScenarioRecID(FCurrentRate, (int)Math.Truncate(edtY4.Value));
			}
			else
			{
				FNewRate = edtG4.Value;
				DoHandleGrowthInput(FCurrentRate, FScenarioRecID, 4);
			}
		}

		/// <summary>
		/// Works like the growth-rate editor, keyed on slot 1's rate and the year; truncation means
		/// 2030.7 is read as 2030. The handlers for slots 2 to 4 work the same way.
		/// </summary>
		public void edtY1IsKeyboardFocusWithinChanged(object Sender, DependencyPropertyChangedEventArgs e)
		{
			if (edtY1.IsKeyboardFocusWithin)
			{
				FCurrentYear = (int)Math.Truncate(edtY1.Value);
				FScenarioRecID = this.DoFindScenarioRecID(edtG1.Value, FCurrentYear);
			}
			else
			{
				FNewYear = (int)Math.Truncate(edtY1.Value);
				DoHandleYearInput(FCurrentYear, FScenarioRecID, 1);
			}
		}
		
		public void edtY2IsKeyboardFocusWithinChanged(object Sender, DependencyPropertyChangedEventArgs e)
		{
			if (edtY2.IsKeyboardFocusWithin)
			{
				FCurrentYear = (int)Math.Truncate(edtY2.Value);
				FScenarioRecID = this.DoFindScenarioRecID(edtG2.Value, FCurrentYear);
			}
			else
			{
				FNewYear = (int)Math.Truncate(edtY2.Value);
				DoHandleYearInput(FCurrentYear, FScenarioRecID, 2);
			}
		}

		public void edtY3IsKeyboardFocusWithinChanged(object Sender, DependencyPropertyChangedEventArgs e)
		{
			if (edtY3.IsKeyboardFocusWithin)
			{
				FCurrentYear = (int)Math.Truncate(edtY3.Value);
				FScenarioRecID = this.DoFindScenarioRecID(edtG3.Value, FCurrentYear);
			}
			else
			{
				FNewYear = (int)Math.Truncate(edtY3.Value);
				DoHandleYearInput(FCurrentYear, FScenarioRecID, 3);
			}
		}

		public void edtY4IsKeyboardFocusWithinChanged(object Sender, DependencyPropertyChangedEventArgs e)
		{
			if (edtY4.IsKeyboardFocusWithin)
			{
				FCurrentYear = (int)Math.Truncate(edtY4.Value);
				FScenarioRecID = this.DoFindScenarioRecID(edtG4.Value, FCurrentYear);
			}
			else
			{
				FNewYear = (int)Math.Truncate(edtY4.Value);
				DoHandleYearInput(FCurrentYear, FScenarioRecID, 4);
			}
		}

		/// <summary>
		/// Blocked under light licensing. All scenario selections are cleared first, then slot 1 is
		/// stored with flag 1 if checked or 0 if not, together with its truncated year and rate,
		/// and the scenario text is refreshed.
		/// </summary>
		public void rdoScen1Click(object Sender, RoutedEventArgs e)
		{
			if (CommonLicensingUnit.NotAllowedForLightMessage(true))
				return;
			DoClearAllSelected();
			if (rdoScen1.IsChecked.Value)
				SynchroDesktopSession.ProjectModel.DatabaseTIA.UpdFutureScenario(1, (int)Math.Truncate(edtY1.Value), edtG1.Value);
			else
				SynchroDesktopSession.ProjectModel.DatabaseTIA.UpdFutureScenario(0, (int)Math.Truncate(edtY1.Value), edtG1.Value);
			DoDisplayScenarioText();
		}

		/// <summary>
		/// Works like rdoScen1Click, using slot 2's radio button and editors.
		/// </summary>
		public void rdoScen2Click(object Sender, RoutedEventArgs e)
		{
			if (CommonLicensingUnit.NotAllowedForLightMessage(true))
				return;
			DoClearAllSelected();
			if (rdoScen2.IsChecked.Value)
				SynchroDesktopSession.ProjectModel.DatabaseTIA.UpdFutureScenario(1, (int)Math.Truncate(edtY2.Value), edtG2.Value);
			else
				SynchroDesktopSession.ProjectModel.DatabaseTIA.UpdFutureScenario(0, (int)Math.Truncate(edtY2.Value), edtG2.Value);
			DoDisplayScenarioText();
		}

		/// <summary>
		/// Works like rdoScen1Click, using slot 3's radio button and editors.
		/// </summary>
		public void rdoScen3Click(object Sender, RoutedEventArgs e)
		{
			if (CommonLicensingUnit.NotAllowedForLightMessage(true))
				return;
			DoClearAllSelected();
			if (rdoScen3.IsChecked.Value)
				SynchroDesktopSession.ProjectModel.DatabaseTIA.UpdFutureScenario(1, (int)Math.Truncate(edtY3.Value), edtG3.Value);
			else
				SynchroDesktopSession.ProjectModel.DatabaseTIA.UpdFutureScenario(0, (int)Math.Truncate(edtY3.Value), edtG3.Value);
			DoDisplayScenarioText();
		}

		/// <summary>
		/// Works like rdoScen1Click, using slot 4's radio button and editors.
		/// </summary>
		public void rdoScen4Click(object Sender, RoutedEventArgs e)
		{
			if (CommonLicensingUnit.NotAllowedForLightMessage(true))
				return;
			DoClearAllSelected();
			if (rdoScen4.IsChecked.Value)
				SynchroDesktopSession.ProjectModel.DatabaseTIA.UpdFutureScenario(1, (int)Math.Truncate(edtY4.Value), edtG4.Value);
			else
				SynchroDesktopSession.ProjectModel.DatabaseTIA.UpdFutureScenario(0, (int)Math.Truncate(edtY4.Value), edtG4.Value);
			DoDisplayScenarioText();
		}

		/// <summary>
		/// Each colour picker stores its colour, saves the defaults and repaints the map. EditValue
		/// must hold a Color, because unboxing null or another type throws.
		/// </summary>
		public void dxBarCCActiveChange(object Sender, RoutedEventArgs e)
		{
			FActiveColor = (Color)dxBarCCActive.EditValue;
			DoSaveDefaults();
			DoPaintTIAMap();
		}

		public void dxBarCCDrivewayChange(object Sender, RoutedEventArgs e)
		{
			FDrivewayColor = (Color)dxBarCCDriveway.EditValue;
			DoSaveDefaults();
			DoPaintTIAMap();
		}

		public void dxBarCCHighLightChange(object Sender, RoutedEventArgs e)
		{
			FHighlightColor = (System.Windows.Media.Color)dxBarCCHighLight.EditValue;
			DoSaveDefaults();
			DoPaintTIAMap();
		}

		public void dxBarCCInactiveChange(object Sender, RoutedEventArgs e)
		{
			FInactiveColor = (Color)dxBarCCInactive.EditValue;
			DoSaveDefaults();
			DoPaintTIAMap();
		}

		public void dxBarCCOriginChange(object Sender, RoutedEventArgs e)
		{
			FOriginColor = (Color)dxBarCCOrigin.EditValue;
			DoSaveDefaults();
			DoPaintTIAMap();
		}

		public void dxBarCCRouteChange(object Sender, RoutedEventArgs e)
		{
			FRouteColor = (Color)dxBarCCRoute.EditValue;
			DoSaveDefaults();
			DoPaintTIAMap();
		}
		
		/// <summary>
		/// On this grid the demo check applies only to the Actions column; every other column stays
		/// editable.
		/// </summary>
		public void dbgRoutingDBTableView1Editing(object sender, DevExpress.Xpf.Grid.CellValueChangedEventArgs e)
		{
			if (e.Column == dbgRoutingTableActions && CommonLicensingUnit.NotAllowedForDemoMessage())
				e.Handled = true;
			else
				e.Handled = false;
		}

		/// <summary>
		/// In demo mode every column is blocked. Otherwise, an edit to the Omit column closes the
		/// in-place editor before the edit is allowed.
		/// </summary>
		public void dbgPassByDBTableView1Editing(object Sender, DevExpress.Xpf.Grid.CellValueChangedEventArgs e)
		{
			if (CommonLicensingUnit.NotAllowedForDemoMessage())
				e.Handled = true;
			else
			{
				if (e.Column == dbgPassByDBTableView1Omit)
					dbgPassByDBTableView1.CloseEditor();
				e.Handled = false;
			}
		}
		
		public void vwTripDistInboundEditing(object Sender, DevExpress.Xpf.Grid.CellValueChangedEventArgs e)
		{
			if (CommonLicensingUnit.NotAllowedForDemoMessage())
				e.Handled = true;
			else
				e.Handled = false;
		}
		
		public void vwTripDistOutboundEditing(object Sender, DevExpress.Xpf.Grid.CellValueChangedEventArgs e)
		{
			if (CommonLicensingUnit.NotAllowedForDemoMessage())
				e.Handled = true;
			else
				e.Handled = false;
		}
		
		public void dbgDevDBTableView1Editing(object Sender, DevExpress.Xpf.Grid.CellValueChangedEventArgs e)
		{
			if (CommonLicensingUnit.NotAllowedForDemoMessage())
				e.Handled = true;
			else
				e.Handled = false;
		}


		/// <summary>
		/// Searches PossMove in order for an entry whose from, through and to nodes all match, and
		/// stops at the first match. It returns false for an empty array. Example: (3, 5, 9) is
		/// true only if some entry has FromNode 3, ThruNode 5 and ToNode 9.
		/// </summary>
		private bool DoIsMovePossible(long node1, long node2, long node3)
		{
			bool result = false;
			for (int i = 0; i <= SynchroDesktopSession.ProjectModel.DatabaseTIA.PossMove.Length - 1; i++)
			{
				if (SynchroDesktopSession.ProjectModel.DatabaseTIA.PossMove[i].FromNode == node1
					&& SynchroDesktopSession.ProjectModel.DatabaseTIA.PossMove[i].ThruNode == node2
					&& SynchroDesktopSession.ProjectModel.DatabaseTIA.PossMove[i].ToNode == node3)
				{
					result = true;
				}
				if (result)
					break;
			}
			return result;
		}
	}
}
