#nullable enable

using System;
using System.Windows;
using System.Windows.Input;
using DevExpress.Xpf.Grid;
using SynchroStudio.viewModels.TIA;
using static SynTIADM.SynTIADMUnit;

#pragma warning disable
namespace SynTIAFrm;

public partial class TfrmTIA
{
    public void FormActivate(object Sender, EventArgs e)
    {
        MapPanel1.ZoomAll();
    }

    public void dxDevelopmentsClick(object Sender, RoutedEventArgs e)
    {
        if (!IsStepButtonPressAllowed(dxDevelopments))
            return;

        try
        {
            ManageDevelopmentsControl.InitializeTIAData(dmTIA.TIAID, (int)FCurDev.ID);
            pnlManageDevelopments.Visibility = Visibility.Visible;
        }
        finally
        {
            // Finally we always add the code to reset the control
            // After clicking on a STEP button, we do not allow to click 
            // it again unless everything was properly setup.
            // This certification is done on the method DoHadleScreenGUi
            DoHandleScreenGUI();
        }
    }

    public void dxODBarButtonClick(object Sender, RoutedEventArgs e)
    {
        if (!IsStepButtonPressAllowed(dxODBarButton))
            return;

        try
        {
            DoSetTableFilters(FCurDev.ID);
            DoClosePanels("OD");
            DoConfDevGrid(dbgOrigins);
            DoConfDevGrid(dbgDriveways);
            rdoOrigins.IsChecked = true;
            // WPF raises Checked only when the value changes, so the handler is called directly to
            // set up the origins view even if it was already checked.
            rdoOriginsClick(this, new RoutedEventArgs());
            pnlOrigin.Visibility = Visibility.Visible;
            DoMakeTempDandOList();
            DoPaintTIAMap();
            SetupOriginsDrivewaysCombo();
        }
        finally // Finally we always add the code to reset the control
        // After clicking on a STEP button, we do not allow to click 
        // it again unless everything was properly setup.
        // This certification is done on the method DoHadleScreenGUi
        {
            DoHandleScreenGUI();
        }
    }

    public void dxRoutingBarButtonClick(object Sender, RoutedEventArgs e)
    {
        if (!IsStepButtonPressAllowed(dxRoutingBarButton))
            return;

        FFocusedViewChanging = true;
        try
        {
            bRoutingChanged = false;
            bOmitOrManual = false;
            RoutingViewChanged(InboundRoutingTab, null);
            DoClosePanels("Routing");
            // Both Checked handlers are detached while the radios are set from the stored route
            // type, so the load does not run the user-change handlers. They are reattached only
            // after the values and enabled states are final.
            rdoQuickest.Checked -= rdoQuickestClick;
            rdoShortest.Checked -= rdoShortestClick;
            rdoQuickest.IsChecked = FCurDev.RouteTime;
            rdoShortest.IsChecked = !FCurDev.RouteTime;
            rdoQuickest.IsEnabled = true;
            rdoShortest.IsEnabled = true;
            // In trial mode the route type is locked to whatever the development already stores,
            // by disabling the other option.
            if (Licensing.LicensingUnit.gAppMode == Licensing.eAppMode.amTrial)
            {
                // Normal trial mode, can't change route type
                if (rdoQuickest.IsChecked.Value)
                    rdoShortest.IsEnabled = false;
                else
                    rdoQuickest.IsEnabled = false;
            }

            // Reattach only after the load above, or setting IsChecked would run the click
            // handlers as if the user had changed the route type.
            rdoQuickest.Checked += rdoQuickestClick;
            rdoShortest.Checked += rdoShortestClick;

            DoRefreshGrid(dbgRoutingDBTableView1);
            DoConfDevGrid(dbgRouting);

            pnlRouting.Visibility = Visibility.Visible;
        }
        finally
        {
            // The flag is cleared before this explicit call, so the focused-record handler runs
            // once with the flag false and the current routing row.
            FFocusedViewChanging = false;
            vwSharedFocusedRecordChanged(dbgRouting, new CurrentItemChangedEventArgs(dbgRouting, null, null));
            // Finally we always add the code to reset the control
            // After clicking on a STEP button, we do not allow to click 
            // it again unless everything was properly setup.
            // This certification is done on the method DoHadleScreenGUi
            DoHandleScreenGUI();
        }
    }

    public void dxTGBarBtnClick(object Sender, RoutedEventArgs e)
    {
        if (!IsStepButtonPressAllowed(dxTGBarBtn))
            return;

        try
        {
            DoClosePanels("TG");
            this.pnlTripGen.Visibility = Visibility.Visible;

            // A new view model is built on each press. Both close and apply save the volume
            // adjustments to the map.
            var viewModel = new TripGenerationViewModel(FCurDev, _tripGenerationOutput);
            viewModel.OnCloseExecute += this.SaveVolumeAjustmentsToSynchroMap;
            viewModel.OnApplyExecute += this.SaveVolumeAjustmentsToSynchroMap;
            this.TripGenerationControl.DataContext = viewModel;
        }
        finally
        {
            // Finally we always add the code to reset the control
            // After clicking on a STEP button, we do not allow to click 
            // it again unless everything was properly setup.
            // This certification is done on the method DoHadleScreenGUi
            DoHandleScreenGUI();
        }
    }
    
