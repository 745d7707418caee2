/*
 * Base for group property forms. It creates a PropFormPresenter and a matching event handler and
 * forwards node and approach selection to them; subclasses such as LaneGroupViewModel replace both
 * in their own constructors.
 */
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro;
using SynchroStudioPresentation;
using System;

namespace SynchroStudio.Synchro.ViewModels
{
    public class PropFormGroupViewModel : PropFormViewModelBase, System.ComponentModel.INotifyPropertyChanged
    {
        public PropFormEventHandler EventHandler => (PropFormEventHandler)_eventHandler;
        
        public PropFormGroupViewModel()
        {
            _presenter = new PropFormPresenter(this);
            _eventHandler = new PropFormEventHandler(Presenter);
        }

        private PropFormPresenter Presenter => (PropFormPresenter)_presenter;

        /// <summary>
        /// Virtual so subclasses can override it; the value itself lives in the presenter.
        /// </summary>
        public virtual CoreNode Node
        {
            get => Presenter.Node;
            set => Presenter.Node = value;
        }

        public CoreApproach Approach => Presenter.Approach;

        public int ApproachId
        {
            get => Presenter.ApproachId;
            set => Presenter.ApproachId = value;
        }
    }
}
