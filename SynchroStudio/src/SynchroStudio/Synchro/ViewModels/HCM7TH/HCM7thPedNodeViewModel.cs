/*
 * Backs the property form for a pedestrian HCM 7th node by passing each property straight to an
 * HCM7thPedNodePresenter that the constructor creates. Setting NodeId can ask the user for
 * consent, then renumbers the node through the presenter and reopens the form on the new ID. Cycle
 * edits go through the presenter's TrySetCycle, and the user is told only when timings are locked.
 * DoForEachSelectedNode runs one action inside a single project transaction. It targets the
 * current node, or every node in MultipleNodes when NodeId is not positive, and then writes the
 * pedestrian parameters back to Node.
 */
using SynchroStudio.Synchro.Views;
using System;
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
    public class HCM7thPedNodeViewModel : NodeViewModelBase
    {
        /// <summary>
        /// The cast runs on every read and holds because the constructor stores an
        /// HCM7thPedNodePresenter in _presenter.
        /// </summary>
        private HCM7thPedNodePresenter Presenter => (HCM7thPedNodePresenter)_presenter;
        public HCM7thPedNodeEventHandler EventHandler => (HCM7thPedNodeEventHandler)_eventHandler;

        public HCM7thPedNodeViewModel() : base()
        {
            // The presenter must be assigned before the event handler is built, because Presenter
            // reads _presenter; swapping these two lines would hand the handler a null presenter.
            this._presenter = new HCM7thPedNodePresenter(this);
            this._eventHandler = new HCM7thPedNodeEventHandler(Presenter);
        }


   #region State
       /// <summary>
       /// Both accessors go to the presenter, so the view model keeps no copy of the signal
       /// pedestrian record.
       /// </summary>
       public SynchroStudioCore.Synchro.Models.HCM.HCM7th.HCM7th_SignalPed HCM7thPed
        {
        	set { Presenter.HCM7thPed = value; }
        	get { return Presenter.HCM7thPed; }
        }

        /// <summary>
        /// This reads the base class presenter, not the cast one above; it supplies the node IDs
        /// that DoForEachSelectedNode visits when NodeId is not positive.
        /// </summary>
        public TIntegerValuesList MultipleNodes => base.Presenter.MultipleNodes;

        public short NodeId
        {
        	set 
        	{
                // Values outside 1 to MAX_NODE_ID - 1, and the current ID, are dropped without a
                // message; with NodeId 5, setting 0, MAX_NODE_ID or 5 changes nothing.
                if (value > 0 && value < GrapHelpUnitUnit.MAX_NODE_ID && value !=NodeId)
                {
                    // An ID already in use needs the user's consent, and any answer other than Yes
                    // leaves the ID unchanged.
                    if (Project.ActiveNetwork.nodes[value] != null)
                    {
                        var messageResult = MessageBox.Show("A node with ID " + System.Convert.ToString(value) + " already exists. Would you like to exchange IDs?", "Synchro", MessageBoxButton.YesNo, MessageBoxImage.Hand);
                        if (messageResult != MessageBoxResult.Yes)
                        {
                            return;
                        }
                    }
                    Presenter.NetworkNodeId = value;

                    // Reading the ID back confirms the presenter accepted it, and only then is the
                    // form reopened; for example, moving node 5 to 12 reopens the pedestrian node
                    // form on node 12.
                    if (value == Presenter.NetworkNodeId)
                    {
                        SynMainFrmModel.frmSynchroMain.DoOpenPropertyForm(eChildWindow.cwHCM7thPedNodeForm, value, 0, false, default(TFormView));
                    }
                }
            }
            get { return Presenter.NetworkNodeId; }
        }
        
        public int Controller
        {
        	set { Presenter.Controller = value; }
        	get { return Presenter.Controller; }
        }
        
        public System.Collections.ObjectModel.ObservableCollection<ComboBoxStringItem> ControllerComboValues
        {
        	get { return Presenter.ControllerComboValues; }
        }
        
        public string Cycle
        {
        	set 
        	{ 
        		// The message from TrySetCycle is discarded and only the Locked result is
        		// reported, so other outcomes pass silently; the getter then shows whatever cycle
        		// the presenter holds.
        		if (Presenter.TrySetCycle(value, out string _) == NodePresenter.SetCycleResult.Locked)
        		{
        			MessageBox.Show(SynchroStudioCore.Common.Constants.CommonConstants.TIMINGS_LOCKED_VALUE_MESSAGE, "Information", MessageBoxButton.OK, MessageBoxImage.Information);		
        		}
        	}
        	get { return Presenter.Cycle; }
        }

        public int AnalysisTimePeriod
        {
            set { Presenter.AnalysisTimePeriod = value; }
            get { return Presenter.AnalysisTimePeriod; }
        }

        public int ElderlyPeds
        {
            set { Presenter.ElderlyPeds = value; }
            get { return Presenter.ElderlyPeds; }
        }

        public int UpgradeSlope
        {
            set { Presenter.UpgradeSlope = value; }
            get { return Presenter.UpgradeSlope; }
        }

        public Overridable PedSpeed
        {
            set { Presenter.PedSpeed = value; }
            get { return Presenter.PedSpeed; }
        }
   #endregion

   #region Events
   #endregion

        /// <summary>
        /// This delegates to the base class presenter, and the view model adds no work of its own.
        /// </summary>
        public void UpdateControllerValues()
        {
            base.Presenter.UpdateControllerValues();
        }

       public void DoForEachSelectedNode(Action<CoreNode, SynTimePlan> action)
       {
            // The method returns before the transaction opens, so an early exit leaves no
            // BeginTrans without its EndTrans.
            if (NetworkUnitUnit.NotAllowedForLightStatus())
            {
                return;
            }

            // Every node edit below shares this one transaction, which EndTrans closes at the end.
            base.Project.BeginTrans(true);

            // A positive NodeId takes priority over the selection list: with NodeId 7 and three
            // IDs in MultipleNodes the loop runs once, for node 7, and with NodeId 0 it runs three
            // times, once for each listed ID.
            int len = this.MultipleNodes.Len();
            if (this.NodeId > 0)
            {
                len = 1;
            }

            for (int i = 0; i < len; i++)
            {
                int nodeId;
                if (this.NodeId > 0)
                {
                    nodeId = this.NodeId;
                }
                else
                {
                    nodeId = this.MultipleNodes.GetListIntegerValue(i);
                }

                CoreNode node = base.Project.ActiveNetwork.NetNode(nodeId);
                // The action receives the node together with its time plan cast to SynTimePlan,
                // and a plan of any other type makes the cast throw.
                action.Invoke(base.Project.ActiveNetwork.NetNode(nodeId), (SynTimePlan)node.GetTimePlan());
            }

            // When Node is set, the pedestrian record is written into it after every action has
            // run and before the transaction closes.
            if (Node != null)
            {
                this.HCM7thPed.WritePedParameters(Node);
            }

            // This closes the transaction opened above and passes the default value for the flag
            // set.
            base.Project.EndTrans(default(SetOf<EFlagsEnum>));
        }

    }
}
