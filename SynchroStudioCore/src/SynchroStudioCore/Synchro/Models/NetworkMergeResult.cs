/*
 * Reports a network merge: a success flag plus a message list that starts empty, never null.
 */
using System.Collections.Generic;

namespace SynchroStudioCore.Synchro.Models
{
    public class NetworkMergeResult
    {
        public bool Success { get; set; }

        public List<NetworkMergeMessageModel> MergeMessages { get; } = new List<NetworkMergeMessageModel>();
    }
}
