using SynchroStudioCore.Common.Constants;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro;
using SynchroStudioCore.Synchro.Models.HCM;
using SynchroStudioCore.Synchro.Models.HCM.HCM2010;
using SynchroStudioCore.Synchro.Models.HCM.HCM2010.Pointers;
using System;

namespace SynchroStudioPresentation.HCM.HCM2010
{
    /// <summary>
    /// Synchro20Studio HCM2010 TWSC node presentation class
    /// </summary>
    public class HCM2010TWSCNodePresenter : NodePresenter
    {
        #region "Variables"

        /// <summary>
        /// Input and result block for the TWSC engine. InitializeDataHCM2010TWSC refills it and
        /// CallTwoWayStopDLL writes results into it by ref, so the getters below show values from
        /// the last UpdateHCMCalcs.
        /// </summary>
        public HCM2010_InStructPtrTWSC HCMInPtrTWSC = new HCM2010_InStructPtrTWSC();

        #endregion

        #region "Constructors"

        /// <summary>
        /// HCM2010TWSCNodePresenter class constructor
        /// </summary>
        /// <param name="parent"></param>
        public HCM2010TWSCNodePresenter(IInvokeNotifyPropertyChanged parent)
            : base(parent)
        {
        }

        #endregion

        #region "Properties"

        #region "For Node TWSC properties"
        /// <summary>
        /// property to identify the node ctrl type
        /// </summary>
        public string HCMNodeCtrlType
        {
            // Reports the TWSC constant for any selected node without checking the node's own
            // control type; it is empty only when no node is selected.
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
                /// no implementation
            }
        }

        /// <summary>
        /// property to identify the node delay
        /// </summary>
        public double HCMNodeDelay
        {
            get
            {
                // A value of -1 from the engine means there is no intersection delay, and it is
                // shown as 0.
                if (Node != null && HCMInPtrTWSC.Value.IntersectionInformation.controlDelay_intersection != -1)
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
                /// no implementation
            }
        }

        /// <summary>
        /// property to identify the node LOS
        /// </summary>
        public string HCMNodeLOS
        {
            get
            {
                return string.Empty;
            }
            set
            {
                /// no implementation
            }
        }

        /// <summary>
        /// property to identify the analysis period
        /// </summary>
        public double AnalysisPeriod
        {
            get
            {
                if (Node != null)
                {
                    // This is the period written into the engine block by the last initialization,
                    // so it reads 0 before any recomputation.
                    return HCMInPtrTWSC.Value.IntersectionInformation.lenghtOfAnalysisPeriod;
                }
                return 0;
            }
            set
            {
                /// no implementation
            }
        }

        /// <summary>
        /// property to identify the pedestrian walking speed
        /// </summary>
        public double PedWalkingSpd
        {
            get
            {
                if (Node != null)
                {
                    // Read from the network scenario, not the engine block, so this follows edits
                    // before any recomputation.
                    return ((TCNetwork)Network).networkScenario.mPedSpeed;
                }
                return 0;
            }
            set
            {
                /// no implementation
            }
        }

        /// <summary>
        /// property to identify the include upstream signal in analysis
        /// </summary>
        public int IncludeUpstreamSignalInAnalysis
        {
            get
            {
                if (Node != null)
                {
                    return HCMInPtrTWSC.Value.IntersectionInformation.isUpstreamSignalIncludedInAnalysis ? 1 : 0;
                }
                else
                {
                    return 0;
                }
            }
            set
            {
                // Runs once per selected node. Each pass stores the option on that node's scenario
                // and also writes the shared engine block, with every pass writing the same value.
                DoForEachSelectedNode((TCNode node, TSTimePlan timePlan) =>
                {
                    /// enable data modified flag
                    ((TCNetwork)Network).mNetworkIsChanged = true;
                    // Any value other than 1 turns the option off.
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
                }, false);
                // An empty name signals that every property changed, so the delay and the other
                // fields refresh together.
                NotifyPropertyChanged(string.Empty);
            }
        }

        #endregion

        #endregion

        #region "Methods"

        /// <summary>
        /// method to update HCM calculation results
        /// </summary>
        public void UpdateHCMCalcs()
        {
            // Without a node nothing runs. The count returned by initialization is passed on as
            // the total lane count.
            if (Node != null)
            {
                /// initialize
                int result = InitializeDataHCM2010TWSC(Node);
                /// perform HCM2010 TWSC calculations
                ComputationHCM2010TWSC(result);
            }
        }

        /// <summary>
        /// method to initialize the HCM 2010 TWSC Data 
        /// </summary>
        /// <param name="currentNode"></param>
        private int InitializeDataHCM2010TWSC(TCNode currentNode)
        {
            // Stays 0 if initialization throws and PrepareAndRaiseException returns, and the
            // computation then treats that as no lanes.
            int result = 0;
            try
            {
                /// now initialize the node structure of the HCM2010 TWSC
                result = HCM2010_TWSCSupport.InitializeIntersectionData((TCIntersection)currentNode, ref HCMInPtrTWSC);
            }
            catch (Exception ex)
            {
                CommonExceptions.PrepareAndRaiseException(((TCNetwork)Network).project.ProjectModel, ex.Message, "HCM2010TWSCNodePresenter.InitializeDataHCM2010TWSC");
            }
            /// return the result
            return result;
        }

        /// <summary>
        /// method to perform the HCM2010 TWSC computation
        /// </summary>
        /// <param name="totalLaneCount"></param>
        /// <param name="bShowError"></param>
        /// <returns></returns>
        private int ComputationHCM2010TWSC(int totalLaneCount, bool bShowError = true)
        {
            int result = 0;
            // Zero lanes skips the engine and logs the no-movement error. With bShowError false,
            // the engine still runs on zero lanes.
            if (totalLaneCount == 0 & bShowError)
            {
                ((TCNetwork)Network).project.ProjectModel.ErrorLog.AddError(
                    CommonConstants.HCM2010_TYP,
                    CommonConstants.HCM2010_TWSC_NO_MOVEMENT_INFO);
                return result;
            }
            /// first get the node
            TCNode currentNode = ((TCNetwork)Network).NetNode(NodeId);
            try
            {
                /// Now perform the HCM2010 TWSC Calculation
                result = HCM2010_TWSCSupport.CallTwoWayStopDLL((TCIntersection)currentNode, ref HCMInPtrTWSC, totalLaneCount);
            }
            catch (Exception ex)
            {
                CommonExceptions.PrepareAndRaiseException(((TCNetwork)Network).project.ProjectModel, ex.Message, "HCM2010TWSCNodePresenter.ComputationHCM2010TWSC");
            }
            // A result of 1 is the case that gets logged, with the engine's errorMessage bytes
            // converted to text.
            if (result == 1 & bShowError)
            {
                ((TCNetwork)Network).project.ProjectModel.ErrorLog.AddError(
                CommonConstants.HCM2010_TYP,
                DelphiFunctions.SbyteArrayToString(HCMInPtrTWSC.Value.errorMessage));
                return result;
            }
            return result;
        }

        #endregion
    }
}
