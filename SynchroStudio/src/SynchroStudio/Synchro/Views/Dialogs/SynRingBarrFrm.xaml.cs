// The Ring and Barrier Designer of the main window (FrmMain.RingandBarrierDesigner1Click: new
// SynRingBarrFrm.Show(nodeId)): it lists the phases of the signal's time plan with their ring, barrier and position and
// writes them back on OK (the plan's sequence table is rebuilt with CoreTimePlan.UpdRingBarrs).
using System.Collections.Generic;
using System.Windows;
using SynchroStudioCore.Models.V12.Core;

namespace SynchroStudio.Synchro.Views
{
    public partial class SynRingBarrFrm : Window
    {
        /// <summary>
        /// One grid row per phase of the plan; the grid edits these objects in place, and OK copies
        /// them back into the plan's arrays, indexed by PhaseId.
        /// </summary>
        public class PhaseRingRow
        {
            public int PhaseId { get; set; }
            public int Ring { get; set; }
            public int Barrier { get; set; }
            public int Position { get; set; }
        }

        private CoreNetwork FNetwork;
        private CoreTimePlan FTimePlan;
        private readonly List<PhaseRingRow> FRows = new List<PhaseRingRow>();

        public SynRingBarrFrm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Reads the node's time plan from the active network; when the node or its plan is missing
        /// it returns before the window is shown.
        /// </summary>
        public void Show(int nodeId)
        {
            FNetwork = SynMainFrmModel.frmSynchroMain.LoadedProject.ActiveNetwork;
            FTimePlan = FNetwork.NetNode(nodeId)?.GetTimePlan();
            if (FTimePlan == null)
            {
                return;
            }

            Title = "Ring and Barrier Designer - node " + nodeId;
            TTimePlanScenario plan = FTimePlan.timePlanScenario;
            // Phase ids run from 1 to MAX_PHASE_ID inclusive; only ids with a phase object get a
            // row, so gaps in the numbering are skipped.
            for (int p = 1; p <= CoreTimePlan.MAX_PHASE_ID; p++)
            {
                if (FTimePlan.GetCPhaseObject(p) != null)
                {
                    FRows.Add(new PhaseRingRow { PhaseId = p, Ring = plan.mTimePlanRings[p], Barrier = plan.mTimePlanBarriers[p], Position = plan.mTimePlanPhasePosn[p] });
                }
            }
            PhaseGrid.ItemsSource = FRows;
            Show();
        }

        private void OkBtnClick(object sender, RoutedEventArgs e)
        {
            // Commits the cell still being edited, so its value reaches its row before the checks
            // read it.
            PhaseGrid.CommitEdit();
            foreach (PhaseRingRow row in FRows)
            {
                // The first row outside the range shows the message and returns: nothing is
                // written back and the window stays open.
                if (row.Ring < 1 || row.Ring > 4 || row.Barrier < 1 || row.Barrier > 4 || row.Position < 0)
                {
                    MessageBox.Show(this, "Phase " + row.PhaseId + ": ring and barrier must be 1 to 4.", Title);
                    return;
                }
            }

            // Every row is written back only after all rows have passed, so the plan is never left
            // partly updated; UpdRingBarrs then rebuilds the sequence from these arrays.
            TTimePlanScenario plan = FTimePlan.timePlanScenario;
            foreach (PhaseRingRow row in FRows)
            {
                plan.mTimePlanRings[row.PhaseId] = row.Ring;
                plan.mTimePlanBarriers[row.PhaseId] = row.Barrier;
                plan.mTimePlanPhasePosn[row.PhaseId] = row.Position;
            }
            FTimePlan.UpdRingBarrs();
            FNetwork.mNetworkIsChanged = true;
            Close();
        }

        private void CancelBtnClick(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
