/*
 * Carries one merge diagnostic: the target scenario, the intersection, what happened and how
 * severe it is.
 */
using SynchroStudioCore.Common.SupportClasses;
using System;
namespace SynchroStudioCore.Synchro.Models
{
    public class NetworkMergeMessageModel
    {
        public Guid ScenarioId { get; set; }
        public Int32 IntersectionId { get; set; }
        public NetworkMergeMessageType Message { get; set; }
        public ValidationMessageType MessageType { get; set; }
    }
}
