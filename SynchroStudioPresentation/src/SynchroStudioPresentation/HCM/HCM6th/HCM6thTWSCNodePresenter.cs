/*
 * Holds the event handler and presenter for the HCM 6th TWSC node view. The presenter keeps one
 * HCM6th_InStructPtrTWSC. UpdateHCMCalcs fills it from the current node, then passes it by
 * reference, with the lane count that step returns, to the computation call. Display getters read
 * results from that struct or from the network scenario, and give 0 or an empty string when no
 * node is selected. Only IncludeUpstreamSignalInAnalysis has a setter that stores anything.
 */
using System;

using SynchroStudioCore.Common.Constants;

using SynchroStudioCore.Common.Interfaces;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro;
using SynchroStudioCore.Synchro.Models.HCM.HCM6th;
using SynchroStudioCore.Synchro.Models.HCM.HCM6th.Pointers;



namespace SynchroStudioPresentation.HCM.HCM6th
{
	public class HCM6thTWSCNodeEventHandler : NodeEventHandler
	{
		private HCM6thTWSCNodePresenter Presenter { get { return (HCM6thTWSCNodePresenter)_presenter; } }
		public HCM6thTWSCNodeEventHandler(HCM6thTWSCNodePresenter presenter) : base(presenter) {}

		/// <summary>
		/// Returns false for every node, so no control bound to this check is ever disabled.
		/// </summary>
		public bool DisableIfNoControlDelay()
		{
			return false;
		}

	}

	public class HCM6thTWSCNodePresenter : NodePresenter
	{
	
		/// <summary>
		/// Shared state: InitHCMDataTWSC fills it, ComputeTWSCHCMData updates it by reference, and
		/// the getters read from it.
		/// </summary>
		public HCM6th_InStructPtrTWSC HCMInPtrTWSC = new HCM6th_InStructPtrTWSC();

		public HCM6thTWSCNodePresenter(IInvokeNotifyPropertyChanged parent)	: base(parent) {}

		public string HCMNodeCtrlType
		{
			get { return (Node != null) ? CommonConstants.HCM_NODE_CONTROL_TYPE_TWSC : string.Empty; }
			set {}
		}

		public double HCMNodeDelay
		{
			// A controlDelay_intersection of -1 is shown as 0.
			get { return ((Node != null) && (this.HCMInPtrTWSC.Value.IntersectionInformation.controlDelay_intersection != -1)) ? this.HCMInPtrTWSC.Value.IntersectionInformation.controlDelay_intersection : 0 ; }
			set {}
		}

		public string HCMNodeLOS
		{
            get { return string.Empty; }
            set { }
		}

		public double AnalysisPeriod
		{
			get { return ((Node != null) ? this.HCMInPtrTWSC.Value.IntersectionInformation.lenghtOfAnalysisPeriod : 0); }
			set {}
		}


		public double PedWalkingSpd
		{
			get { return ((Node != null) ? Network.networkScenario.mPedSpeed : 0); }
			set {}
		}


        public int IncludeUpstreamSignalInAnalysis {
			get
            {
				if (Node != null)
				{
					if (this.HCMInPtrTWSC.Value.IntersectionInformation.isUpstreamSignalIncludedInAnalysis)
					{
						return 1;
					}
					return 0;
				}
				else { return 0; }
			}
			set
			{
				// Each selected node gets its own scenario flag set. All of them write the same
				// flag on this presenter's single struct. Any value other than 1 clears both
				// flags.
				this.DoForEachSelectedNode((node, timePlan) =>
				{
					this.Network.mNetworkIsChanged = true;

					if (value == 1)
					{
						this.HCMInPtrTWSC.Value.IntersectionInformation.isUpstreamSignalIncludedInAnalysis = true;
						node.nodeScenario.mHCMUseUpstreamSignal = true;

					}
					else
					{
						this.HCMInPtrTWSC.Value.IntersectionInformation.isUpstreamSignalIncludedInAnalysis = false;
						node.nodeScenario.mHCMUseUpstreamSignal = false;
					}
				}, false);

				this.NotifyPropertyChanged("");
			}
		}


		/// <summary>
		/// Initialization has to run first, because the lane count it returns is the input that
		/// ComputeTWSCHCMData checks.
		/// </summary>
		public void UpdateHCMCalcs()
		{
			if (this.Node != null)
			{
				this.ComputeTWSCHCMData(this.InitHCMDataTWSC(this.Node));
			}
		}


		/// <summary>
		/// If initialization throws, the exception is raised through CommonExceptions and 0 is
		/// returned. ComputeTWSCHCMData then logs the no-movement error and skips the computation.
		/// </summary>
		private int InitHCMDataTWSC(TCNode currentNode)
		{
			int retVal = 0;
			try
			{
				retVal = HCM6th_TWSCSupport.InitializeIntersectionData((TCIntersection)currentNode, ref this.HCMInPtrTWSC);
			}
			catch (Exception e)
			{
				CommonExceptions.PrepareAndRaiseException(this.Network.project.ProjectModel, e.Message, "HCM6thTWSCNodePresenter.InitDataHCM6thTWSC", TExceptionLevel.elError, "Main");
			}
			return retVal;
		}


		/// <summary>
		/// When bShowError is false, both checks are skipped, so a zero lane count still reaches
		/// the computation call. When it is true, a result of 1 logs the error text that the call
		/// left in the struct's errorMessage.
		/// </summary>
		private int ComputeTWSCHCMData(int totalLaneCount, bool bShowError = true)
		{
			int retVal = 0;
			if ((totalLaneCount == 0) & bShowError)
			{
				this.Network.project.ProjectModel.ErrorLog.AddError(CommonConstants.HCM6TH_TYP, CommonConstants.HCM6TH_TWSC_NO_MOVEMENT_INFO);
				return retVal;
			}
			TCNode node = this.Network.NetNode(this.NodeId);
			try
			{
				retVal = HCM6th_TWSCSupport.CallTwoWayStopDLL((TCIntersection)node, ref this.HCMInPtrTWSC, totalLaneCount);
			}
			catch (Exception e)
			{
				CommonExceptions.PrepareAndRaiseException(this.Network.project.ProjectModel, e.Message, "HCM7thTWSCNodePresenter.ComputationHCM7thTWSC", TExceptionLevel.elError, "Main");
			}
			if ((retVal == 1) & bShowError)
			{
				this.Network.project.ProjectModel.ErrorLog.AddError(CommonConstants.HCM6TH_TYP, DelphiFunctions.SbyteArrayToString(this.HCMInPtrTWSC.Value.errorMessage));
				return retVal;
			}
			return retVal;
		}
	}
}
