using System.Collections.Generic;

namespace SynchroStudioCore.Models
{
    public interface IModelBase : IObserveableModel
    {
        // Does not take lifetime so don't dispose
        List<IModelBase> GetRequiredModels();

        // Takes lifetime 
        void AddRequiredModel(IModelBase aModel);

        /// <summary>
        /// AddRequiredModel takes lifetime, but the list from GetRequiredModels does not, so
        /// release required models through this call.
        /// </summary>
        void FreeRequiredModels();

        // Call init function after creating models to get them in good state
        // if called more than once will not make change.
        bool Init(bool aShowErrors);
    }
}
