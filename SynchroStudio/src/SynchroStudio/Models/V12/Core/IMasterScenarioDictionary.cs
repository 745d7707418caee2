/*
 * Declares the version-12 scenario dictionary contracts: one keyed by scenario Guid with empty,
 * remove and check-create-clear, and a master that also adds and removes child dictionaries.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using AdditionalClasses.Legacy;
using SynchroStudio.Models.V12.Core;
using SynchroStudio.Models.V12.Json;
using SynchroStudio.Utils.DXF;
using SynchroStudio.Utils.GraphHelp;

namespace SynchroStudio.Models.V12.Core
{
    public interface IScenarioDictionary
    {
        List<Guid> DictKeys { get; }
        void empty();
        void Remove(Guid key);
		void CheckCreateValueClear(Guid key);
	}

    /// <summary>
    /// Covariant in TValue, so a master for a derived scenario type fits where TScenarioBase is
    /// expected.
    /// </summary>
    public interface IMasterScenarioDictionary<out TValue> : IScenarioDictionary where TValue : TScenarioBase
    {
        void AddChildDictionary(IScenarioDictionary value);

        void RemoveChildDictionary(IScenarioDictionary value);
    }
}
