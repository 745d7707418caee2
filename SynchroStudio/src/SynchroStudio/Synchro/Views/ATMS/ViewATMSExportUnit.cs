/*
 * Holds one static SynATMSExportFrm reference that any code can read or replace through the
 * property; the constructor does nothing.
 */
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Printing;
using DevExpress.Xpf.Dialogs;
using SynchroStudio.Synchro.ViewModels;
using SynchroStudio.Synchro.Views;
using SynchroStudioCore.Common.SupportClasses;

namespace SynchroStudio.Synchro.Views.ATMS
{
    public class viewATMSExportUnit
    {
        public static SynATMSExportFrm viewATMSExportForm { get; set; }
        public viewATMSExportUnit()
        {

        }

        
    }
}
