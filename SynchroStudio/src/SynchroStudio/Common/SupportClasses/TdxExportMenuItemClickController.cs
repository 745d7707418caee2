/*
 * Turns an export menu click into a call to FOnExport. The button's Tag encodes the export type. A
 * value at or above dxExportDataOnlyFirstTypeIndex means the same type exported as data only.
 */
using System.Windows.Controls;
using DevExpress.Xpf.Bars;
using SynchroStudioCore.Common;
using SynchroStudioCore.CommonUX.SupportClasses;
using SynchroStudioCore.Common.SupportClasses;

namespace SynchroStudio.Common.SupportClasses
{
    public class TdxExportMenuItemClickController : TdxBarMenuItemClickController
    {
        internal TExportEvent FOnExport;

        public override void MenuItemClickHandler(object Sender, ItemClickEventArgs e){
            int ExportType = 0;
            bool dataOnly = false;
            // Sender must be a Control whose Tag holds a boxed int. Anything else throws
            // InvalidCastException.
            ExportType = (int)((Control)Sender).Tag;
            dataOnly = false;
            // If the first data-only index is N, a Tag of N + 2 gives export type 2 with dataOnly
            // set to true.
            if (ExportType >= DevExpressHelperUnit.dxExportDataOnlyFirstTypeIndex){
                ExportType -= DevExpressHelperUnit.dxExportDataOnlyFirstTypeIndex;
                dataOnly = true;
            }
            // FOnExport must be assigned before any click, or the call throws
            // NullReferenceException.
            FOnExport((TSupportedExportType)ExportType, dataOnly);
        }
    } // end TdxExportMenuItemClickController

}
