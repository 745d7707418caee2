// The main-window side of PropertyForm (see PropertyForm.cs): the approach buttons of a property window open the
// same window on one approach of the node (d), on the whole node again (d = 0 toggles the full-screen view), as
// the navigation bar does (SynFrameNavigationBarFrm.GotoD), through the main window (SynMainFrmModel,
// SynMainFrm.DoOpenPropertyForm/DoGetCurFormType).
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;

namespace SynchroStudio.Synchro.Views
{
    public partial class PropertyForm
    {
        public void GotoD(int d)
        {
            CoreNode node = PropFormProject?.ActiveNetwork?.NetNode(PropFormNodeId);
            // A direction with no adjacent node has no approach to show, so the call is ignored; d
            // = 0 always goes on, as does any call from a window without a node.
            if (node == null || (d > 0 && node.GetAdjacentNodeId(d) == 0))
            {
                return;
            }

            TFormView viewKind = TFormView.fvSidePanel;
            if (d == 0)
            {
                // d = 0 toggles: a full-screen window goes back to the side panel, a side-panel
                // window goes full screen.
                viewKind = SynMainFrmModel.frmSynchroMain.FChildFormIsFullScreen ? TFormView.fvSidePanel : TFormView.fvFullScreen;
            }

            SynMainFrmModel.frmSynchroMain.DoOpenPropertyForm(SynMainFrmModel.frmSynchroMain.DoGetCurFormType(),
                node.mNodeId, d, true, viewKind);
        }
    }
}
