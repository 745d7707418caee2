/*
 * Defines network merging driven by a set of merge options, plus a query that returns the
 * validation messages for the same option set.
 */
using System.Collections.Generic;

using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Synchro.Models;

namespace SynchroStudioCore.Synchro.Interfaces
{
    public interface ISynNetworkMerger
    {
        NetworkMergeResult MergeNetworks(SetOf<sMergeOptionsEnum> mergeOptions);
        List<NetworkMergeMessageModel> GetMergeValidationMessages(SetOf<sMergeOptionsEnum> mergeOptions);
    }
}
