using System;
using Newtonsoft.Json.Linq;
using SynchroStudioCore.Common.MappedFields;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using Xunit;

namespace SynchroStudioTests.Core
{
    public class MappedFieldsTests
    {
        [Fact]
        public void TimePlanScenarioSurvivesJsonRoundTrip()
        {
            var source = new TTimePlanScenario(null, null);
            source.mTimePlanCycle = 900;
            source.mTimePlanControlType = ControlTypeEnum.ACT_COORDINATED_CONTROLLER_TYPE;
            source.RefPos = eRefPos.ref170;
            source.mTimePlanIsLocked = true;
            source.SequencePlan.Include(sSequencePlanEnum.sp1256);
            source.mTimePlanRings[2] = 1;
            source.mTimePlanPedHoldPhases[1, 4] = 8;
            source.mTimePlaneBarRingPosPhases[1, 2, 3] = 6;

            // One round trip covers an int, an enum, a bool, a set member, and elements of one-,
            // two- and three-dimensional arrays.
            JObject json = MapPersist.MapToJSON(source.FieldMap);
            var copy = new TTimePlanScenario(null, null);
            // The copy starts fresh, so each value checked below can only have come from the JSON.
            MapPersist.JSONToMap(copy.FieldMap, json);

            Assert.Equal(900, copy.mTimePlanCycle);
            Assert.Equal(ControlTypeEnum.ACT_COORDINATED_CONTROLLER_TYPE, copy.mTimePlanControlType);
            Assert.Equal(eRefPos.ref170, copy.RefPos);
            Assert.True(copy.mTimePlanIsLocked);
            Assert.True(copy.SequencePlan.Contains(sSequencePlanEnum.sp1256));
            Assert.Equal(1, copy.mTimePlanRings[2]);
            Assert.Equal(8, copy.mTimePlanPedHoldPhases[1, 4]);
            Assert.Equal(6, copy.mTimePlaneBarRingPosPhases[1, 2, 3]);
        }

        [Fact]
        public void RecordAndStringFieldsRoundTripAndAssignCopiesThem()
        {
            var source = new TApproachScenario(null, null);
            source.FTravelTime = new Overridable { mDataAndFlag = 123 };
            source.strHCM6thTWSCPedApproachLOS = "C";
            source.mHCM6thCrosswalkWidthInFeet = 12.5f;
            source.sinkWtFact[4] = 100;

            var copy = new TApproachScenario(null, null);
            // assign has to carry a record field, a string, a float and an array element.
            copy.assign(source);

            Assert.Equal(123, copy.FTravelTime.mDataAndFlag);
            Assert.Equal("C", copy.strHCM6thTWSCPedApproachLOS);
            Assert.Equal(12.5f, copy.mHCM6thCrosswalkWidthInFeet);
            Assert.Equal(100, copy.sinkWtFact[4]);
        }

        [Fact]
        public void ScenarioDictionaryCreatesSelectedAndPassesRemovalToChildren()
        {
            Guid selected = Guid.NewGuid();
            // Both dictionaries read the same selected id, so the node dictionary's entry is found
            // under the id that the network uses.
            var network = new TScenarioDictionary<TNetworkScenario>(() => new TNetworkScenario(null, null), () => selected);
            var node = new TScenarioDictionary<TNodeScenario>(() => new TNodeScenario(null, null), () => selected);
            network.AddChildDictionary(node);

            network.Selected().ScenarioName = "AM peak";
            node.Lookup(selected).mControllerPatternNumber = 3;

            Assert.Equal("AM peak", network.Lookup(selected).ScenarioName);
            Assert.Equal(selected, network.Selected().scenarioID);
            // Removing the key from the parent also removes it from every child added with
            // AddChildDictionary.
            network.Remove(selected);
            Assert.Empty(network.DictKeys);
            Assert.Empty(node.DictKeys);
        }

        [Fact]
        public void MissingArrayKeepsValuesAndEnumReadsOrdinal()
        {
            var scenario = new TTimePlanScenario(null, null);
            scenario.mTimePlanRings[1] = 3;
            // The JSON has no array fields, and those arrays keep their current values. The enum
            // is given as its integer ordinal.
            var json = new JObject { ["RefPos"] = (int)eRefPos.refRed, ["mTimePlanCycle"] = 600 };

            MapPersist.JSONToMap(scenario.FieldMap, json);

            Assert.Equal(3, scenario.mTimePlanRings[1]);
            Assert.Equal(eRefPos.refRed, scenario.RefPos);
            Assert.Equal(600, scenario.mTimePlanCycle);
        }

        [Fact]
        public void NullStringMemberCopiesAsEmpty()
        {
            var source = new TApproachScenario(null, null);
            source.strHCM6thTWSCPedApproachLOS = null;
            var copy = new TApproachScenario(null, null);
            copy.strHCM6thTWSCPedApproachLOS = "C";

            // A null source string comes out as string.Empty, not null, and it still overwrites
            // the existing "C".
            copy.assign(source);

            Assert.Equal(string.Empty, copy.strHCM6thTWSCPedApproachLOS);
        }
    }
}
