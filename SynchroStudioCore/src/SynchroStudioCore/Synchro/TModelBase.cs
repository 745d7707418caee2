using System.Collections.Generic;

namespace SynchroStudioCore.Synchro
{
    /// <summary>
    /// The base of the models that the MVVM controller (TMVVMController) creates for a view model. A model is a
    /// singleton (GetSingletonObject) or gets its own instances of the models it requires; Init loads it and tells
    /// whether it could.
    /// </summary>
    public abstract class TModelBase
    {
        public bool IsSingleton { get; set; }

        /// <summary>
        /// The models this one needs besides itself.
        /// </summary>
        public List<TModelBase> RequiredModels { get; } = new List<TModelBase>();

        /// <summary>
        /// Returns whether the model could be loaded.
        /// </summary>
        public abstract bool Init(bool aShowErrors);
    }
}
