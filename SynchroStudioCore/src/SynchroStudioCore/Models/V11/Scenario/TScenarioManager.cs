/*
 * Scenario value types: a scenario's GUID, name and description, and a TScenarioAssignInfo that
 * pairs an assignment mode with source and destination scenario GUIDs. The enums here repeat the
 * names and values of enums in SharedDefs but are distinct types, so moving a value between them
 * needs an explicit cast.
 */
using System;
using System.Xml.Serialization;
using SynchroStudioCore.ExtensionMethods;
using SynchroStudioCore.Models.V11.Visitors;
using SynchroStudioCore.Common.SupportClasses;

namespace SynchroStudioCore.Models.V11.Scenario
{
    #region Scenario Structures

    // structure used for Scenario object
    //##ModelId=3B74648C0143
    public struct TScenario {
        public Guid id;
        public string name;
        public string description;
    }

    public enum eScenarioAssignType {
        satSingleScenario,
        satAllScenarios,
        satOneToMany
    }

    public struct TScenarioAssignInfo {
        public eScenarioAssignType ScenarioAssignType;
        public Guid SourceScenarioID;
        public Guid DestinationScenarioID;
    }

    public enum eYieldPoint : byte {
        ypSingle,
        ypFlexible,
        ypLate
    }

    [Flags]
    public enum sSequencePlanEnum {
        spAuto = 0,
        spNonStandard = 1,
        sp1256 = 2,
        sp3478 = 3
    }

    #endregion
}
