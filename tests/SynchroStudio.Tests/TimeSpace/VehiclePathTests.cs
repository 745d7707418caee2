using SynchroStudioCore.Synchro;
using Xunit;

namespace SynchroStudioTests.TimeSpace
{
    // TVehPath as TPathList.CreatePaths builds one: a vehicle reaches a 500 ft link's stop bar at 10 s (free flow), waits
    // in the queue 100 ft back from 12 s to 20 s and leaves at 22 s; AdjustTimes with a 10 s travel time moves each point
    // back by its share of the travel time (the entry by all of it, the queue point by a fifth, the stop bar not at all).
    public class VehiclePathTests
    {
        [Fact]
        public void QueuedVehicleTimesFollowTheTravelTime()
        {
            var path = new TVehPath();
            path.AddPoint(1000, 500);
            // A stop adds two points at the same position, one when the vehicle arrives and one
            // when it leaves, so the path has 4 points.
            path.AddStop(1200, 2000, 100);
            path.AddPoint(2200, 0);

            // Each point moves back by 1000 × position / 500. The entry moves from 1000 to 0, the
            // queue points from 1200 to 1000 and 2000 to 1800, and 2200 stays where it is.
            path.AdjustTimes(100, 500);

            Assert.Equal(4, path.NumPts());
            Assert.Equal(new[] { 0, 1000, 1800, 2200 }, new[] { path.GetTime100(0), path.GetTime100(1), path.GetTime100(2), path.GetTime100(3) });
            Assert.Equal(new[] { 500, 100, 100, 0 }, new[] { path.GetPosit(0), path.GetPosit(1), path.GetPosit(2), path.GetPosit(3) });
        }
    }
}
