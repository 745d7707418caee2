using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using Xunit;

namespace SynchroStudioTests.Units
{
    public class MetricUnitsTests
    {
        // The UTDF network record writes the stored heavy vehicle length like vehLength, with the network's
        // decimals (MetDec): a metric network keeps it in decimeters, so the 45 ft default reads 13.7 m.
        [Fact]
        public void StoredHeavyVehicleLengthIsInDecimetersInAMetricNetwork()
        {
            var net = new CoreNetwork(null);
            net.mIsMetric = true;
            Assert.Equal("13.7", GrapHelpUnitUnit.formatDecL(net.GetStoredHeavyVehicleLength(), net.MetDec()));
            net.UpdateStoredHeavyVehicleLength(150);
            Assert.Equal(150, net.GetStoredHeavyVehicleLength());
        }
    }
}
