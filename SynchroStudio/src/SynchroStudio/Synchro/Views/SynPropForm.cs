// The older property window, the base of the virtual controller and overlap windows (SynVirtualControllerFrm,
// SynOverlapFrm). Unlike PropertyForm (a SynchroGrid form) it shows its node's data in a property sheet (mPropSheet,
// TPropSheet: SimTraffic/SimPropSheet.Designed.cs): columns are phases/signal heads (TColInfo), rows are items
// (TRowInfo). The window fills the sheet in UpdateData; each value typed in the sheet reaches DataChanged.
using System;
using System.Windows;
using System.Windows.Controls;
using SynchroStudio.Common.SupportClasses;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.SimTraffic;
using SynchroStudioCore.Synchro;

namespace SynchroStudio.Synchro.Views
{
    public class SynPropForm : SynParentChildForm
    {
        public TPropSheet mPropSheet;
        public SynProject mPropFormProject;
        public int mPropFormNodeId;
        public int mPropFormApproachId;

        public SynPropForm()
        {
            // The sheet's owner window is set again when the form is loaded, as only then is the
            // form inside a window.
            mPropSheet = new TPropSheet { Name = "mPropSheet" };
            // Typing and reverting both reach DataChanged, which by default refills the whole
            // sheet.
            mPropSheet.OnPostChange = DataChanged;
            mPropSheet.OnRevert = DataChanged;
            ((FrameworkElement)this).Loaded += (sender, e) => mPropSheet.ownerWnd = Window.GetWindow(this);
        }

        /// <summary>
        /// The set-up the windows call first from their own FormCreate: the sheet goes below the window's own content
        /// (its approach bar) and fills the rest of the window.
        /// </summary>
        public void FormCreate(object Sender, EventArgs e)
        {
            // The check lets FormCreate run more than once: the sheet is moved into the panel only
            // once, as WPF rejects adding an element that already has a parent.
            if (mPropSheet.Parent == null)
            {
                var own = Content as UIElement;
                Content = null;
                var panel = new DockPanel { LastChildFill = true };
                if (own != null)
                {
                    // The window's own content docks at the top; the sheet, added last, fills the
                    // rest.
                    DockPanel.SetDock(own, Dock.Top);
                    panel.Children.Add(own);
                }

                panel.Children.Add(mPropSheet);
                Content = panel;
            }

            // Keeps a project already given by SetNodeApproachProject.
            mPropFormProject ??= SynchroDesktopSession.ProjectModel.CurrentProject as SynProject;
            mPropSheet.ownerWnd = Window.GetWindow(this);
        }

        public void SetPropFormNodeId(int i)
        {
            mPropFormNodeId = i;
        }

        /// <summary>The child window type of the window (its place in the main window's arChildFormTypes).</summary>
        protected virtual eChildWindow PropFormType()
        {
            return eChildWindow.cwNone;
        }

        /// <summary>Fills the sheet with the data of mPropFormNodeId; the windows write their rows.</summary>
        public virtual void UpdateData()
        {
            mPropSheet.InvalidateVisual();
        }

        /// <summary>A value of the sheet was typed (or reverted): c, r the cell, ldata/data the new value.</summary>
        protected virtual void DataChanged(object Sender, int c, int r, int ldata, string data)
        {
            UpdateData();
        }

        protected override void FormPrepare()
        {
            mPropFormProject ??= SynchroDesktopSession.ProjectModel.CurrentProject as SynProject;
            UpdateData();
            // as PropertyForm: a window the main window shows becomes its current window
            if (OwnerForm == null && PropFormType() != eChildWindow.cwNone)
            {
                SynMainFrmModel.frmSynchroMain?.DoSetCurFormType(PropFormType());
            }
        }

        public override void UpdateUI()
        {
            if (mPropFormProject != null)
            {
                UpdateData();
            }
        }

        public override string SetNodeApproachProject(int node_id, int approach_id, SynProject project)
        {
            mPropFormProject = project;
            mPropFormNodeId = node_id;
            mPropFormApproachId = approach_id;
            UpdateData();
            SetActiveCellToCurrent();
            return string.Empty;
        }

        /// <summary>Selects the sheet's first column of the current approach (mPropFormApproachId), on the current row.</summary>
        public void SetActiveCellToCurrent()
        {
            // Approach 0 or less means the whole node: the active column is left as it is.
            if (mPropFormApproachId <= 0)
            {
                return;
            }

            // Fixed columns are skipped; the first column of the approach wins, and with none the
            // column does not change.
            for (int c = mPropSheet.FixedCols; c < mPropSheet.ColCount; c++)
            {
                if (mPropSheet.mColInfos[c] != null && mPropSheet.mColInfos[c].mColApproachId == mPropFormApproachId)
                {
                    mPropSheet.Col = c;
                    return;
                }
            }
        }

        /// <summary>
        /// The approach buttons: open the window's own type on approach d of the node (d = 0: the whole node, toggling
        /// the full-screen view), as PropertyForm.GotoD does.
        /// </summary>
        public void GotoD(int d)
        {
            CoreNode node = mPropFormProject?.ActiveNetwork?.NetNode(mPropFormNodeId);
            // A missing node, or an approach with no adjacent node, opens nothing.
            if (node == null || (d > 0 && node.GetAdjacentNodeId(d) == 0))
            {
                return;
            }

            TFormView viewKind = TFormView.fvSidePanel;
            if (d == 0)
            {
                // Approach 0 toggles the view: from full screen back to the side panel, otherwise
                // to full screen.
                viewKind = SynMainFrmModel.frmSynchroMain.FChildFormIsFullScreen ? TFormView.fvSidePanel : TFormView.fvFullScreen;
            }

            SynMainFrmModel.frmSynchroMain.DoOpenPropertyForm(PropFormType(), node.mNodeId, d, true, viewKind);
        }
    }
}
