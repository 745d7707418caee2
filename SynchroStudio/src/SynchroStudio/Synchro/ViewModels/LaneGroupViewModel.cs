/*
 * Lane-group form view model that replaces the base group presenter with a LanePresenter and
 * exposes its street name; reads and writes go straight to that presenter.
 */
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro.Structs;
using SynchroStudioPresentation;
using System;

namespace SynchroStudio.Synchro.ViewModels
{
    public class LaneGroupViewModel : PropFormGroupViewModel
    {
        private LanePresenter Presenter => (LanePresenter)_presenter;

        public LaneEventHandler EventHandler => (LaneEventHandler)_eventHandler;

        public LaneGroupViewModel()
        {
            // Stored before the handler is built, because Presenter casts this field.
            _presenter = new LanePresenter(this);
            _eventHandler = new LaneEventHandler(Presenter);
        }

        public string StreetName
        {
            get => Presenter.StreetName;
            set => Presenter.StreetName = value;
        }
    }
}
