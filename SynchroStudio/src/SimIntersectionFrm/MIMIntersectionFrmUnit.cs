/*
 * Holds one shared, settable TfrmSimIntSel reference, which starts as null and can be reached from
 * other units through a static import, as the main-frame unit does.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Point = linecalc6.PointInfo;
using static pas2Cs.MyUnit;
using Newtonsoft.Json;
using AdditionalClasses;
using static AdditionalClasses.DelphiFunctions;
using static AdditionalClasses.External;
using DevExpress.XtraPrinting;
using Syrolio.SynchroCloud;
using Syrolio.Misc.Encryption;
using SimStatusUnit;
using static SimStatusFrmUnit.SimStatusFrmUnit;
using System.Net.Http;
using DevExpress.XtraSpreadsheet;
using static SimNetDataUnit.SimNetDataUnitUnit;
using static NetManagerUnit.NetManagerUnitUnit;
using static pas2Cs.DotNETFunctions;
using static SimOptionMainFormUnit.OptionMainFormUnit;
using static SimRoundaboutFrmUnit.RoundaboutFrmUnit;
using static SimOptionsInternalFrmUnit.SimOptionInternalFrmUnit;
using static SimGlobalFunctions.SimGlobals;
using SimEditSignalFrmUnit;
using static CreditPackagesFrm.CreditPackagesFrmUnit;
using static SimPhasingPanelUnit.SimPhasingPanelUnitUnit;
using SimDebugData;
using static SimMainFrm.SimMainFrmUnit;
using static SimNetDataUnit.NetDataCollectionUnit;
using TimsSharpZoomableImageControl;
using DevExpress.Xpf.Printing;
using SimPedestrianClasses;
using static SimPlanGrndEditUnit.SimPlanGrndEditUnit;
using static SimQuTraceUnit.SimQuTraceUnit;
using SimAddPathFrm;
using SimDebugFormsSupportUnit;
using DevExpress.Xpf.Drawing;
using SimFavoritesUnit;
using DevExpress.CodeParser;
using Syrolio.ExceptionHandling;
using static SimOverallData.SimOverallDataUnit;
using DevExpress.ReportServer.Printing;
using static SimVideoRecorderFrm.SimVideoRecorderFrmUnit;
using SimHistoryUnit;
using SimMultiCriteriaTruthTableFrm;
using static SimNetDataUnit.SimNetData;
using MediaColor = System.Windows.Media.Color;

namespace SimIntersectionFrm
{
    public class SimIntersectionFrmUnit
    {
        /// <summary>
        /// Stays null until some other code assigns it, so readers must check before using it.
        /// </summary>
        public static TfrmSimIntSel iIntSel { get; set; } = null;
        public SimIntersectionFrmUnit()
        {
        }
    }
}
