/*
 * Declares the version-11 contracts and small value types for data kept per scenario. Each
 * dictionary is keyed by scenario Guid and can be emptied, can drop one key, and can
 * check-create-clear the value for a key. A master dictionary also adds and removes child
 * dictionaries.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using AdditionalClasses.Legacy;
using SynchroStudio.Models.V11.Core;
using SynchroStudio.Models.V11.Json;
using SynchroStudio.Models.V11.Visitors;
using SynchroStudio.Utils.DXF;
using SynchroStudio.Utils.GraphHelp;

namespace SynchroStudio.Models.V11.Scenario
{
	public interface IScenarioDictionary
	{
		List<Guid> DictKeys { get; }
		void empty();
		void Remove(Guid key);
		void CheckCreateValueClear(Guid key);
	}

	/// <summary>
	/// The out modifier makes this covariant, so a master typed for a derived scenario class can be
	/// used where one for TScenarioBase is expected.
	/// </summary>
	public interface IMasterScenarioDictionary<out TValue> : IScenarioDictionary where TValue : TScenarioBase
	{
		void AddChildDictionary(IScenarioDictionary value);

		void RemoveChildDictionary(IScenarioDictionary value);
	}

	public interface IScenarioizedNetObjectBase
	{
		void AssignWithScenarios(TBaseClass own, TBaseClass src, TScenarioAssignInfo aScenarioAssignInfo);
	}

	public enum eScenarioAssignType
	{
		satSingleScenario = 0, satAllScenarios = 1, satOneToMany = 2
	};

	/// <summary>
	/// Pairs an assign type with source and destination scenario IDs for AssignWithScenarios.
	/// </summary>
	public struct TScenarioAssignInfo
	{
		public eScenarioAssignType ScenarioAssignType;
		public Guid SourceScenarioID;
		public Guid DestinationScenarioID;
	};

	public struct TScenario
	{
		public Guid id;
		public string name;
		public string description;
	};

	/// <summary>
	/// Backed by a byte, with members 0, 1 and 2 in declared order.
	/// </summary>
	public enum eYieldPoint:byte {ypSingle,ypFlexible,ypLate};

	[Flags]
	public enum sSequencePlanEnum
	{
		spAuto,
		spNonStandard,
		sp1256,
		sp3478
	};

}
