using HCM6thLib;
using Newtonsoft.Json;
using SynchroStudioCore.Common;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Synchro;
using SynchroStudioCore.Synchro.Models.HCM.HCM6th;
using SynchroStudioCore.Synchro.Models.HCM.HCM6th.Structs;
using SynchroStudioPresentation;
using SynchroStudioPresentation.HCM.HCM6th;
using Xunit;

namespace SynchroStudioTests.HCM
{
    // The HCM 6th Edition vehicle window: its presenter runs SignalHCM6thSupport on the signal (UpdateHCMCalcs), which
    // reads the timing and lane groups, runs HCM6thLib and writes the results back; the EB through row shows them.
    public class HCM6thVehiclePresenterTests
    {
        /// <summary>
        /// A window with no listeners, so raising PropertyChanged does nothing.
        /// </summary>
        private sealed class Window : IInvokeNotifyPropertyChanged
        {
            public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

            public void NotifyPropertyChanged(string propertyName = "") =>
                PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }

        [Fact]
        public void VehiclePresenter_RunsTheAnalysisAndShowsTheEngineDelay()
        {
            var m = new HCM7thSignalSupportTests.Model(500, 400);
            m.Volumes(m.EB, 50, 600, 80);
            m.Volumes(m.WB, 60, 500, 70);
            m.Volumes(m.NB, 40, 300, 50);
            m.Volumes(m.SB, 30, 250, 40);
            SynSignal sig = m.Sig;

            // The row shown is the EB through movement of node 1.
            var p = new HCM6thVehiclePresenter(new Window()) { Network = m.Net, NodeId = 1, ApproachId = m.EB, Direction = DirectionEnum.LN_THRU };
            p.UpdateHCMCalcs();

            // the engine run by hand on the same input
            var input = new HCM6th_SIGNAL_IN();
            var support = new SignalHCM6thSupport(m.Session);
            support.ClearContent(ref input);
            // An empty string means the node passes the check and the input can be read.
            Assert.Equal(string.Empty, HCM6th_SignalSupportNodeCompliance.CheckNodeCompliant(m.Session.HCM6thSignalNodeData, ref sig));
            Assert.Equal(string.Empty, SignalHCM6thSupportParseData.ReadSynchroInput(m.Session.HCM6thSignalNodeData, sig, input));
            var engine = JsonConvert.DeserializeObject<HCM6th_SIGNAL_IN>(
                new HCM6thInterface().HCM6thEdition_Signalized(JsonConvert.SerializeObject(input, new FloatFormatConverter())));

            // Control delay of the group timed by phase 2 (EB through) is uniform plus incremental
            // plus d3 delay.
            float delay = 0;
            for (int t = 1; t <= 8; t++)
                for (int k = 1; k <= 3; k++)
                    if (engine.TimerPhaseAssign[1, t, k] == 2)
                        delay = engine.TimerGroupUniformDelay[1, t, k] + engine.TimerGroupIncDelay[1, t, k] + engine.TimerGroupD3Delay[1, t, k];
            Assert.True(delay > 0);
            Assert.Equal(delay, sig.mHCM6th.GetControlDelay(2), 4);
            // The row holds the delay in tenths of a second, rounded half away from zero: 12.35 s
            // shows as 124.
            Assert.Equal((int)System.Math.Round(10f * delay, System.MidpointRounding.AwayFromZero), p.HCMLaneGroupDelay);
            Assert.Equal(sig.mHCM6th.LOSByDelay(delay), p.HCMLaneGroupLOS);
        }

        // A right turn sharing the through lane group: the RTOR volume set on that (rightmost) group is what the row shows.
        [Fact]
        public void RtorVolume_ShownOnASharedThroughRightGroup()
        {
            var m = new HCM7thSignalSupportTests.Model(500, 400);
            m.Volumes(m.EB, 50, 600, 80);
            // With no right-turn group, the right turns ride in the through group, the rightmost
            // one on the approach.
            m.Sig.GetApproach(m.EB).lngrps[(int)DirectionEnum.LN_RIGHT_TURN] = null;
            var p = new HCM6thVehiclePresenter(new Window()) { Network = m.Net, NodeId = 1, ApproachId = m.EB, Direction = DirectionEnum.LN_THRU };
            // The setter has to find the shared group; the getter reads the same value back from
            // it.
            p.RTORVolume = 30;
            Assert.Equal(30, p.RTORVolume);
        }

        // In a metric project the total work zone width is typed in decimetres and kept in feet.
        [Fact]
        public void WorkZoneWidth_TypedInAMetricProjectIsKeptInFeet()
        {
            var m = new HCM7thSignalSupportTests.Model(500, 400);
            m.Volumes(m.EB, 50, 600, 80);
            // Metric is set before the analysis, so the presenter reads and writes widths in
            // metric units.
            m.Net.mIsMetric = true;
            var p = new HCM6thVehiclePresenter(new Window()) { Network = m.Net, NodeId = 1, ApproachId = m.EB, Direction = DirectionEnum.LN_THRU };
            p.UpdateHCMCalcs();
            p.WorkZoneOnApproach = true;
            // A width 10 below the approach width, in the unit the window shows.
            int width = (int)p.GetApproachWidth() - 10;
            p.TotalApproachLaneWidth = GrapHelpUnitUnit.OverrideData(width);
            // Stored value = typed decimetres × DECIMETER_TO_FEET, checked to 2 decimal places.
            Assert.Equal(width * GrapHelpUnitUnit.DECIMETER_TO_FEET, p.Approach.approachScenario.mHCM6thWorkZoneTotalApproachWidthInFeet, 2);
        }
    }
}
