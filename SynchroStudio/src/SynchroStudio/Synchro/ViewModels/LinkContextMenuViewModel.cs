/*
 * Context menu for a link on the map, offering six commands that act on the node and approach
 * currently selected in the parent map view. Each command first closes the menu, then reads
 * ParentView.SelectedNodeID and mSelectedApproachId at the moment it runs. The street name side,
 * street name visibility and volume diagram side commands change the network through the global
 * net manager between a BeginTrans and EndTrans pair. The two move commands change nothing in the
 * network, and only switch the map panel into a move mode anchored at the node's point. The
 * curvature command edits the approach directly and then reopens the property form.
 */
using SynchroStudio.Synchro.Views;
using System.Windows.Input;
using SynchroStudio.Commands;
using SynchroStudio.Common.SupportClasses;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Synchro;
using SynchroStudio.Graphics;
using SynchroStudioCore.Models.V12.Core;

namespace SynchroStudio.Synchro.ViewModels
{
    // ViewModel for the link context menu with commands.
    public class LinkContextMenuViewModel : MapContextMenuViewModel
    {
        #region Commands

        public ICommand AddRemoveCurvature { get; private set; }
        public ICommand SwitchStreetNamePosition { get; private set; }
        public ICommand MoveStreetName { get; private set; }
        public ICommand ShowHideStreetName { get; private set; }
        public ICommand SwitchDiagramPosition { get; private set; }
        public ICommand MoveDiagram { get; private set; }

        #endregion

        public LinkContextMenuViewModel(SynMapFrm parentView) : base(parentView)
        {
            // Each ICommand wraps a parameterless Execute method, so none of these commands reads
            // a command parameter.
            AddRemoveCurvature = new RelayCommand(AddRemoveCurvatureExecute);
            SwitchStreetNamePosition = new RelayCommand(SwitchStreetNamePositionExecute);
            MoveStreetName = new RelayCommand(MoveStreetNameExecute);
            ShowHideStreetName = new RelayCommand(ShowHideStreetNameExecute);
            SwitchDiagramPosition = new RelayCommand(SwitchDiagramPositionExecute);
            MoveDiagram = new RelayCommand(MoveDiagramExecute);
        }

        #region ImplementationCommands

        /// <summary>
        /// The neighbouring node id is captured before AddRemoveCurve and used afterwards to look
        /// the approach id up again. The property form therefore reopens on the approach that leads
        /// to that same neighbour, rather than reusing the id read before the change.
        /// </summary>
        private void AddRemoveCurvatureExecute()
        {
            IsMenuOpen = false;
            var tNet = (SynNetwork)SynchroDesktopSession.ProjectModel.CurrentNet;
            int tmpNode = ParentView.SelectedNodeID;
            int tmpAppr = ParentView.mSelectedApproachId;
            // Only a selected node (id above zero) is edited; otherwise the command just closes
            // the menu.
            if (tmpNode > 0)
            {
                int tmpFirstNode = tNet.NetNode(tmpNode).GetAdjacentNodeId(tmpAppr);
                // Frame data is saved before the approach is altered, so the edit and the form
                // reload happen after the current form's values are stored.
                SynMainFrmModel.frmSynchroMain.DoFrameSaveData();
                tNet.NetNode(tmpNode).GetApproach(tmpAppr).AddRemoveCurve();
                tmpAppr = tNet.NetNode(tmpNode).FindApproachIdFromNode(tmpFirstNode);
                SynMainFrmModel.frmSynchroMain.DoOpenPropertyForm(SynMainFrmModel.frmSynchroMain.DoGetCurFormType(), tmpNode, tmpAppr, false, TFormView.fvSidePanel);
            }
        }

        private void SwitchStreetNamePositionExecute()
        {
            IsMenuOpen = false;
            var net = SynchroDesktopSession.ProjectModel.CurrentNet;
            // The net manager call runs between BeginTrans and EndTrans, which bracket the edit as
            // one transaction on the current network.
            net.BeginTrans();
            NetManagerHelper.gNetManager.SwitchStreetNameOverLink(ParentView.SelectedNodeID, ParentView.mSelectedApproachId);
            net.EndTrans();
        }

        private void MoveStreetNameExecute()
        {
            IsMenuOpen = false;
            var net = (SynNetwork)SynchroDesktopSession.ProjectModel.CurrentNet;
            // This only sets the panel's line state to the street name move mode, passing the
            // selected node's point as the anchor.
            ParentView.MapPanel1.SetLineStat(eLineStat.lsMoveStreetName, net.NetNode(ParentView.SelectedNodeID).mCNodePoint);
        }


        private void SwitchDiagramPositionExecute()
        {
            IsMenuOpen = false;
            var net = SynchroDesktopSession.ProjectModel.CurrentNet;
            net.BeginTrans();
            // This follows the same transaction pattern as the street name switch, but applies to
            // the volume diagram of the selected link.
            NetManagerHelper.gNetManager.SwitchVolDiagramOverLink(ParentView.SelectedNodeID, ParentView.mSelectedApproachId);
            net.EndTrans();
        }

        private void MoveDiagramExecute()
        {
            IsMenuOpen = false;
            var net = (SynNetwork)SynchroDesktopSession.ProjectModel.CurrentNet;
            // This is the same as MoveStreetNameExecute, but it puts the panel into the volume
            // diagram move mode.
            ParentView.MapPanel1.SetLineStat(eLineStat.lsMoveVolDiagram, net.NetNode(ParentView.SelectedNodeID).mCNodePoint);
        }

        private void ShowHideStreetNameExecute()
        {
            IsMenuOpen = false;
            var net = SynchroDesktopSession.ProjectModel.CurrentNet;
            net.BeginTrans();
            // HideStreetName receives the same node and approach pair as the other link commands,
            // and runs inside its own transaction.
            NetManagerHelper.gNetManager.HideStreetName(ParentView.SelectedNodeID, ParentView.mSelectedApproachId);
            net.EndTrans();
        }
        #endregion
    }
}
