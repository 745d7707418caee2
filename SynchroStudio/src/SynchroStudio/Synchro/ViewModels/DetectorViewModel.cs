/*
 * Exposes a detector's properties to a property form by forwarding each getter and setter to a
 * DetectorPresenter created in the constructor, alongside a DetectorEventHandler built around that
 * presenter. Phase changes and replacing an existing template go through a confirmation dialog
 * first, and the value is dropped if it is not confirmed. The collection properties return the
 * presenter's observable collections themselves, so bindings see whatever UpdateCollections
 * refreshes in them. Two helpers report whether the network unit allows light status and whether
 * the node's time plan is locked.
 */
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Common.Constants;
using System;
using System.Collections.ObjectModel;
using SynchroStudioPresentation;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudio.Common.SupportClasses;
using static SynchroStudioCore.Common.Constants.CommonConstants;
using static SynchroStudioCore.Common.Constants.MessageConstants;
using DevExpress.Xpf.Data;
using System.Windows;

namespace SynchroStudio.Synchro.ViewModels
{
    public class DetectorViewModel : PropFormViewModel
    {
        // Private properties
        private DetectorPresenter Presenter => (DetectorPresenter)_presenter;

        public DetectorEventHandler EventHandler => (DetectorEventHandler)_eventHandler;
        // Constructor
        public DetectorViewModel()
        {
            // The presenter must be created before the event handler, because the handler is built
            // from Presenter, which would still be null if _presenter were unset.
            _presenter = new DetectorPresenter(this);
            _eventHandler = new DetectorEventHandler(Presenter);
        }

        public int FutureVolume
        {
            get { return Presenter.FutureVolume; }
            set { Presenter.FutureVolume = value; }
        }

        public int NumDects
        {
            get { return Presenter.NumDects; }
            set { Presenter.NumDects = value; }
        }


        // Extend Phase
        public string ExtendPhase
        {
            get { return Presenter.ExtendPhase; }
            set
            {
                // With no lane group the new phase is discarded without a prompt; otherwise it is
                // stored only when the dialog result equals MessageBoxResult.OK.
                if (LaneGroup != null)
                {
                    if (SynCustMessage.MessageDlgAsk(ConfirmationMessages[ConfirmationMessage.DetectorPhaseChangeMessage], TMsgDlgType.mtConfirmation, new SetOf<TMsgDlgBtn> { TMsgDlgBtn.mbYes, TMsgDlgBtn.mbNo }, 0, ConfirmationMessageDontAskIds[ConfirmationMessage.DetectorPhaseChangeMessage]) == MessageBoxResult.OK)
                    {
                        Presenter.ExtendPhase = value;
                    }
                }
            }
        }

        // Switch Phase
        public Overridable SwitchPhase
        {
            get { return Presenter.SwitchPhase; }
            set
            {
                // Uses the same guard as ExtendPhase, with the same confirmation message and
                // don't-ask ID.
                if (LaneGroup != null)
                {
                    if (SynCustMessage.MessageDlgAsk(ConfirmationMessages[ConfirmationMessage.DetectorPhaseChangeMessage], TMsgDlgType.mtConfirmation, new SetOf<TMsgDlgBtn> { TMsgDlgBtn.mbYes, TMsgDlgBtn.mbNo }, 0, ConfirmationMessageDontAskIds[ConfirmationMessage.DetectorPhaseChangeMessage]) == MessageBoxResult.OK)
                    {
                        Presenter.SwitchPhase = value;
                    }
                }
            }
        }

        // Leading
        public int Leading
        {
            get { return Presenter.Leading; }
            set { Presenter.Leading = value; }
        }

        // Trailing
        public int Trailing
        {
            get { return Presenter.Trailing; }
            set { Presenter.Trailing = value; }
        }

        // Template
        public int Template
        {
            get { return Presenter.Template; }
            set { Presenter.Template = value; }
        }

        public ObservableCollection<ComboBoxStringItem> TemplateComboValues => Presenter.TemplateComboValues;

        public string TemplateAdd
        {
            get { return Presenter.TemplateAdd; }
            set
            {
                // An empty name is ignored and leaves the presenter unchanged.
                if (value != string.Empty)
                {
                    var templateIndex = ((CoreNetwork)Project.ActiveNetwork).FindTemplate(value);

                    // A non-negative index means the network already has a template with this
                    // name, so replacing it needs confirmation; a negative index adds it without
                    // asking.
                    if (templateIndex >= 0)
                    {
                        if (SynCustMessage.MessageDlgAsk(ConfirmationMessages[ConfirmationMessage.DetectorTemplateReplaceMessage], TMsgDlgType.mtConfirmation, new SetOf<TMsgDlgBtn> { TMsgDlgBtn.mbYes, TMsgDlgBtn.mbNo }, 0, ConfirmationMessageDontAskIds[ConfirmationMessage.DetectorTemplateReplaceMessage]) != MessageBoxResult.OK)
                        {
                            // If the replacement is not confirmed, the existing template and the
                            // presenter stay as they were.
                            return;
                        }
                    }

                    Presenter.TemplateAdd = value;
                }
            }
        }

        public int FirstDetectorQueue
        {
            get { return Presenter.FirstDetectorQueue; }
            set { Presenter.FirstDetectorQueue = value; }
        }

        public int FirstDetectorDelay
        {
            get { return Presenter.FirstDetectorDelay; }
            set { Presenter.FirstDetectorDelay = value; }
        }

        /// <summary>
        /// The view model makes no copy of this collection or the ones below, so changes made
        /// through them go straight to the presenter's instances.
        /// </summary>
        public ObservableCollection<int> DetectorPositions => Presenter.DetectorPositions;

        public ObservableCollection<int> DetectorSizes => Presenter.DetectorSizes;

        public ObservableCollection<int> DetectorTypes => Presenter.DetectorTypes;

        public ObservableCollection<string> DetectorChannels => Presenter.DetectorChannels;

        public ObservableCollection<int> DetectorExtend => Presenter.DetectorExtend;

        public bool CheckAllowedForLightStatus()
        {
            // Inverts the network unit's NotAllowedForLightStatus answer, so true means light
            // status is allowed.
            return !NetworkUnitUnit.NotAllowedForLightStatus();
        }

        private bool CheckTimingsLocked()
        {
            bool timingsLocked = false;

            // With no node, the timings count as unlocked and nothing is logged.
            if (Node != null)
            {
                timingsLocked = Node.GetTimePlan().timePlanScenario.mTimePlanIsLocked;
                // A locked time plan also adds an error to the project error log, so every call
                // that finds it locked adds another entry.
                if (timingsLocked)
                    SynchroDesktopSession.ProjectModel.ErrorLog.AddError(TIMINGS_LOG_TYPE, TIMINGS_LOCKED_VALUE_MESSAGE);
            }

            return timingsLocked;
        }

        public void UpdateCollections()
        {
            Presenter.UpdateCollections();
        }
    }

}
