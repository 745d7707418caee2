/*
 * Presents one roundabout node to a WPF form through an HCM6thRoundaboutNodePresenter, which the
 * constructor creates along with the event handler that wraps it. Every property reads and writes
 * the presenter at call time. Together they cover the node's ID, coordinates, zone, description,
 * controller, roundabout geometry, speed, color and several result strings. NodeId checks for ID
 * clashes with the user and reopens the property form after a change. CreateHCM6thRoundaboutStruct
 * asks the presenter to build roundabout data from the project's active network.
 */
using System;
using System.Windows;

using SynchroStudioCore.Common;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro.Models.HCM.HCM6th;
using SynchroStudioPresentation;
using SynchroStudioPresentation.HCM.HCM6th;
using SynchroStudio.Synchro.Views;

namespace SynchroStudio.Synchro.ViewModels.HCM6TH
{
    public class HCM6thRoundaboutNodeViewModel : NodeViewModelBase
    {
        private HCM6thRoundaboutNodePresenter Presenter => (HCM6thRoundaboutNodePresenter)_presenter;

        public HCM6thRoundaboutNodeEventHandler EventHandler => (HCM6thRoundaboutNodeEventHandler)_eventHandler;

        public HCM6thRoundaboutNodeViewModel()
        {
            // The presenter has to exist before this line, since the Presenter property casts
            // _presenter and would otherwise give the event handler null.
            _presenter = new HCM6thRoundaboutNodePresenter(this);
            _eventHandler = new HCM6thRoundaboutNodeEventHandler(Presenter);
        }

        /// <summary>
        /// Get-only, so the view can read the roundabout object the presenter holds but cannot
        /// replace it through this class.
        /// </summary>
        public HCM6th_Roundabout HCM6thRoundabout => Presenter.HCM6thRoundabout;

        public void CreateHCM6thRoundaboutStruct()
        {
            // Uses whichever network is active in Project at the moment of the call, so calling it
            // after switching networks builds from the new one.
            Presenter.CreateHCM6thRoundaboutStruct(Project.ActiveNetwork);
        }

        public TIntegerValuesList MultipleNodes => Presenter.MultipleNodes;

        #region Synchro 11 properties

        public short NodeId
        {
            get => Presenter.NetworkNodeId;
            set
            {
                // IDs of zero or below, at or above MAX_NODE_ID, or equal to the current ID are
                // ignored; for example, with current ID 7, setting 7 or MAX_NODE_ID does nothing.
                if ((value > 0) && (value < GrapHelpUnitUnit.MAX_NODE_ID) && (value != NodeId))
                {
                    // An ID already used in the active network goes ahead only if the user answers
                    // Yes to exchanging IDs; No returns without touching the node.
                    if ((Project.ActiveNetwork.nodes[value] != null)
                        && (MessageBox.Show("A node with ID " + Convert.ToString(value) + " already exists. Would you like to exchange IDs?",
                            "Synchro", MessageBoxButton.YesNo, MessageBoxImage.Hand) != MessageBoxResult.Yes))
                    {
                        return;
                    }

                    Presenter.NetworkNodeId = value;
                    // The read-back check reopens the roundabout property form only when the
                    // presenter really stored the new ID.
                    if (value == Presenter.NetworkNodeId)
                        SynMainFrmModel.frmSynchroMain.DoOpenPropertyForm(eChildWindow.cwHCM6thRoundaboutNodeForm, value);
                }
            }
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

        public string Zone
        {
            get => Presenter.Zone;
            set => Presenter.Zone = value;
        }

        public string Description
        {
            get => Presenter.Description;
            set => Presenter.Description = value;
        }

        public int Controller
        {
            get => Presenter.Controller;
            set => Presenter.Controller = value;
        }

        /// <summary>
        /// The result values MaxVC, IntDelay, IntLOS, ICU and ICULOS are strings produced and
        /// stored by the presenter; this class passes them through without parsing.
        /// </summary>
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

        public SynchroColor Color
        {
            // Color maps to the presenter's InColor, not to a presenter member named Color.
            get => Presenter.InColor;
            set => Presenter.InColor = value;
        }

        public bool Transparent
        {
            get => Presenter.Transparent;
            set => Presenter.Transparent = value;
        }

        #endregion
    }
}
