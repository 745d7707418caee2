/*
 * Extends the observable model contract with a list of required models and an initialization step
 * that returns success and can show errors.
 */
using System;
using System.Collections.Generic;
using ObserverInterfaces;

namespace modelBase
{
    public interface IModelBase : IObserveableModel
    {
        List<IModelBase> GetRequiredModels();
        void AddRequiredModel(IModelBase aModel);
        void FreeRequiredModels();
        bool Init(Boolean aShowErrors);
    }
}
