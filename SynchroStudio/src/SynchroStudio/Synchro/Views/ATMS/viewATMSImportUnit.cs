/*
 * Keeps a single static, settable reference to the ATMS import wizard form.
 */
using SynchroStudio.Synchro.Interfaces;
using SynchroStudioCore.Common.SupportClasses;

namespace SynchroStudio.Synchro.Views.ATMS
{
    public class viewATMSImportUnit
    {
        public static SynATMSImportFrm viewATMSImportForm { get; set; }
    }
}
