/*
 * Backs the property form for an HCM 7th roundabout node by forwarding each property to an
 * HCM7thRoundaboutNodePresenter that the constructor creates. Here the roundabout record can only
 * be read, and CreateHCM7thRoundaboutStruct asks the presenter to set it up for the project's
 * active network. Changing NodeId follows the same consent and reopen steps as the other node
 * forms, but reopens the roundabout node form. The other properties cover position and labels, the
 * controller, summary results held as strings, and the circle geometry and display settings.
 */
using SynchroStudio.Synchro.Views;
using System;
using SynchroStudioCore.Common;
using SynchroStudioCore.Synchro;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro.Models.HCM.HCM7th;
using SynchroStudioCore.Synchro.Models.HCM.HCM6th;
using SynchroStudioCore.Common.SupportClasses;
using System.Windows;
using SynchroStudio.Common.SupportClasses;
using SynchroStudioPresentation;
using SynchroStudioPresentation.HCM.HCM7th;

namespace SynchroStudio.Synchro.ViewModels.HCM7TH
{
    public class HCM7thRoundaboutNodeViewModel : NodeViewModelBase
    {
        /// <summary>
        /// The cast holds because the constructor stores an HCM7thRoundaboutNodePresenter in
        /// _presenter.
        /// </summary>
        private HCM7thRoundaboutNodePresenter Presenter => (HCM7thRoundaboutNodePresenter)_presenter;
        public HCM7thRoundaboutNodeEventHandler EventHandler => (HCM7thRoundaboutNodeEventHandler)_eventHandler;

        public HCM7thRoundaboutNodeViewModel() : base()
        {
            // The presenter must be assigned before the event handler is built, because Presenter
            // reads _presenter.
            this._presenter = new HCM7thRoundaboutNodePresenter(this);
            this._eventHandler = new HCM7thRoundaboutNodeEventHandler(Presenter);
        }


   #region State
        /// <summary>
        /// This view model has no setter for the record, whereas HCM7thRoundaboutViewModel allows
        /// it to be replaced.
        /// </summary>
        public HCM7th_Roundabout HCM7thRoundabout => Presenter.HCM7thRoundabout;
        /// <summary>
        /// The network that is active at the moment of the call is passed, so the result depends on
        /// which network is open when this runs.
        /// </summary>
        public void CreateHCM7thRoundaboutStruct()
        {
            Presenter.CreateHCM7thRoundaboutStruct(Project.ActiveNetwork);
        }

       /// <summary>
       /// This reads the base class presenter rather than the cast one above.
       /// </summary>
       public TIntegerValuesList MultipleNodes => base.Presenter.MultipleNodes;

        public short NodeId
        {
        	set 
        	{
                // IDs outside 1 to MAX_NODE_ID - 1, and the current ID, are ignored without a
                // message.
                if (value > 0 && value < GrapHelpUnitUnit.MAX_NODE_ID && value !=NodeId)
                {
                    // An ID already in use needs a Yes from the user, and any other answer leaves
                    // the node's ID unchanged.
                    if (Project.ActiveNetwork.nodes[value] != null)
                    {
                        var messageResult = MessageBox.Show("A node with ID " + System.Convert.ToString(value) + " already exists. Would you like to exchange IDs?", "Synchro", MessageBoxButton.YesNo, MessageBoxImage.Hand);
                        if (messageResult != MessageBoxResult.Yes)
                        {
                            return;
                        }
                    }
                    Presenter.NetworkNodeId = value;

                    // The form is reopened only if the presenter reports the new ID; for example,
                    // moving node 3 to 40 reopens the roundabout node form on node 40.
                    if (value == Presenter.NetworkNodeId)
                    {
                        SynMainFrmModel.frmSynchroMain.DoOpenPropertyForm(eChildWindow.cwHCM7thRoundaboutNodeForm, value, 0, false, default(TFormView));
                    }
                }
            }
            get { return Presenter.NetworkNodeId; }
        }
        
        /// <summary>
        /// The three coordinates are separate integers, so each one is forwarded on its own.
        /// </summary>
        public int XCoordinate
        {
        	set { Presenter.XCoordinate = value; }
        	get { return Presenter.XCoordinate; }
        }
        
        public int YCoordinate
        {
        	set { Presenter.YCoordinate = value; }
        	get { return Presenter.YCoordinate; }
        }
        
        public int ZCoordinate
        {
        	set { Presenter.ZCoordinate = value; }
        	get { return Presenter.ZCoordinate; }
        }

        public string Zone
        {
            set { Presenter.Zone = value; }
            get { return Presenter.Zone; }
        }

        public string Description
        {
            set { Presenter.Description = value; }
            get { return Presenter.Description; }
        }
        
        public int Controller
        {
        	set { Presenter.Controller = value; }
        	get { return Presenter.Controller; }
        }
        

        /// <summary>
        /// The v/c, delay, LOS and ICU results arrive as strings, so any number formatting is done
        /// by the presenter.
        /// </summary>
        public string MaxVC
        {
        	set { Presenter.MaxVC = value; }
        	get { return Presenter.MaxVC; }
        }

        public string IntDelay
        {
        	set { Presenter.IntDelay = value; }
        	get { return Presenter.IntDelay; }
        }

        public string IntLOS
        {
            set { Presenter.IntLOS = value; }
            get { return Presenter.IntLOS; }
        }

        public string ICU
        {
            set { Presenter.ICU = value; }
            get { return Presenter.ICU; }
        }

        public string ICULOS
        {
            set { Presenter.ICULOS = value; }
            get { return Presenter.ICULOS; }
        }

        /// <summary>
        /// The CAV proportion is an integer here, and any scaling to a fraction happens elsewhere.
        /// </summary>
        public int CAVProportion
        {
            set { Presenter.CAVProportion = value; }
            get { return Presenter.CAVProportion; }
        }

        /// <summary>
        /// Inner radius, outer radius, circulating lanes and speed are each handed to the presenter
        /// unchanged.
        /// </summary>
        public int InRadius
        {
            set { Presenter.InRadius = value; }
            get { return Presenter.InRadius; }
        }

        public int OutRadius
        {
            set { Presenter.OutRadius = value; }
            get { return Presenter.OutRadius; }
        }

        public int CircLanes
        {
            set { Presenter.CircLanes = value; }
            get { return Presenter.CircLanes; }
        }

        public int Speed
        {
            set { Presenter.Speed = value; }
            get { return Presenter.Speed; }
        }

        /// <summary>
        /// The bound name is Color, but the presenter's property is InColor.
        /// </summary>
        public SynchroColor Color
        {
            set { Presenter.InColor = value; }
            get { return Presenter.InColor; }
        }

        public bool Transparent
        {
            set { Presenter.Transparent = value; }
            get { return Presenter.Transparent; }
        }

        #endregion

        #region Events
        #endregion
    }
}
