using SynchroStudioCore.Models;

namespace SynchroStudioCore.Synchro.DataModels.TIA
{
    /// <summary>
    /// The TIA window's routing model (TfrmTIA._routingModel), made on the project whose TIA data (DatabaseTIA)
    /// the routing step reads. The window makes it and calls nothing on it.
    /// </summary>
    public class SynRoutingModel
    {
        /// <summary>
        /// The project is stored as given. Nothing here checks it for null.
        /// </summary>
        public SynRoutingModel(SynchroProjectModel synchroProjectModel)
        {
            ProjectModel = synchroProjectModel;
        }

        public SynchroProjectModel ProjectModel { get; }
    }
}
