using SynchroStudio.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;

namespace SynchroStudioCore.Synchro.Models
{
    /// <summary>
    /// The network as a model of the MVVM controller (model synNetModelFacade, which the ATMS integration model
    /// requires): one object for the session (GetSingletonObject, which the controller calls for singleton models),
    /// over the session's current network. MVVMDefinitionsHelper and TMVVMController make it.
    /// </summary>
    public class CoreNetworkModelFacade : TModelBase
    {
        /// <summary>
        /// Created once, at type initialization, and shared by every caller.
        /// </summary>
        private static readonly CoreNetworkModelFacade FInstance = new CoreNetworkModelFacade();

        public static CoreNetworkModelFacade GetSingletonObject() => FInstance;

        /// <summary>
        /// Read on every access, so it follows the session when the current network changes.
        /// </summary>
        public CoreNetwork Network => SynchroDesktopSession.ProjectModel.CurrentNet;

        /// <summary>Loads when the session has a network.</summary>
        public override bool Init(bool aShowErrors) => Network != null;
    }
}
