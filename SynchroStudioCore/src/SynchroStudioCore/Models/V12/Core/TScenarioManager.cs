/*
 * A scenario record of GUID, name and description; it matches the V11 TScenario field for field
 * but is a separate type.
 */
using System;
using System.Xml.Serialization;
using SynchroStudioCore.Common.SupportClasses;

namespace SynchroStudioCore.Models.V12.Core
{
    #region Scenario Structures

    // structure used for Scenario object
    //##ModelId=3B74648C0143
    public struct TScenario {
        public Guid id;
        public string name;
        public string description;
    }
    #endregion
}
