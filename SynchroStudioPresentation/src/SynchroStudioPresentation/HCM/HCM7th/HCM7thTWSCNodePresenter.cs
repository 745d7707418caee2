/*
 * Shows node-level results of the two-way-stop intersection analysis and runs that analysis.
 * UpdateHCMCalcs first fills the shared HCMInPtrTWSC structure from the current node, which also
 * yields a total lane count. It then passes that count and the same structure to the external
 * computation, which writes its results back into the structure. The read-only properties read
 * delay and analysis period from that structure, so they show whatever the last run left there.
 * Failures are either raised through CommonExceptions or added to the project error log.
 */
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Common.Constants;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro.Models.HCM.HCM7th;
using SynchroStudioCore.Synchro.Models.HCM.HCM7th.Pointers;
using System;

namespace SynchroStudioPresentation.HCM.HCM7th
{
	public class HCM7thTWSCNodePresenter : NodePresenter
	{
		/// <summary>
		/// Shared input/output structure: initialization fills it, the computation updates it, and
		/// the getters below read it, so its contents reflect the most recent UpdateHCMCalcs run.
		/// </summary>
		public HCM7th_InStructPtrTWSC HCMInPtrTWSC = new HCM7th_InStructPtrTWSC();

		public HCM7thTWSCNodePresenter(IInvokeNotifyPropertyChanged parent) : base(parent)
		{
		}

		public string HCMNodeCtrlType
		{
			get
			{
				if (Node != null)
				{
					return CommonConstants.HCM_NODE_CONTROL_TYPE_TWSC;
				}
				else
				{
					return string.Empty;
				}
			}
			set
			{
			}
		}

		public double HCMNodeDelay
		{
			get
			{
				// A stored delay of -1 is shown as 0, as is any read made without a node.
				if ((Node != null) && (HCMInPtrTWSC.Value.IntersectionInformation.controlDelay_intersection != -1))
				{
					return HCMInPtrTWSC.Value.IntersectionInformation.controlDelay_intersection;
				}
				else
				{
					return 0;
				}
			}
			set
			{
			}
		}

		public string HCMNodeLOS
		{
			get
			{
				return string.Empty;
			}
			set
			{
			}
		}
		public double AnalysisPeriod
		{
			get
			{
				if (Node != null)
				{
					return HCMInPtrTWSC.Value.IntersectionInformation.lenghtOfAnalysisPeriod;
				}
				else
				{
					return 0;
				}
			}
			set
			{
			}
		}

		public double PedWalkingSpd
		{
			get
			{
				if (Node != null)
				{
					return Network.networkScenario.mPedSpeed;
				}
				else
				{
					return 0;
				}
			}
			set
			{
			}
		}

		public int IncludeUpstreamSignalInAnalysis
		{
			get
			{
				if (Node != null)
				{
					if (HCMInPtrTWSC.Value.IntersectionInformation.isUpstreamSignalIncludedInAnalysis == true)
					{
						return 1;
					}
					return 0;
				}
				return 0;
			}
			set
			{
				// Runs for every selected node: it marks the network changed and writes the flag
				// both into the shared structure and into that node's scenario; 1 means included,
				// and any other value, such as 0 or 2, means excluded.
				DoForEachSelectedNode((node, timePlan) =>
				{
					Network.mNetworkIsChanged = true;
					if (value == 1)
					{
						HCMInPtrTWSC.Value.IntersectionInformation.isUpstreamSignalIncludedInAnalysis = true;
						node.nodeScenario.mHCMUseUpstreamSignal = true;
					}
					else
					{
						HCMInPtrTWSC.Value.IntersectionInformation.isUpstreamSignalIncludedInAnalysis = false;
						node.nodeScenario.mHCMUseUpstreamSignal = false;
					}
				});

				NotifyPropertyChanged("");
			}
		}

		public void UpdateHCMCalcs()
		{
			if (Node != null)
			{
				// Initialization must run first, because its lane count decides whether the
				// computation runs at all.
				int totalLaneCount = InitializeDataHCM7thTWSC(Node);
				ComputationHCM7thTWSC(totalLaneCount, true);
			}
		}

		private int InitializeDataHCM7thTWSC(TCNode currentNode)
		{
			var result = 0;
			try
			{
				// Call in data Initialization for 7th edition, based on TCNode
				result = HCM7th_TWSCSupport.InitializeIntersectionData((TCIntersection)currentNode, ref HCMInPtrTWSC);
			}
			catch (Exception e)
			{
				CommonExceptions.PrepareAndRaiseException(Network.project.ProjectModel, e.Message, "HCM7thTWSCNodePresenter.InitializeDataHCM7thTWSC", TExceptionLevel.elError);
			}

			return result;
		}

		/// <summary>
		/// Returns 0 when there is no lane data, when an exception occurs, or when the call
		/// succeeds; a result of 1 counts as failure, and the structure's error message is logged.
		/// With bShowError false, a lane count of zero does not stop the call.
		/// </summary>
		private int ComputationHCM7thTWSC(int totalLaneCount, bool bShowError = true)
		{
			var result = 0;

			// no movement data, log the error and return
			if (totalLaneCount == 0 & bShowError)
			{
				Network.project.ProjectModel.ErrorLog.AddError(CommonConstants.HCM7TH_TYP, CommonConstants.HCM7TH_TWSC_NO_MOVEMENT_INFO);
				return result;
			}

			// Set node information
			var node = Network.NetNode(NodeId);

			try
			{
				// call out computation for 7th edition TWSC
				result = HCM7th_TWSCSupport.CallTwoWayStopDLL((TCIntersection)node, ref HCMInPtrTWSC, totalLaneCount);
			}
			catch (Exception e)
			{
				CommonExceptions.PrepareAndRaiseException(Network.project.ProjectModel, e.Message, "HCM7thTWSCNodePresenter.ComputationHCM7thTWSC", TExceptionLevel.elError);
			}

			// if called out was failed and bShowError = true, get the error from resulting object and put it into project error log
			if ((result == 1) & bShowError)
			{
				Network.project.ProjectModel.ErrorLog.AddError(CommonConstants.HCM7TH_TYP, DelphiFunctions.SbyteArrayToString(HCMInPtrTWSC.Value.errorMessage));
				return result;
			}

			return result;
		}

	}
}
