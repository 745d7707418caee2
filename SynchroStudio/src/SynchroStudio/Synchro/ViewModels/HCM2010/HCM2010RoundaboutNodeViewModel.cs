/*
 * View model behind the HCM 2010 roundabout node property form. The constructor builds a
 * roundabout-node presenter bound to this view model and then an event handler bound to that
 * presenter. Nearly every property forwards to the presenter through a cast to NodePresenter, so
 * values live in the presenter, not here. The NodeId setter is the only member with its own logic:
 * it range-checks the new ID, asks before taking an ID that is already in use, and reopens the
 * property form under the new ID once the presenter holds it.
 */
using System;
using SynchroStudioCore.Common.Interfaces;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro.Models.HCM.HCM2010;
using SynchroStudioPresentation;
using SynchroStudioPresentation.HCM.HCM2010;

namespace SynchroStudio.Synchro.ViewModels.HCM2010
{
    public class HCM2010RoundaboutNodeViewModel : NodeViewModelBase
    {
        /// <summary>
        /// Casts the base-class _presenter field on each access; it throws InvalidCastException if
        /// _presenter holds some other presenter type.
        /// </summary>
        private HCM2010RoundaboutNodePresenter Presenter => (HCM2010RoundaboutNodePresenter) _presenter;

        public HCM2010RoundaboutNodeEventHandler EventHandler => (HCM2010RoundaboutNodeEventHandler) _eventHandler;

        public HCM2010RoundaboutNodeViewModel() : base()
        {

            // The presenter must be assigned before the next line, because the Presenter property
            // reads _presenter; swapping the two lines would give the event handler a null
            // presenter.
            _presenter = new HCM2010RoundaboutNodePresenter(this);

            _eventHandler = new HCM2010RoundaboutNodeEventHandler(this.Presenter);
            
        }

        /// <summary>
        /// Read-only here, unlike the roundabout property-form view model, which also exposes a
        /// setter.
        /// </summary>
        public HCM2010_Roundabout HCM2010Roundabout => Presenter.HCM2010Roundabout;

        #region Methods

        public void CreateHCM2010RoundaboutStruct()
        {
            // The active network is cast to CoreNetwork, so a network of any other type throws
            // InvalidCastException before the presenter runs.
            Presenter.CreateHCM2010RoundaboutStruct((CoreNetwork)Project.ActiveNetwork);
        }
        #endregion
        #region Properties

