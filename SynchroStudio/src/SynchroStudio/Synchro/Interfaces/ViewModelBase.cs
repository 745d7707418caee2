/*
 * Declares the contract for a view model: it holds a list of models, receives event notifications,
 * initializes, and refreshes its view through a registered parameterless delegate.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;

namespace SynchroStudio.Synchro.Interfaces
{
    public delegate void TUpdateView();
    public interface IViewModelBase
    {
        Panel ViewParent { get; }
        List<Object> GetModels();
        void AddModel(Object aModel);
        void FreeModels();
        void NotifyEvent();
        void Init();
        void SetUpdateViewCallback(TUpdateView aupdateView);
        void UpdateView();
    }
}
