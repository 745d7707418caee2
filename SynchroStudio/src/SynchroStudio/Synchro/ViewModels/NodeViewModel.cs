/*
 * Node property form view model. Most properties forward to a NodePresenter that holds the node's
 * data, while a few add behaviour of their own. The node ID setter checks the new ID, asks the
 * user before taking an ID that is already used in the active network, and reopens the node edit
 * form once the presenter reports the new ID. The ATMS import and export getters return text only
 * when the main form reports valid support. Combo lists are exposed read-only and refreshed
 * through the Update and Load methods, which only ask the presenter to rebuild them.
 */
using DevExpress.Mvvm.UI.Interactivity;
using DevExpress.Xpf.Editors;
using SynchroStudioCore.Common;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Synchro;
using SynchroStudioPresentation;
using SynchroStudio.Synchro.Views;
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;

namespace SynchroStudio.Synchro.ViewModels
{
    public class NodeViewModel : NodeViewModelBase
    {
        private NodePresenter Presenter => (NodePresenter)_presenter;

        public NodeEventHandler EventHandler => (NodeEventHandler)_eventHandler;

        public NodeViewModel()
        {
            // Presenter first, then handler: the handler is built from Presenter, which casts this
            // field.
            _presenter = new NodePresenter(this);
            _eventHandler = new NodeEventHandler(Presenter);
        }

        /// <summary>
        /// Read-only views of presenter data; nothing here caches them, so each read goes to the
        /// presenter.
        /// </summary>
        public TIntegerValuesList MultipleNodes => Presenter.MultipleNodes;

        public SynTimePlan TimePlan => Presenter.TimePlan;

        #region Properties

        public short NodeId
        {
            // Reads NetworkNodeId, the same presenter property the setter writes, so the getter
            // reflects whatever the presenter now holds.
            get => Presenter.NetworkNodeId;
            set
            {
                // Only IDs from 1 up to one less than GrapHelpUnitUnit.MAX_NODE_ID that differ
                // from the current ID go further. Others, including 0, negatives and the current
                // ID, are ignored silently. For example, with NodeId 5, setting 5 or 0 does
                // nothing.
                if (value > 0 &&
                    value < GrapHelpUnitUnit.MAX_NODE_ID &&
                    value != NodeId)
                {
                    // An occupied target ID needs confirmation: any answer other than Yes returns
                    // with nothing changed. A Yes answer, or a free ID, passes the value on to the
                    // presenter. The prompt is skipped entirely when the slot in the active
                    // network's node list is null.
                    if (Project.ActiveNetwork.nodes[value] != null &&
                        MessageBox.Show($"A node with ID {Convert.ToString(value)} already exists. Would you like to exchange IDs?",
                            "Synchro",
                            MessageBoxButton.YesNo,
                            MessageBoxImage.Hand) != MessageBoxResult.Yes)
                    {
                        return;
                    }

                    // After the write, the value is read back rather than assumed to have stuck.
                    Presenter.NetworkNodeId = value;

                    // The node edit form is opened for the new ID, with 0 and false as the
                    // remaining arguments, only when the presenter now reports the requested ID.
                    // If the read-back differs, no form is opened.
                    if (value == Presenter.NetworkNodeId)
                    {
                        SynMainFrmModel.frmSynchroMain.DoOpenPropertyForm(eChildWindow.cwNodeEdit, value, 0, false);
                    }
                }
            }
        }

        public int ATMSControllerID
        {
            get => Presenter.ATMSControllerID;
            set => Presenter.ATMSControllerID = value;
        }
        public string ATMSImport
        {
            // Gated on the main form's IsSupportValid: without it the getter returns an empty
            // string, though the setter below still forwards any value to the presenter.
            get => SynMainFrmModel.frmSynchroMain.IsSupportValid ? Presenter.ATMSImport : string.Empty;
            set => Presenter.ATMSImport = value;
        }

        public string ATMSExport
        {
            // Same gate as ATMSImport.
            get => SynMainFrmModel.frmSynchroMain.IsSupportValid ? Presenter.ATMSExport : string.Empty;
            set => Presenter.ATMSExport = value;
        }

        public int XCoordinate
        {
            get => Presenter.XCoordinate;
            set => Presenter.XCoordinate = value;
        }

        public int YCoordinate
        {
            get => Presenter.YCoordinate;
            set => Presenter.YCoordinate = value;
        }
        public int ZCoordinate
        {
            get => Presenter.ZCoordinate;
            set => Presenter.ZCoordinate = value;
        }

        public string Description
        {
            get => Presenter.Description;
            set => Presenter.Description = value;

        }
        public string Zone
        {
            get => Presenter.Zone;
            set => Presenter.Zone = value;
        }

        public string Cycle
        {
            get => Presenter.Cycle;
            set => Presenter.Cycle = value;

        }

