using System;
using System.Collections.Generic;
using SynchroStudioCore.Models.V12.Core;

namespace SynchroStudioCore.Synchro
{
    // A copy of the timing plans of a network's signals (by the first node of each plan), kept while the cycle
    // optimizer tries cycle lengths and put back with SynNetwork.RestoreNetNodesTimePlans.
    public class TNetNodesTimePlans : IDisposable
    {
        /// <summary>
        /// Keyed by each plan's first node ID. Dispose only empties the dictionary and leaves the
        /// plans as they are.
        /// </summary>
        public readonly Dictionary<int, CoreTimePlan> Plans = new Dictionary<int, CoreTimePlan>();

        public void Dispose()
        {
            Plans.Clear();
        }
    }
}
