using SynchroStudioCore.Common.Constants;
using SynchroStudioPresentation;
using Xunit;

namespace SynchroStudioTests.HCM
{
    // The HCM node windows' cycle row: NodePresenter.TrySetCycle takes the cycle in seconds, stores it in tenths on the
    // signal's time plan, and answers Locked (with the locked-timings message) when the timings are locked.
    public class NodeCycleTests
    {
        [Fact]
        public void TrySetCycle_SetsTheCycleUnlessTheTimingsAreLocked()
        {
            var m = new HCM7thSignalSupportTests.Model(500, 400);
            var p = new NodePresenter(new Window()) { Network = m.Net, NodeId = 1 };

            Assert.Equal(NodePresenter.SetCycleResult.Set, p.TrySetCycle("120", out string error));
            Assert.Equal(string.Empty, error);
            // The cycle is kept in tenths of a second: 120 s becomes 1200.
            Assert.Equal(1200, m.Sig.GetTimePlan().timePlanScenario.mTimePlanCycle);

            m.Sig.GetTimePlan().timePlanScenario.mTimePlanIsLocked = true;
            Assert.Equal(NodePresenter.SetCycleResult.Locked, p.TrySetCycle("100", out error));
            Assert.Equal(CommonConstants.TIMINGS_LOCKED_VALUE_MESSAGE, error);
            // A locked plan keeps the earlier cycle untouched.
            Assert.Equal(1200, m.Sig.GetTimePlan().timePlanScenario.mTimePlanCycle);

            // Text that is not a number gives Invalid and a message rather than an exception.
            Assert.Equal(NodePresenter.SetCycleResult.Invalid, p.TrySetCycle("ninety", out error));
            Assert.NotEqual(string.Empty, error);
        }

        /// <summary>
        /// Only forwards change notices; nothing subscribes here.
        /// </summary>
        private sealed class Window : IInvokeNotifyPropertyChanged
        {
            public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

            public void NotifyPropertyChanged(string propertyName = "") =>
                PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }
    }
}
