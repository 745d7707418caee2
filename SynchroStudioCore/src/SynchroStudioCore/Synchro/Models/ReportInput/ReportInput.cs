using SynchroStudioCore.Models.V12.Core;

namespace SynchroStudioCore.Synchro.Models.ReportInput
{
    // What a report page is made from, as the report writer's HCM 6th roundabout routine reads it
    // (DoCreateReportHCM6thRoundabout(CreateReport_Parameters)).

    // hands the routine the input object of its page
    public interface ICreateReport_PageInputProvider
    {
        object getInputObject { get; }
    }

    // the parameters of one report page
    public class CreateReport_Parameters
    {
        /// <summary>
        /// The provider is stored as given, with no null check.
        /// </summary>
        public CreateReport_Parameters(ICreateReport_PageInputProvider pageInputProvider)
        {
            PageInputProvider = pageInputProvider;
        }

        public ICreateReport_PageInputProvider PageInputProvider { get; }
    }

    // the input of an HCM 6th roundabout page: the node reported
    public class CreateReport_InputObjectProvider_HCM6thRoundabout : ICreateReport_PageInputProvider
    {
        public CreateReport_InputObjectProvider_HCM6thRoundabout(CoreNode node)
        {
            oCNode = node;
        }

        public CoreNode oCNode { get; }

        /// <summary>
        /// The input object is this provider itself, and the node is reached through oCNode.
        /// </summary>
        public object getInputObject => this;
    }
}
