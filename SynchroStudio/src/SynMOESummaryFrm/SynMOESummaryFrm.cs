/*
 * Keeps one shared reference to the MOE summary form in a static property that any code can read
 * or replace.
 */
using Synchro;
using Syrolio.Reporting.ReportDesigner;
using Syrolio.Reporting.ReportViewer;
using DevExpress.XtraReports.UserDesigner;
using DevExpress.Data.Helpers;
using Syrolio.Reporting.ReportLibrary.SR08;
using SynMOECalcUnit;
using GrapHelpUnit;
using DevExpress.XtraReports.UI;

namespace SynMOESummaryFrm {
    public class SynMOESummaryFrmUnit {
        public static TfrmMOESummary frmMOESummary
        {
            get;
            set;
        }
    }
}
