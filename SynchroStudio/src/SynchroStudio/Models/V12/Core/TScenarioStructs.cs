/*
 * Holds a scenario's Guid key together with its name and description.
 */
using System;

namespace SynchroStudio.Models.V12.Core
{
    public struct TScenario
	{
		public Guid id;
		public string name;
		public string description;
	};

}
