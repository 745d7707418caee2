/*
 * Holds one globally reachable instance of the ATMS import wizard form.
 */
using SynchroStudio.Properties;
using System.CodeDom.Compiler;

namespace viewATMSImport
{
    public class viewATMSImportUnit
    {
        #region Globals
        public static viewATMSImport.TviewATMSImportForm  viewATMSImportForm {get; set;}
        #endregion
    }
}