        public int Controller
        {
            get => Presenter.Controller;
            set => Presenter.Controller = value;
        }
        /// <summary>
        /// These collections come straight from the presenter; the three methods at the end of the
        /// class ask it to refill them.
        /// </summary>
        public ObservableCollection<ComboBoxStringItem> ControllerComboValues => Presenter.ControllerComboValues;

        /// <summary>
        /// Nullable bool, so a third, indeterminate state can be passed to and from the presenter.
        /// </summary>
        public bool? LockTimings
        {
            get => Presenter.LockTimings;
            set => Presenter.LockTimings = value;
        }

        public string OptCycle
        {
            get => Presenter.OptCycle;
            set => Presenter.OptCycle = value;
        }

        public string OptSplits
        {
            get => Presenter.OptSplits;
            set => Presenter.OptSplits = value;
        }

        public int Offset
        {
            get => Presenter.Offset;
            set => Presenter.Offset = value;
        }

        public int RefTo
        {
            get => Presenter.RefTo;
            set => Presenter.RefTo = value;
        }

        public ObservableCollection<ComboBoxStringItem> RefPhaseComboValues => Presenter.RefPhaseComboValues;

        public int RefPhase
        {
            get => Presenter.RefPhase;
            set => Presenter.RefPhase = value;
        }

        public int CoordinationMode
        {
            get => Presenter.CoordinationMode;
            set => Presenter.CoordinationMode = value;
        }

        public ObservableCollection<ComboBoxStringItem> CoordModeComboValues => Presenter.CoordModeComboValues;

        public bool Master
        {
            get => Presenter.Master;
            set => Presenter.Master = value;
        }

        public int Yield
        {
            get => Presenter.Yield;
            set => Presenter.Yield = value;
        }

        public bool FlashDontWalk
        {
            get => Presenter.FlashDontWalk;
            set => Presenter.FlashDontWalk = value;
        }

        public bool StopInWalk
        {
            get => Presenter.StopInWalk;
            set => Presenter.StopInWalk = value;
        }

        public bool NoReactionDelayOnYellow
        {
            get => Presenter.NoReactionDelayOnYellow;
            set => Presenter.NoReactionDelayOnYellow = value;
        }

        /// <summary>
        /// Cycle and delay results are forwarded both ways like the inputs above; the view model
        /// does no computing of its own.
        /// </summary>
        public int ActCycle
        {
            get => Presenter.ActCycle;
            set => Presenter.ActCycle = value;
        }

        public int NatCycle
        {
            get => Presenter.NatCycle;
            set => Presenter.NatCycle = value;
        }

        public string MaxVC
        {
            get => Presenter.MaxVC;
            set => Presenter.MaxVC = value;
        }

        public string IntDelay
        {
            get => Presenter.IntDelay;
            set => Presenter.IntDelay = value;
        }

        public string IntLOS
        {
            get => Presenter.IntLOS;
            set => Presenter.IntLOS = value;
        }

        public string ICU
        {
            get => Presenter.ICU;
            set => Presenter.ICU = value;
        }

        public string ICULOS
        {
            get => Presenter.ICULOS;
            set => Presenter.ICULOS = value;
        }

        public int ActCycle90
        {
            get => Presenter.ActCycle90;
            set => Presenter.ActCycle90 = value;
        }

        public int ActCycle70
        {
            get => Presenter.ActCycle70;
            set => Presenter.ActCycle70 = value;
        }

        public int ActCycle50
        {
            get => Presenter.ActCycle50;
            set => Presenter.ActCycle50 = value;
        }

        public int ActCycle30
        {
            get => Presenter.ActCycle30;
            set => Presenter.ActCycle30 = value;
        }

        public int ActCycle10
        {
            get => Presenter.ActCycle10;
            set => Presenter.ActCycle10 = value;
        }

        public int InRadius
        {
            get => Presenter.InRadius;
            set => Presenter.InRadius = value;
        }

        public int OutRadius
        {
            get => Presenter.OutRadius;
            set => Presenter.OutRadius = value;
        }

        public int CircLanes
        {
            get => Presenter.CircLanes;
            set => Presenter.CircLanes = value;
        }

        public int Speed
        {
            get => Presenter.Speed;
            set => Presenter.Speed = value;
        }

        /// <summary>
        /// SynchroColor passes through without conversion; how it is stored is up to the presenter.
        /// </summary>
        public SynchroColor InColor
        {
            get => Presenter.InColor;
            set => Presenter.InColor = value;
        }

        public bool Transparent
        {
            get => Presenter.Transparent;
            set => Presenter.Transparent = value;
        }

        #endregion

        /// <summary>
        /// Each of these three methods only delegates, so any rebuild of the combo collections
        /// exposed above happens in the presenter.
        /// </summary>
        public void UpdateControllerValues()
        {
            Presenter.UpdateControllerValues();
        }

        public void LoadCoordModeCombo()
        {
            Presenter.LoadCoordModeCombo();
        }

        public void LoadRefCombo()
        {
            Presenter.LoadRefCombo();
        }
    }
}