    public void dxTripAssignBarButtonClick(object Sender, RoutedEventArgs e)
    {
        if (!IsStepButtonPressAllowed(dxTripAssignBarButton))
            return;

        
        var cursor = Cursors.Arrow;

        void PopulateScenarioData(object PopulateScenarioData_Sender)
        {
            DoDisplayScenarioText();
            chkInclude.IsChecked = FNet.bScenarioInclude;
        }

        // This is set on every press, so the scenario controls always follow the current licence
        // mode.
        if (Licensing.LicensingUnit.gAppMode == Licensing.eAppMode.amTrial)
        {
            chkInclude.IsEnabled = false;
            pnlScenarioBase.IsEnabled = false;
        }
        else
        {
            chkInclude.IsEnabled = true;
            pnlScenarioBase.IsEnabled = true;
        }

        FFocusedViewChanging = true;
        // Keep whatever override cursor was active so the finally block can restore it. The value
        // set above is always replaced here.
        cursor = Mouse.OverrideCursor;
        Mouse.OverrideCursor = Cursors.Wait;
        try
        {
            DoDistributeRouteVolume();
            pnlPassByVolume.Visibility = FCurDev.PassBy ? Visibility.Visible : Visibility.Collapsed;
            
            DoSetTableFilters(FCurDev.ID);
            DoClosePanels("TripAssn");
            DoConfDevGrid(grdTripAssnInbound);
            DoConfDevGrid(grdTripAssnOutbound);
            DoConfDevGrid(dbgPassByAssn);

            PopulateScenarioData(Sender);

            DoRefreshGrid(vwTripAssnInbound);
            DoRefreshGrid(vwTripAssnOutbound);

            pnlTripAssn.Visibility = Visibility.Visible;

            DoScenarioControls();
        }
        finally
        {
            FFocusedViewChanging = false;

            // These run even if setup threw, so the pass-by assignment table and inbound tab view
            // are always refreshed.
            dmTIA.LoadTblPBAssn();
            TripAssignmentViewChanged(InboundTripAssignTab, null);

            DoHandleScreenGUI();
            // Restoring in finally means the wait cursor does not stay after an exception during
            // distribution.
            Mouse.OverrideCursor = cursor;
        }
    }

    public void dxVolDistBarButtonClick(object Sender, RoutedEventArgs e)
    {
        if (!IsStepButtonPressAllowed(dxVolDistBarButton))
            return;

        int GetTripDistRecCnt(long aDevID)
        {
            var result = 0;
            result = 0;
            try
            {
                dmTIA.qryGetCountFromPassByDistPerDev.Parameters.Clear();
                dmTIA.qryGetCountFromPassByDistPerDev.Parameters.AddWithValue("@DevID", aDevID);
                dmTIA.qryGetCountFromPassByDistPerDev.Parameters.AddWithValue("@TIA_ID", dmTIA.TIAID);
                var qry = dmTIA.qryGetCountFromPassByDistPerDev.ExecuteReader();
                // The count is the number of rows the query returns. No value is read from the
                // rows.
                while (qry.Read())
                {
                    result++;
                }

                qry.Close();
            }
            catch (Exception E)
            {
                CommonExceptionsUnit.CommonExceptionsUnitUnit.PrepareAndRaiseException(E.Message,
                                                                  "TfrmTIA.dxVolDistBarButtonClick.GetTripDistRecCnt",
                                                                  CommonExceptionsUnit.TExceptionLevel.elCritical,
                                                                  @"Main");
            }

            return result;
        }

        FFocusedViewChanging = true;
        try
        {
            if (FCurDev.PassBy)
            {
                rdoPBY.IsChecked = true;
                rdoPBN.IsChecked = false;

                // In trial mode the opposite pass-by option is disabled, so the stored choice
                // cannot change.
                if (Licensing.LicensingUnit.gAppMode == Licensing.eAppMode.amTrial)
                    // Existing User cannot change Pass By option
                    rdoPBN.IsEnabled = false;
            }
            else
            {
                rdoPBN.IsChecked = true;
                rdoPBY.IsChecked = false;

                if (Licensing.LicensingUnit.gAppMode == Licensing.eAppMode.amTrial)
                    // Existing User cannot change Pass By option
                    rdoPBY.IsEnabled = false;
            }

            // Trip distribution rows are seeded only when this development and TIA have none.
            // Insert comes first because the pass-by calculation and volume steps run after it.
            if (GetTripDistRecCnt(FCurDev.ID) == 0)
            {
                dmTIA.InsTripDist(FCurDev.ID);
                DoCalculatePassBy(FCurDev.ID);
                dmTIA.CalcPassByVolume(FCurDev.ID);
            }

            DoSetTableFilters(FCurDev.ID);
            DoClosePanels("TripDist");
            DoConfDevGrid(grdTripDistInbound);
            DoConfDevGrid(grdTripDistOutbound);
            DoConfDevGrid(dbgPassBy);

            DoRefreshGrid(vwTripDistInbound);
            DoRefreshGrid(vwTripDistOutbound);

            pnlTripDist.Visibility = Visibility.Visible;
        }
        finally
        {
            FFocusedViewChanging = false;
            GetTripDistPassBy();

            TripDistributionViewChanged(InboundTripDistTab, null);

            DoHandleScreenGUI();
        }
    }
}
