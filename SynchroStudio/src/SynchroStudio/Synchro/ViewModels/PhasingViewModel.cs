/*
 * Phase settings form view model. Timing, recall and pedestrian properties forward to a
 * PhasingPresenter, while the view model itself keeps a list of movement icon shapes for the
 * current node and approach. Every property change notification first runs UpdateIcons. That
 * method rebuilds the icons from the node's time plan only when the node or approach ID differs
 * from the last pair it saw.
 */
using DevExpress.Mvvm.UI.Interactivity;
using DevExpress.Xpf.Editors;
using SynchroStudio.Synchro.Models;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro;
using SynchroStudioPresentation;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.TextFormatting;
using System.Windows.Shapes;

namespace SynchroStudio.Synchro.ViewModels
{
    public class PhasingViewModel : PropFormViewModel
    {
        private PhasingPresenter Presenter => (PhasingPresenter)_presenter;
        public PhasingEventHandler EventHandler => (PhasingEventHandler)_eventHandler;
        /// <summary>
        /// These fields hold the last node and approach ID that UpdateIcons acted on. They start as
        /// null and 0, so a first call with no node and approach 0 does nothing.
        /// </summary>
        private CoreNode _oldNode;
        
        private int _oldApproachId;
        
        /// <summary>
        /// Never reassigned here; it is handed to GetPhasePicGeometries to work on, so holders of
        /// MovementIcons keep the same instance.
        /// </summary>
        private IList<Shape> _movementIcons = new ObservableCollection<Shape>();

        public PhasingViewModel()
        {
            _presenter = new PhasingPresenter(this);
            _eventHandler = new PhasingEventHandler(Presenter);
        }

        public IList<Shape> MovementIcons => _movementIcons;

        /// <summary>
        /// Null when Node is null or its plan is not a SynTimePlan. It is recomputed on each read,
        /// so one UpdateIcons call can call GetTimePlan up to three times.
        /// </summary>
        public SynTimePlan TimePlan => Node?.GetTimePlan() as SynTimePlan;

        #region Properties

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

        public int MaxSplit
        {
            get => Presenter.MaxSplit;
            set => Presenter.MaxSplit = value;
        }

        public int Yellow
        {
            get => Presenter.Yellow;
            set => Presenter.Yellow = value;
        }

        public int AllRed
        {
            get => Presenter.AllRed;
            set => Presenter.AllRed = value;
        }

        public bool Lagging
        {
            get => Presenter.Lagging;
            set => Presenter.Lagging = value;
        }

        public bool Swap
        {
            get => Presenter.Swap;
            set => Presenter.Swap = value;
        }

        public int PhaseWeightDelay
        {
            get => Presenter.PhaseWeightDelay;
            set => Presenter.PhaseWeightDelay = value;
        }

        public int MaxExt
        {
            get => Presenter.MaxExt;
            set => Presenter.MaxExt = value;
        }

        public int MinExt
        {
            get => Presenter.MinExt;
            set => Presenter.MinExt = value;
        }

        public int TimeBefore
        {
            get => Presenter.TimeBefore;
            set => Presenter.TimeBefore = value;
        }

        public int TimeTo
        {
            get => Presenter.TimeTo;
            set => Presenter.TimeTo = value;
        }

        public int RecallMode
        {
            get => Presenter.RecallMode;
            set => Presenter.RecallMode = value;
        }

        public ObservableCollection<ComboBoxStringItem> RecallComboValues => Presenter.RecallComboValues;

        public bool PedPhase
        {
            get => Presenter.PedPhase;
            set => Presenter.PedPhase = value;
        }

        public int Walk
        {
            get => Presenter.Walk;
            set => Presenter.Walk = value;
        }

        public int DontWalk
        {
            get => Presenter.DontWalk;
            set => Presenter.DontWalk = value;
        }

        public int Peds
        {
            get => Presenter.Peds;
            set => Presenter.Peds = value;
        }

        public bool DualEntry
        {
            get => Presenter.DualEntry;
            set => Presenter.DualEntry = value;
        }

        public bool InhibitMax
        {
            get => Presenter.InhibitMax;
            set => Presenter.InhibitMax = value;
        }

        /// <summary>
        /// Read-only strings from the presenter with no setters, so the view cannot write them
        /// back.
        /// </summary>
        public string Gr90 => Presenter.Gr90;

        public string Gr70 => Presenter.Gr70;

        public string Gr50 => Presenter.Gr50;

        public string Gr30 => Presenter.Gr30;

        public string Gr10 => Presenter.Gr10;

        #endregion

        public void UpdateIcons()
        {
            // A change of either the node or the approach ID triggers a rebuild; otherwise the
            // call does nothing.
            if (_oldNode != Node || _oldApproachId != ApproachId)
            {
                // The cache is updated before the null check, so a call that returns early still
                // marks this pair as handled. Icons for that pair are not tried again until the
                // node or approach changes.
                _oldNode = Node;
                _oldApproachId = ApproachId;

                if (Node == null || TimePlan == null)
                {
                    return;
                }

                // Icons are first requested with this node's ID. If that returns false, the same
                // request is repeated with node ID 0 for the same approach, and that second result
                // is not checked.
                if (!SynSplitPicModel.GetPhasePicGeometries(TimePlan, Node.mNodeId, ApproachId, _movementIcons, true))
                {
                    SynSplitPicModel.GetPhasePicGeometries(TimePlan, 0, ApproachId, _movementIcons, true);
                }
            }
        }

        public override void NotifyPropertyChanged(string propertyName = "")
        {
            // Runs before the base notification so the icons match the node and approach by the
            // time listeners react; every notification, whatever the property, goes through this
            // check.
            UpdateIcons();
            base.NotifyPropertyChanged(propertyName);
        }

        public int GetMin(bool isMinSplit)
        {
            return Presenter.GetMin(isMinSplit);
        }
    }
}
