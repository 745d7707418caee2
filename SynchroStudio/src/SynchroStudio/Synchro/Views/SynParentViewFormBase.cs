// The base of the MVVM child windows (the ATMS import/export/manage windows) that TMVVMController creates: a
// docked child form with a view model (SetViewModel/GetViewModel), a side of the main window
// (SetPosition/GetPosition), the main window's UI-update callback (UpdateUICallback), and NotifyEvent, which
// the view model calls when its data changed.
using System;
using SynchroStudio.Synchro.Interfaces;
using SynchroStudioCore.Common.SupportClasses;

namespace SynchroStudio.Synchro.Views
{
    public abstract class SynParentViewFormBase : SynParentChildForm
    {
        /// <summary>
        /// A new view starts on the left side of the main window.
        /// </summary>
        private eViewPosition _position = eViewPosition.vpLeft;

        /// <summary>The main window's callback that refreshes its UI after the view changed the project.</summary>
        public Action UpdateUICallback { get; set; }

        public IViewModelBase ViewModel { get; private set; }

        /// <summary>
        /// Sets DataContext too, so the view's bindings switch to the new view model at once rather
        /// than at the next FormCreate.
        /// </summary>
        public virtual void SetViewModel(IViewModelBase aViewModel)
        {
            ViewModel = aViewModel;
            DataContext = aViewModel;
        }

        public IViewModelBase GetViewModel()
        {
            return ViewModel;
        }

        /// <summary>Called by the view model when its data changed: the view shows it again.</summary>
        public abstract void NotifyEvent();

        /// <summary>Whether the view sets the width of the panel it is docked in.</summary>
        public virtual bool IsControllingWidth()
        {
            // By default the panel keeps its own width; views that size it override this.
            return false;
        }

        /// <summary>
        /// The view's start, which each view's own FormCreate calls first (the export view's XAML calls it when the
        /// view is loaded, after the controller gave it its view model): the view starts on the left side of the main
        /// window (the view's own FormCreate then sets its side) and is bound to its view model.
        /// </summary>
        public virtual void FormCreate(object Sender)
        {
            // Resets the side to vpLeft, so a SetPosition made before FormCreate is lost: set the
            // side after this call.
            _position = eViewPosition.vpLeft;
            // If no view model was given yet, this binds the view to null.
            DataContext = ViewModel;
        }

        public void SetPosition(eViewPosition aPosition)
        {
            _position = aPosition;
        }

        public eViewPosition GetPosition()
        {
            return _position;
        }

        protected override void FormPrepare()
        {
            // Both preparing the form and a UI update from the main window redraw the view from
            // its view model.
            NotifyEvent();
        }

        public override void UpdateUI()
        {
            NotifyEvent();
        }
    }
}
