/*
 * Exposes one timing-form entry to data binding and forwards nearly every property to a
 * TimingPresenter created for this view model. The constructor fills the inherited presenter and
 * event-handler fields, and the Presenter and EventHandler accessors cast them back, so both casts
 * depend on that construction. Setting Node also builds two brushes from the node's color. Changes
 * to the extend and switch phases go through a confirmation dialog before they reach the
 * presenter, and the helper methods also delegate to the presenter.
 */
using SynchroStudio.Common.SupportClasses;
using SynchroStudio.Synchro.Models;
using SynchroStudioCore.Common.Constants;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro;
using SynchroStudioPresentation;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Media;

namespace SynchroStudio.Synchro.ViewModels
{
    /// <summary>
    /// Single View Model component corresponding to a single timing form entry
    /// </summary>
    public class TimingViewModel : PropFormViewModel
    {
        private Brush _nodeBrush;
        private Brush _nodeLightBrush;

        public TimingViewModel() : base()
        {
            // The presenter receives this view model, and the event handler is built from the
            // presenter, so the presenter has to exist first.
            _presenter = new TimingPresenter(this);
            _eventHandler = new TimingEventHandler(Presenter);
        }

        /// <summary>
        /// A typed view of the inherited presenter field, valid only because the constructor stores
        /// a TimingPresenter there.
        /// </summary>
        private TimingPresenter Presenter => (TimingPresenter)_presenter;

        /// <summary>
        /// Public typed access to the event handler built in the constructor, cast from the
        /// inherited field.
        /// </summary>
        public TimingEventHandler EventHandler => (TimingEventHandler)_eventHandler;

        public int ActGr
        {
            get => Presenter.ActGr;
            set => Presenter.ActGr = value;
        }
        public int ActGrCyc
        {
            get => Presenter.ActGrCyc;
            set => Presenter.ActGrCyc = value;
        }
        public string ActVolCap
        {
            get => Presenter.ActVolCap;
            set => Presenter.ActVolCap = value;
        }
        public bool AllowFlashYel
        {
            get => Presenter.AllowFlashYel;
            set => Presenter.AllowFlashYel = value;
        }
        public bool AllowLeadLag
        {
            get => Presenter.AllowLeadLag;
            set => Presenter.AllowLeadLag = value;
        }
        public int AllRed
        {
            get => Presenter.AllRed;
            set => Presenter.AllRed = value;
        }
        public string AppDelay
        {
            get => Presenter.AppDelay;
            set => Presenter.AppDelay = value;
        }
        public string AppLOS
        {
            get => Presenter.AppLOS;
            set => Presenter.AppLOS = value;
        }
        public string BlockDelay
        {
            get => Presenter.BlockDelay;
            set => Presenter.BlockDelay = value;
        }
        public int Dilemma
        {
            get => Presenter.Dilemma;
            set => Presenter.Dilemma = value;
        }
        /// <summary>
        /// Editing the extend phase asks for confirmation first.
        /// </summary>
        public string ExtendPhase
        {
            get => Presenter.ExtendPhase;
            set
            {
                // Only a dialog result of OK passes the value on; any other answer leaves the
                // presenter unchanged and drops the assignment.
                if (SynCustMessage.MessageDlgAsk(MessageConstants.ConfirmationMessages[ConfirmationMessage.DetectorPhaseChangeMessage],
                        TMsgDlgType.mtConfirmation, new SetOf<TMsgDlgBtn> { TMsgDlgBtn.mbYes, TMsgDlgBtn.mbCancel }, 0,
                        MessageConstants.ConfirmationMessageDontAskIds[ConfirmationMessage.DetectorPhaseChangeMessage])
                    == MessageBoxResult.OK)
                    Presenter.ExtendPhase = value;
            }
        }
        public int Fuel
        {
            get => Presenter.Fuel;
            set => Presenter.Fuel = value;
        }
        public int FutureVolume
        {
            get => Presenter.FutureVolume;
            set => Presenter.FutureVolume = value;
        }
        public int Leading
        {
            get => Presenter.Leading;
            set => Presenter.Leading = value;
        }
        public bool LeadLag
        {
            get => Presenter.LeadLag;
            set => Presenter.LeadLag = value;
        }
        public int LostAdjust
        {
            get => Presenter.LostAdjust;
            set => Presenter.LostAdjust = value;
        }
        public int MinGreen
        {
            get => Presenter.MinGreen;
            set => Presenter.MinGreen = value;
        }
        public int MinSplit
        {
            get => Presenter.MinSplit;
            set => Presenter.MinSplit = value;
        }
        /// <summary>
        /// Overrides the base node so that assigning it also rebuilds both node brushes.
        /// </summary>
        public override CoreNode Node
        {
            get => Presenter.Node;
            set
            {
                Presenter.Node = value;
                // The color is read back from Presenter.Node after the assignment, not from value.
                _nodeBrush = new SolidColorBrush(Presenter.Node.reprColor.ToWindowsMediaColor());
                // The light brush comes from GetArrowBackgroundColor, given the same node color
                // and 0.9.
                _nodeLightBrush =
                    new SolidColorBrush(SynSplitPicModel.GetArrowBackgroundColor(Presenter.Node.reprColor.ToWindowsMediaColor(), 0.9));
            }
        }
        /// <summary>
        /// Both brushes stay null until Node has been set at least once.
        /// </summary>
        public Brush NodeBrush => _nodeBrush;
        public Brush NodeLightBrush => _nodeLightBrush;

