/*
 * Shows the signal heads of the virtual signal controller at the current node in a property sheet,
 * with one column per head and seven fixed attribute rows, and stores edits to the two channel
 * rows back into the controller data. VirtualFormCreate builds the grid with a single head column
 * and attaches a child overlap form. SetNodeApproachProject then resizes the columns to the node's
 * head count. UpdateData fills the cells and refreshes the overlap form, and DataChanged handles
 * edits to the channel rows. Each node-dependent method returns without changes when the node is
 * not a TSignalized whose controller is a TVirtualController.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace SynchroStudio.Synchro.Views
{
    using SynchroStudio.Graphics;
    using SynchroStudio.Common.SupportClasses;
    using SynchroStudio.SimTraffic.Models.VirtualController;
    using SynchroStudio;
    using SynchroStudioCore.Common.SupportClasses;
    using SynchroStudioCore.Synchro.Constants;
    using SynchroStudioCore.Synchro;
    using SynchroStudioCore.Common.Constants;

    public partial class SynVirtualControllerFrm : SynPropForm
    {
        /// <summary>
        /// Child form for phase overlaps. VirtualFormCreate replaces this instance and attaches it
        /// to ChildFormContainer, SetNodeApproachProject makes it visible for the node, and
        /// UpdateData refreshes it last.
        /// </summary>
        public SynOverlapFrm mPhaseOverlapsWnd = new SynOverlapFrm();

        public SynVirtualControllerFrm()
        {
            InitializeComponent();
        }

        public void VirtualFormCreate(object Sender, EventArgs e)
        {
            short vColIndex;

            FormCreate(Sender, e);

            // The SettingUp(true) and SettingUp(false) calls bracket the layout changes and must
            // stay paired.
            mPropSheet.SettingUp(true);
            mPropFormProject = (SynProject)SynchroDesktopSession.ProjectModel.CurrentProject;
            mPropSheet.Cells[0, 0] = "SIGNAL HEADS";
            mPropFormNodeId = 0;
            mPropFormApproachId = 0;

            #region setup property grid

            mPropSheet.Visible = true;
            // Column 0 holds the row labels, and column 1 is a single placeholder head column
            // until SetNodeApproachProject sets the real head count.
            mPropSheet.ColCount = 2;

            for (vColIndex = 1; vColIndex <= 1; vColIndex++)
            {
                TColInfo col = new TColInfo(vColIndex, 0, Convert.ToString(vColIndex), 0, 0);
                mPropSheet.SetColInfo(col, vColIndex);
            }

            SetRows();

            mPhaseOverlapsWnd = new SynOverlapFrm();
            mPhaseOverlapsWnd.SetOwnerForm(this, ChildFormContainer);

            mPropSheet.SettingUp(false);

            #endregion
        }

        public void SB4Click(object Sender, RoutedEventArgs e)
        {
            int curentD;

            // Reads the third character of the sender's control name, converts it with
            // GrapHelpUnitUnit.dVal and passes the result to GotoD; a name whose third character
            // is '4' gives 4. The name must have at least three characters.
            curentD = GrapHelpUnitUnit.dVal(((Control)Sender).Name[2].ToString());

            GotoD(curentD);
        }

        public void CloseBoxClick(object Sender, RoutedEventArgs e)
        {
            SynMainFrmModel.frmSynchroMain.OpenMapView();
        }
        /// <summary>
        /// Defines rows 0 to 6, which matches SIGNAL_HEAD_ROWS_NUMBER. UpdateData fills rows 1 to 6
        /// by these indices, and DataChanged uses rows 5 and 6 for the two channels.
        /// </summary>
        private void SetRows()
        {
            TRowInfo row = new TRowInfo();

            mPropSheet.RowCount = SynVirtualControllerFrmUnit.SIGNAL_HEAD_ROWS_NUMBER;

            row = new TRowInfo(eRowType.riNumber, 0, 32, 0, "Signal Head ID", "Signal Head ID", eRowDataSource.rdsCUSTOM);
            mPropSheet.SetRowInfo(row, 0);

            row = new TRowInfo(eRowType.riCombo, 0, 12, 0, "Controlled Movements", "Controlled Movements", eRowDataSource.rdsCUSTOM);
            mPropSheet.SetRowInfo(row, 1);

            row = new TRowInfo(eRowType.riNumber, 0, 32, 0, "Node ID", "Node ID", eRowDataSource.rdsCUSTOM);
            mPropSheet.SetRowInfo(row, 2);

            row = new TRowInfo(eRowType.riNumber, 0, 32, 0, "Signal Head Type", "Signal Head Type", eRowDataSource.rdsCUSTOM);
            mPropSheet.SetRowInfo(row, 3);

            row = new TRowInfo(eRowType.riCombo, 0, 12, 0, "Signal Head Is Shown or Hidden", "Shown or Hidden", eRowDataSource.rdsCUSTOM);
            mPropSheet.SetRowInfo(row, 4);

            row = new TRowInfo(eRowType.riNumber, 0, 16, 0, "Signal Head Channel 1", "Signal Head Channel 1", eRowDataSource.rdsCUSTOM);
            mPropSheet.SetRowInfo(row, 5);

            row = new TRowInfo(eRowType.riNumber, 0, 16, 0, "Signal Head Channel 2", "Signal Head Channel 2", eRowDataSource.rdsCUSTOM);
            mPropSheet.SetRowInfo(row, 6);
        }

        protected override eChildWindow PropFormType()
        {
            return eChildWindow.cwVirtualController;
        }

        /// <summary>
        /// Returns an empty string on every path.
        /// </summary>
        public override string SetNodeApproachProject(int node_id, int approach_id, SynProject project)
        {
            string SetNodeApproachProjectRet = string.Empty;
            TSignalized curNode;
            TVirtualController SignalController;
            SetNodeApproachProjectRet = "";

            this.mPhaseOverlapsWnd.Visibility = System.Windows.Visibility.Visible;
            this.mPhaseOverlapsWnd.SetPropFormNodeId(node_id);
            // The node lookup below reads mPropFormNodeId after this base call.
            base.SetNodeApproachProject(node_id, approach_id, project);

            if (!(NetManagerHelper.gNetManager.mNodes[this.mPropFormNodeId] is TSignalized))
                return SetNodeApproachProjectRet;

            curNode = (TSignalized)NetManagerHelper.gNetManager.mNodes[this.mPropFormNodeId];

            if (!(curNode.mSignalController is TVirtualController))
                return SetNodeApproachProjectRet;

            SignalController = (TVirtualController)curNode.mSignalController;

            this.mPropSheet.SettingUp(true);
            // Allows one column per signal head after the label column; with 3 heads, ColCount is
            // 4 and columns 1 to 3 get the labels "1" to "3".
            this.mPropSheet.ColCount = 1 + SignalController.mVirtualControllerData.mSignalsHeadsNumber;
            for (int vColIndex = 1; vColIndex < this.mPropSheet.ColCount; vColIndex++)
            {
                TColInfo Col = new TColInfo(vColIndex, 0, Convert.ToString(vColIndex), 0, 0);
                this.mPropSheet.SetColInfo(Col, vColIndex);
            }
            this.mPropSheet.SettingUp(false);

            return SetNodeApproachProjectRet;
        }

        public override void UpdateData()
        {
            if (!(NetManagerHelper.gNetManager.mNodes[mPropFormNodeId] is TSignalized curNode))
            {
                return;
            }

            if (!(curNode.mSignalController is TVirtualController signalController))
            {
                return;
            }

            // Heads are indexed from 1, so head i is shown in column i.
            for (int i = 1; i <= signalController.mVirtualControllerData.mSignalsHeadsNumber; i++)
            {
                var signalHead = signalController.mVirtualControllerData.mSignalsHeads[i];

                // Builds the movement label from the approach label, using approach id minus one
                // as the index, and appends up to three direction strings. A direction value of 0
                // is skipped, and any other value indexes SIM_DIRECTION_STRINGS at value minus
                // one.
                var val = GrapHelpUnitUnit.APPROACH_WORLD_POINT_LABELS[signalHead.mSignalHeadApproachId - 1];

                for (int j = 1; j <= 3; j++)
                {
                    if ((byte)signalHead.mSignalHeadDirections[j] != 0)
                        val += GrapHelpUnitUnit.SIM_DIRECTION_STRINGS[(byte)signalHead.mSignalHeadDirections[j] - 1];
                }

                mPropSheet.SetCellString(i, 1, val, eCellStat.csOutput);
                mPropSheet.SetCellLong(i, 2, signalHead.mNodeId, eCellStat.csOutput);
                mPropSheet.SetCellString(i, 3, SimSignalsBoxUnitUnit.SIM_SIGNAL_BOX_TYPE_STRINGS[(int)signalHead.mSignalsBoxType], eCellStat.csOutput);
                // Row 4 shows "Shown" or "Hidden" according to mToDraw.
                if (signalHead.mToDraw)
                {
                    mPropSheet.SetCellString(i, 4, "Shown", eCellStat.csOutput);
                }
                else
                {
                    mPropSheet.SetCellString(i, 4, "Hidden", eCellStat.csOutput);
                }
                mPropSheet.SetCellLong(i, 5, signalHead.mSignalHeadChannels[1], eCellStat.csOutput);
                mPropSheet.SetCellLong(i, 6, signalHead.mSignalHeadChannels[2], eCellStat.csOutput);
            }

            // The overlap form is refreshed after the head cells.
            this.mPhaseOverlapsWnd.UpdateData();
        }

        /// <summary>
        /// c is the head column and r is the attribute row. Row 5 stores ldata as channel 1 of head
        /// c and row 6 as channel 2; every other row is ignored.
        /// </summary>
        protected override void DataChanged(object Sender, int c, int r, int ldata, string data)
        {
            VirtualControllerData controllerData = new VirtualControllerData();

            // Returns without changes when mPropFormNodeId is 0.
            if (mPropFormNodeId == 0)
                return;

            if (!(NetManagerHelper.gNetManager.mNodes[mPropFormNodeId] is TSignalized curNode))
                return;

            if (!(curNode.mSignalController is TVirtualController signalController))
                return;

            controllerData = signalController.mVirtualControllerData;

            switch (r)
            {
                case 5:
                    controllerData.mSignalsHeads[c].mSignalHeadChannels[1] = ldata;
                    break;
                case 6:
                    controllerData.mSignalsHeads[c].mSignalHeadChannels[2] = ldata;
                    break;
                default:
                    break;
            }
        }
    }

    public class SynVirtualControllerFrmUnit
    {
        /// <summary>
        /// Must equal the number of rows that SetRows defines.
        /// </summary>
        public static readonly int SIGNAL_HEAD_ROWS_NUMBER = 7;
    }
}
