/*
 * Computes all-way-stop results for one network node and exposes them for display. UpdateHCMCalcs
 * runs ComputeAWSCHCMData. That method fills HCMInPtrAWSC from the intersection through
 * InitHCMDataAWSC, writes the scenario analysis period, runs HCM_AllWayStopControl on the same
 * record and logs errors. The delay, LOS and analysis-period properties read the intersection
 * fields that the last computation left in that record. They return empty or zero when Node is
 * null, and every setter ignores what is assigned.
 */
using System.Runtime.CompilerServices;
using SynchroStudioCore.Common.Constants;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro.Models.HCM.DllSupportClasses;
using SynchroStudioCore.Synchro.Models.HCM.HCM6th;
using SynchroStudioCore.Synchro.Models.HCM.HCM6th.Pointers;
using Convert = System.Convert;

namespace SynchroStudioPresentation.HCM.HCM6th
{
    public class HCM6thAWSCNodePresenter : NodePresenter
    {
        /// <summary>
        /// Shared record. InitHCMDataAWSC fills it, HCM_AllWayStopControl receives it by ref, and
        /// the delay, LOS and analysis-period getters read it.
        /// </summary>
        public HCM6th_InStructPtrAWSC HCMInPtrAWSC = new HCM6th_InStructPtrAWSC();

        public HCM6thAWSCNodePresenter(IInvokeNotifyPropertyChanged parent) :
            base(parent)
        {
        }
        
        /// <summary>
        /// Returns the Control Type
        /// </summary>
        public string HCMNodeCtrlType
        {
            get
            {
                if (Node != null)
                {
                    // This value is constant whenever a node is attached; the computed record is
                    // not consulted.
                    return CommonConstants.HCM_NODE_CONTROL_TYPE_AWSC;
                }
                else
                {
                    return string.Empty;
                }
            }
            set { }
        }

        public double HCMNodeDelay
        {
            get
            {
                // A value of -1 marks a delay that was not computed, so the getter shows 0 instead
                // of a negative delay.
                if (Node != null && HCMInPtrAWSC.Value.IntersectionInformation.controlDelay_intersection != -1)
                {
                    return HCMInPtrAWSC.Value.IntersectionInformation.controlDelay_intersection;
                }
                else
                {
                    return 0;
                }
            }
            set { }
        }

        public string HCMNodeLOS
        {
            get
            {
                if (Node != null)
                {
                    return Convert.ToString(HCMInPtrAWSC.Value.IntersectionInformation.levelOfService_intersection);
                }
                else
                {
                    return string.Empty;
                }
            }
            set { }
        }

        /// <summary>
        /// Returns the Analysis Period in Minutes
        /// </summary>
        /// <returns>double: Minutes </returns>
        public double AnalysisPeriod
        {
            get
            {
                if (Node != null)
                {
                    // The stored length is divided by SECONDS_IN_MINUTE; for example, a stored 900
                    // with a divisor of 60 gives 15.
                    return HCMInPtrAWSC.Value.IntersectionInformation.lenghtOfAnalysisPeriod /
                           CommonConstants.SECONDS_IN_MINUTE;
                }
                else
                {
                    return 0;
                }
            }
            set { }
        }

        /// <summary>
        /// Updates the Calcs in the HCMInPtrAWSC property from the current Intersection/Node
        /// </summary>
        public void UpdateHCMCalcs()
        {
            if (Node != null)
            {
                // Recompute the Fields based off of the data in the Intersection/Node
                ComputeAWSCHCMData();
            }
        }

        /// <summary>
        /// Executes the AWSC HCM Calcs and stores the results in HCMInPtrAWSC normally. 
        /// </summary>
        /// <returns></returns>
        private int ComputeAWSCHCMData()
        {
            int result = 0;
            string message = string.Empty;
            // The node is looked up again by NodeId rather than taken from Node; an unknown id
            // returns 0 without touching HCMInPtrAWSC.
            TCNode currentNode = Network.NetNode(NodeId);
            
            if (currentNode == null)
            {
                return result;
            }

            //Initializes HCM Data
            int totalLaneCount = InitHCMDataAWSC(currentNode);
            
            // This is written after initialization, so the calculation uses the scenario's period
            // and not whatever InitHCMDataAWSC put in this field.
            HCMInPtrAWSC.Value.IntersectionInformation.lenghtOfAnalysisPeriod = Network.networkScenario.mAnalysisPeriodMins;

            // The record is passed by ref, so results land in HCMInPtrAWSC.Value, and this call's
            // return value is what the method returns.
            result = HCM6thAWSCSupportUnit.HCM_AllWayStopControl(ref HCMInPtrAWSC.Value);

            //Checks For Errors
            if (totalLaneCount == 0)
            {
                // The lane-count check comes after the calculation, so a node with no lanes still
                // runs it, then gets this error and compliance code 4 in place of what the
                // calculation set.
                Network.project.ProjectModel.ErrorLog.AddError(CommonConstants.HCM6TH_TYP,
                    CommonConstants.HCM6TH_AWSC_NO_MOVEMENT_INFO);
                HCMInPtrAWSC.Value.isIntersectionCompliant = 4;
            }
            else if (HCMInPtrAWSC.Value.isIntersectionCompliant > 0)
            {
                // Any positive code reads the message, but only code 2 adds it to the error log.
                message = SynchroStudioCore.Common.SupportClasses.DelphiFunctions.SbyteArrayToString(HCMInPtrAWSC.Value.errorMessage);
                if (HCMInPtrAWSC.Value.isIntersectionCompliant == 2)
                    Network.project.ProjectModel.ErrorLog.AddError(CommonConstants.HCM6TH_TYP, message);
            }

            return result;
        }

        /// <summary>
        /// Initialize the Intersection/Node data for the AWSC HCM Calculations and store in HCMInPtrAWSC
        /// </summary>
        /// <param name="int">Current TCNode/Intersection Object</param>
        /// <returns></returns>
        private int InitHCMDataAWSC(TCNode @int)
        {
            int result = 0;
            // A new helper is made on each call; it writes straight into HCMInPtrAWSC through the
            // ref argument, and its return value becomes totalLaneCount.
            HCM6th_AWSCSupport tempHCMSupport = new HCM6th_AWSCSupport();
            try
            {
                // The cast requires the node to be a TCIntersection; there is no catch, so a
                // failure here propagates out through ComputeAWSCHCMData.
                result = tempHCMSupport.InitializeIntersectionData((TCIntersection) @int, ref HCMInPtrAWSC);
            }
            finally
            {
                tempHCMSupport = null;
            }

            return result;
        }
    }
}
