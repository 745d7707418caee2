using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using SynchroStudio.Synchro.Interfaces;
using SynchroStudio.Synchro.Views;

namespace SynchroStudio.Synchro.ViewModels
{
    /// <summary>
    /// The base of the view models that TMVVMController creates for its views (the ATMS import, export and manage
    /// views). The controller gives it the panel it shows in, its view, two parameters, the models it needs
    /// (AddModel), the view's update callback, then calls Init.
    /// </summary>
    public abstract class SynViewModelBase : IViewModelBase
    {
        /// <summary>
        /// Kept in the order added. GetModel returns the first match of a type.
        /// </summary>
        private readonly List<object> FModels = new List<object>();
        private TUpdateView FUpdateView;

        public Panel ViewParent { get; set; }
        public SynParentViewFormBase ViewForm { get; set; }
        public object Param1 { get; set; }
        public object Param2 { get; set; }

        public List<object> GetModels() => FModels;

        public void AddModel(object aModel)
        {
            FModels.Add(aModel);
        }

        /// <summary>The first model of the given type that the controller gave.</summary>
        protected T GetModel<T>() where T : class => FModels.OfType<T>().FirstOrDefault();

        /// <summary>
        /// Disposes every model that implements IDisposable, then empties the whole list.
        /// </summary>
        public void FreeModels()
        {
            foreach (IDisposable model in FModels.OfType<IDisposable>())
            {
                model.Dispose();
            }
            FModels.Clear();
        }

        /// <summary>
        /// Same as UpdateView, for callers that only know the event.
        /// </summary>
        public void NotifyEvent() => UpdateView();

        public abstract void Init();

        public void SetUpdateViewCallback(TUpdateView aupdateView)
        {
            FUpdateView = aupdateView;
        }

        /// <summary>
        /// Does nothing until the controller sets the callback.
        /// </summary>
        public void UpdateView()
        {
            FUpdateView?.Invoke();
        }
    }
}
