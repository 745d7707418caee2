using System;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioTests.Utdf;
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
            // A network with no project behind it.
            var net = new CoreNetwork(null);
            net.mIsMetric = true;
            // 45 ft is 13.716 m. Kept in decimeters and formatted with MetDec decimals, it reads
            // "13.7".
            Assert.Equal("13.7", GrapHelpUnitUnit.formatDecL(net.GetStoredHeavyVehicleLength(), net.MetDec()));
            // The value given is stored as it is, with no conversion.
            net.UpdateStoredHeavyVehicleLength(150);
            Assert.Equal(150, net.GetStoredHeavyVehicleLength());
        }

        // Converting a node to metric scales its lane groups' turning speed and detectors like its other lengths.
        [Fact]
        public void ConvertingANodeToMetricScalesTurnSpeedAndDetectors()
        {
            var a = new TwoSignalsNetwork();
            CoreLaneGroup lg = a.LG(1, 3, DirectionEnum.LN_THRU);
            lg.laneGroupScenario.mTurnSpeed = 15;
            // One detector, so only slot 0 is in use.
            lg.mDetectsNumber = 1;
            lg.mLaneGroupDetects[0].mDetectorPosition = 100;
            lg.mLaneGroupDetects[0].mDetectorSize = 20;

            a.Net.NetNode(1).ConvertUnits(true);

            // 15 mph is about 24.1 km/h, rounded to 24.
            Assert.Equal(24, lg.laneGroupScenario.mTurnSpeed);
            // The expected values use the same constant and rounding as the conversion.
            Assert.Equal((short)Math.Round(100 / GrapHelpUnitUnit.DECIMETER_TO_FEET), lg.mLaneGroupDetects[0].mDetectorPosition);
            Assert.Equal((short)Math.Round(20 / GrapHelpUnitUnit.DECIMETER_TO_FEET), lg.mLaneGroupDetects[0].mDetectorSize);
        }
    }
}