        public string PDelay
        {
            get => Presenter.PDelay;
            set => Presenter.PDelay = value;
        }
        public string PermittedPhase
        {
            get => Presenter.PermittedPhase;
            set => Presenter.PermittedPhase = value;
        }
        public string PLOS
        {
            get => Presenter.PLOS;
            set => Presenter.PLOS = value;
        }
        public string ProtectedPhase
        {
            get => Presenter.ProtectedPhase;
            set => Presenter.ProtectedPhase = value;
        }
        public string Queue50
        {
            get => Presenter.Queue50;
            set => Presenter.Queue50 = value;
        }
        public string Queue95
        {
            get => Presenter.Queue95;
            set => Presenter.Queue95 = value;
        }
        public int RecallMode
        {
            get => Presenter.RecallMode;
            set => Presenter.RecallMode = value;
        }
        /// <summary>
        /// A read-only list of choices supplied by the presenter, while RecallMode holds the
        /// selected value.
        /// </summary>
        public ObservableCollection<ComboBoxStringItem> RecallModeComboValues
        {
            get => Presenter.RecallModeComboValues;
        }

        /// <summary>
        /// Read-only and taken straight from the presenter, as TimePlan is.
        /// </summary>
        public SynSignal SignalNode => Presenter.SignalNode;

        public int Speed
        {
            get => Presenter.Speed;
            set => Presenter.Speed = value;
        }
        public string Stop
        {
            get => Presenter.Stop;
            set => Presenter.Stop = value;
        }
        /// <summary>
        /// Uses the same confirmation as ExtendPhase, so the Overridable value reaches the
        /// presenter only when the dialog returns OK.
        /// </summary>
        public Overridable SwitchPhase
        {
            get => Presenter.SwitchPhase;
            set
            {
                if (SynCustMessage.MessageDlgAsk(MessageConstants.ConfirmationMessages[ConfirmationMessage.DetectorPhaseChangeMessage],
                        TMsgDlgType.mtConfirmation, new SetOf<TMsgDlgBtn> { TMsgDlgBtn.mbYes, TMsgDlgBtn.mbCancel }, 0,
                        MessageConstants.ConfirmationMessageDontAskIds[ConfirmationMessage.DetectorPhaseChangeMessage])
                    == MessageBoxResult.OK)
                    Presenter.SwitchPhase = value;
            }
        }

        public SynTimePlan TimePlan => Presenter.TimePlan;

        public string TotalDelay
        {
            get => Presenter.TotalDelay;
            set => Presenter.TotalDelay = value;
        }

        public string TotSplit
        {
            get => Presenter.TotSplit;
            set => Presenter.TotSplit = value;
        }

        public int Trailing
        {
            get => Presenter.Trailing;
            set => Presenter.Trailing = value;
        }
        public int TurnType
        {
            get => Presenter.TurnType;
            set => Presenter.TurnType = value;
        }
        /// <summary>
        /// Like RecallModeComboValues, the turn-type choices come from the presenter and have no
        /// setter.
        /// </summary>
        public ObservableCollection<ComboBoxStringItem> TurnTypeComboValues
        {
            get => Presenter.TurnTypeComboValues;
        }
        public int Yellow
        {
            get => Presenter.Yellow;
            set => Presenter.Yellow = value;
        }

        /// <summary>
        /// Used in iterations to get the object of the form (phase), used also for the prime phase and the offset
        /// This is performed often and modifies the pSwap and the primePhaseId variables
        /// </summary>
        public CorePhase GetPhaseObject(ref int pSwap, ref int primePhaseId)
        {
            return Presenter.GetPhaseObject(ref pSwap, ref primePhaseId);
        }

        /// <summary>
        /// Call when the forms values might have been changed programmatically
        /// </summary>
        public void UpdateDelays()
        {
            Presenter.UpdateDelays();
        }

        /// <summary>
        /// This can be used to get the MinGreen or the MinSplit, depending on the run
        /// </summary>
        /// <param name="isMinSplit">get Min Split or Min Green</param>
        public int GetMin(bool isMinSplit)
        {
            return Presenter.GetMin(isMinSplit);
        }
    }
}
