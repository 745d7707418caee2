using SynchroStudioCore.Common.Constants;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;

namespace SynchroStudioCore.Common.AppValidation
{
    /// <summary>
    /// SimTraffic's error check (used by the window's "Check For Errors" and the check run when a file is opened): the
    /// coding checks of Synchro's error check on every intersection in scope, plus what keeps the simulation from
    /// running at all, logged as fatal. CheckSimtrafficForErrors answers false when the check found a fatal error (the
    /// callers then close the file).
    /// </summary>
    public class SimTrafficValidationProcessor : SynchroValidationProcessor
    {
        public SimTrafficValidationProcessor(string title = "SimTraffic", string top_label = "", bool sorting_enabled = true) : base(title, top_label, sorting_enabled)
        {
        }

        /// <summary>
        /// Only fatal messages added during this call are counted, through CountFatal hooked to
        /// ErrorAdded. The finally unhooks it even on the early return, so repeated checks do not
        /// pile up handlers.
        /// </summary>
        public bool CheckSimtrafficForErrors(CoreNetwork net, int curI = 0, string curZone = "%any%")
        {
            int fatal = 0;
            ErrorAdded += CountFatal;
            try
            {
                if (net == null)
                {
                    AddError(CommonConstants.SIM_FATAL_ERROR_LOG, 1, "No network is open.");
                    return false;
                }

                int nodes = 0;
                for (int i = 1; i <= net.mMaxNodeId; i++)
                {
                    if (net.NetNode(i) == null)
                        continue;
                    // Nodes are counted before the scope test, so a zone that leaves out every
                    // intersection is still not fatal.
                    nodes++;
                    // the coding checks are the intersections' (in the zone or the one asked for)
                    if (!net.IsIntInScope(i, curZone, curI))
                        continue;
                    try
                    {
                        // A node that throws is logged under "ErrChk" with its id, and the loop
                        // goes on to the next node.
                        CheckSynchroNodeForErrors(eChkType.chSynchro, chkAll, net, i, curI, curZone, default);
                    }
                    catch (System.Exception e)
                    {
                        AddError("ErrChk", i, e.Message, i);
                    }
                }

                if (nodes == 0)
                    AddError(CommonConstants.SIM_FATAL_ERROR_LOG, 2, "The network has no intersections or nodes to simulate.");
            }
            finally
            {
                ErrorAdded -= CountFatal;
            }
            return fatal == 0;

            void CountFatal(AppErrorModel error)
            {
                if (error.ErrorLogtype == CommonConstants.SIM_FATAL_ERROR_LOG)
                    fatal++;
            }
        }
    }
}