        /// <inheritdoc/>
        public SynchroStudioCore.Common.SupportClasses.TIntegerValuesList MultipleNodes => ((NodePresenter) Presenter).MultipleNodes;
        /// <inheritdoc/>
        public Int16 NodeId
        {
            // The getter comes straight from the presenter's NetworkNodeId, so the early-exit
            // comparison below tests against the ID the presenter currently holds.
            get => ((NodePresenter)Presenter).NetworkNodeId;

            set
            {
                // Only IDs strictly between 0 and MAX_NODE_ID pass, and re-entering the current ID
                // returns at once. That means no dialog appears and the form is not reopened.
                // Example: 0 or MAX_NODE_ID itself is silently ignored.
                if (!(value > 0 && value < SynchroStudioCore.Common.SupportClasses.GrapHelpUnitUnit.MAX_NODE_ID) || value == NodeId) return;

                // The nodes collection is indexed by node ID, so a non-null entry means another
                // node already uses this ID.
                if (((CoreNetwork)Project.ActiveNetwork).nodes[value] != null)
                {
                    
                    var result = System.Windows.MessageBox.Show("A node with ID " + Convert.ToString(value) +
                                                                " already exists. Would you like to exchange IDs?",
                        "Synchro",
                        System.Windows.MessageBoxButton.YesNo,
                        System.Windows.MessageBoxImage.Hand);
                    // Any answer other than Yes, including closing the dialog, leaves the ID
                    // unchanged.
                    if (result != System.Windows.MessageBoxResult.Yes)
                        return;
                   
                }

                ((NodePresenter) Presenter).NetworkNodeId = value;
                // Re-reads the presenter after the assignment, so the property form reopens under
                // the new ID only when the presenter actually kept the value.
                if (value == ((NodePresenter) Presenter).NetworkNodeId)
                    SynchroStudio.Synchro.Views.SynMainFrmModel.frmSynchroMain.DoOpenPropertyForm(SynchroStudioCore.Common.SupportClasses.eChildWindow.cwHCM2010RoundaboutNodeForm, value);
            }
        }
        /// <inheritdoc/>
        public int XCoordinate
        {
            get => ((NodePresenter) Presenter).XCoordinate;
            set => ((NodePresenter)Presenter).XCoordinate = value;
        }
        /// <inheritdoc/>
        public int YCoordinate
        {
            get => ((NodePresenter)Presenter).YCoordinate;
            set => ((NodePresenter)Presenter).YCoordinate = value;
        }
        /// <inheritdoc/>
        public int ZCoordinate
        {
            get => ((NodePresenter)Presenter).ZCoordinate;
            set => ((NodePresenter)Presenter).ZCoordinate = value;
        }
        /// <inheritdoc/>
        public string Zone { 
            get => ((NodePresenter) Presenter).Zone;
            set => ((NodePresenter)Presenter).Zone = value;
        }
        /// <inheritdoc/>
        public string Description
        {
            get => ((NodePresenter)Presenter).Description;
            set => ((NodePresenter)Presenter).Description = value;
        }
        /// <inheritdoc/>
        public int Controller {
            get => ((NodePresenter) Presenter).Controller;
            set => ((NodePresenter)Presenter).Controller = value;
        }

        /// <inheritdoc/>
        public string MaxVC {
            get => ((NodePresenter) Presenter).MaxVC;
            set => ((NodePresenter)Presenter).MaxVC = value;
        }

        /// <inheritdoc/>
        public string IntDelay {
            get => ((NodePresenter) Presenter).IntDelay;
            set => ((NodePresenter)Presenter).IntDelay = value;
        }

        /// <inheritdoc/>
        public string IntLOS {
            get => ((NodePresenter) Presenter).IntLOS;
            set => ((NodePresenter)Presenter).IntLOS = value;
        }

        /// <inheritdoc/>
        public string ICU {
            get => ((NodePresenter) Presenter).ICU;
            set => ((NodePresenter)Presenter).ICU = value;
        }

        /// <inheritdoc/>
        public string ICULOS {
            get => ((NodePresenter) Presenter).ICULOS;
            set => ((NodePresenter)Presenter).ICULOS = value;
        }

        /// <inheritdoc/>
        public int InRadius {
            get => ((NodePresenter) Presenter).InRadius;
            set => ((NodePresenter)Presenter).InRadius = value;
        }

        /// <inheritdoc/>
        public int OutRadius {
            get => ((NodePresenter) Presenter).OutRadius;
            set => ((NodePresenter)Presenter).OutRadius = value;
        }

        /// <inheritdoc/>
        public int CircLanes {
            get => ((NodePresenter) Presenter).CircLanes;
            set => ((NodePresenter)Presenter).CircLanes = value;
        }

        /// <inheritdoc/>
        public int Speed {
            get => ((NodePresenter) Presenter).Speed;
            set => ((NodePresenter)Presenter).Speed = value;
        }

        /// <inheritdoc/>
        public SynchroStudioCore.Common.SynchroColor Color {
            // The public name Color maps to the presenter's InColor property.
            get => ((NodePresenter) Presenter).InColor;
            set => ((NodePresenter)Presenter).InColor = value;
        }

        /// <inheritdoc/>
        public bool Transparent {
            get => ((NodePresenter) Presenter).Transparent;
            set => ((NodePresenter)Presenter).Transparent = value;
        }

        #endregion

    }
}
