/*
 * The partial window class holds three handlers of the TIA screen. The trip-distribution button
 * checks whether the step may run, mirrors the current device's pass-by flag onto two radio
 * buttons, and seeds trip-distribution and pass-by data when the device has none. It then filters,
 * configures and refreshes the grids before showing the panel. Activation zooms the map to its
 * full extent. The close query asks whether to save unless the save flag is already set, then
 * either writes future volumes and TIA XML into the network scenario or restores TIA data from
 * XML.
 */
using System;
using System.ComponentModel;
using System.Data.OleDb;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Docking;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Printing;
using SynchroStudioCore.Common;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Synchro.DataModels.TIA.Structs;
using SynchroStudio.Common.SupportClasses;
using SynchroStudio.Common.UI.Controls;
using Microsoft.Data.Sqlite;
using Microsoft.Extensions.DependencyInjection;

namespace SynchroStudio.Synchro.Views.TIA
{
    /// <summary>
    /// Interaction logic for TIA.xaml
    /// </summary>
    public partial class TfrmTIA : Window
    {
        public void dxVolDistBarButtonClick(object Sender, RoutedEventArgs e)
        {
            // Returning here happens before FFocusedViewChanging is set, so no panel or grid is
            // touched when the step is refused.
            if (!IsStepButtonPressAllowed(this.dxVolDistBarButton))
            {
                return;
            }

            /// <summary>InnerFunction dxVolDistBarButtonClick_GetTripDistRecCnt: integer;</summary>
            Func<long, int> dxVolDistBarButtonClick_GetTripDistRecCnt = null; // Forward declaration for the inner function

            // Counts the rows the query returns for the device by stepping through the reader; for
            // example, three rows give 3.
            dxVolDistBarButtonClick_GetTripDistRecCnt = (long aDevID) =>
            {
                int result = 0;

                result = 0;
                try
                {
                    // The query object is shared across calls, so its parameters are cleared
                    // first; otherwise @DevID and @TIA_ID would be added again on top of the
                    // previous values.
                    SynchroDesktopSession.ProjectModel.DatabaseTIA.qryGetCountFromPassByDistPerDev.Parameters.Clear();
                    SynchroDesktopSession.ProjectModel.DatabaseTIA.qryGetCountFromPassByDistPerDev.Parameters.AddWithValue("@DevID", aDevID);
                    SynchroDesktopSession.ProjectModel.DatabaseTIA.qryGetCountFromPassByDistPerDev.Parameters.AddWithValue("@TIA_ID", SynchroDesktopSession.ProjectModel.DatabaseTIA.TIAID);
                    SqliteDataReader rs = SynchroDesktopSession.ProjectModel.DatabaseTIA.qryGetCountFromPassByDistPerDev.ExecuteReader();
                    while (rs.Read())
                    {
                        result++;
                    }
                    rs.Close();
                }
                catch (Exception ex)
                {
                    CommonExceptions.PrepareAndRaiseException(SynchroDesktopSession.ProjectModel, ex.Message, "TfrmTIA.dxVolDistBarButtonClick.GetTripDistRecCnt", TExceptionLevel.elCritical, "Main");
                }
                return result;
            };

            // The flag stays true while panels and grids are reconfigured, and the finally block
            // resets it even if a step throws.
            FFocusedViewChanging = true;
            try
            {
                if (this.FCurDev.PassBy)
                {
                    rdoPBY.IsChecked = true;
                    rdoPBN.IsChecked = false;

                    // In unit-tester mode the unselected option is disabled, so the pass-by choice
                    // shown cannot be switched.
                    if (LicensingUnit.gAppMode == eAppMode.gamUnitTester)
                    {
                        rdoPBN.IsEnabled = false;
                    }
                }
                else
                {
                    rdoPBN.IsChecked = true;
                    rdoPBY.IsChecked = false;

                    if (LicensingUnit.gAppMode == eAppMode.gamUnitTester)
                    {
                        rdoPBY.IsEnabled = false;
                    }
                }

                // Rows are seeded only when the count is zero, so repeated clicks do not insert
                // trip distributions again. Insertion, pass-by calculation and pass-by volume run
                // in that order.
                if (dxVolDistBarButtonClick_GetTripDistRecCnt(this.FCurDev.ID) == 0)
                {
                    SynchroDesktopSession.ProjectModel.DatabaseTIA.InsTripDist(this.FCurDev.ID);
                    DoCalculatePassBy(this.FCurDev.ID);
                    SynchroDesktopSession.ProjectModel.DatabaseTIA.CalcPassByVolume(this.FCurDev.ID);
                }

                DoSetTableFilters(this.FCurDev.ID);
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
                // These run after the flag is cleared, so they see the view as no longer changing.
                GetTripDistPassBy();
                TripDistributionViewChanged(this.InboundTripDistTab, null);
                DoHandleScreenGUI();
            }
        }

        public void FormActivate(object Sender, EventArgs e)
        {
            this.MapPanel1.ZoomAll();
        }

        public void FormCloseQuery(object Sender, CancelEventArgs e)
        {
            // The current override cursor, which may be null, is kept and put back in the finally
            // block.
            Cursor SaveCursor = Cursors.Arrow;
            SaveCursor = Mouse.OverrideCursor;
            Mouse.OverrideCursor = Cursors.Wait;
            try
            {
                // When FSave is already true the prompt is skipped and the data is saved directly.
                if (!FSave)
                {
                    FSave = (MessageBox.Show("Do you want to save your TIA data before exiting?", "", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes);
                }
                if (FSave)
                {
                    try
                    {
                        DoCalcVolumesToBeSentBackToSynchro();
                        FNet.SetFutureVolumes(true, true);
                        FNet.networkScenario.TIAXML = SynchroStudioCore.Synchro.Models.SynTIAXmlModel.ExportTIAXML(SynchroDesktopSession.ProjectModel, FNet.NetworkID.ToString("B"));
                    }
                    catch
                    {
                        // Any failure while computing or exporting is reported in a message, and
                        // the close goes ahead because e.Cancel is not set.
                        MessageBox.Show("Unable to calculate future volumes. Please verify that Origins and Driveways are defined.", "Error", MessageBoxButton.OK);
                    }
                }
                else
                {
                    RestoreTIAFromXML();
                }
                // Clearing the flag makes the next close ask again.
                FSave = false;
            }
            finally
            {
                Mouse.OverrideCursor = SaveCursor;
            }
        }
    }
}
