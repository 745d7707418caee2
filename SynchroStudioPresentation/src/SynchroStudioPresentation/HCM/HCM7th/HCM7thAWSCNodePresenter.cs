using SynchroStudioCore.Common.Constants;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro.Models.HCM.DllSupportClasses;
using SynchroStudioCore.Synchro.Models.HCM.HCM7th;
using SynchroStudioCore.Synchro.Models.HCM.HCM7th.Pointers;
using Convert = System.Convert;

// The HCM 7th all-way-stop node presenter, like its 6th/2010 siblings, on the 7th edition's AWSC support and engine
// (HCM7thAWSCNodeViewModel and HCM7thAWSCNodeEventHandler use it).
namespace SynchroStudioPresentation.HCM.HCM7th
{
    public class HCM7thAWSCNodePresenter : NodePresenter
    {
        public HCM7th_InStructPtrAWSC HCMInPtrAWSC = new HCM7th_InStructPtrAWSC();

        public HCM7thAWSCNodePresenter(IInvokeNotifyPropertyChanged parent) : base(parent)
        {
        }

        /// <summary>
        /// Returns the Control Type
        /// </summary>
        public string HCMNodeCtrlType
        {
            get => Node != null ? CommonConstants.HCM_NODE_CONTROL_TYPE_AWSC : string.Empty;
            set { }
        }

        public double HCMNodeDelay
        {
            get
            {
                // A value of -1 from the engine means no delay was computed; it is shown as 0
                // instead of being passed through.
                if (Node != null && HCMInPtrAWSC.Value.IntersectionInformation.controlDelay_intersection != -1)
                {
                    return HCMInPtrAWSC.Value.IntersectionInformation.controlDelay_intersection;
                }
                return 0;
            }
            set { }
        }

        public string HCMNodeLOS
        {
            get => Node != null ? Convert.ToString(HCMInPtrAWSC.Value.IntersectionInformation.levelOfService_intersection) : string.Empty;
            set { }
        }

        /// <summary>
        /// Returns the Analysis Period in hours (the engine's input is in minutes)
        /// </summary>
        public double AnalysisPeriod
        {
            get => Node != null ? HCMInPtrAWSC.Value.IntersectionInformation.lenghtOfAnalysisPeriod / CommonConstants.SECONDS_IN_MINUTE : 0;
            set { }
        }

        /// <summary>
        /// Updates the Calcs in the HCMInPtrAWSC property from the current Intersection/Node
        /// </summary>
        public void UpdateHCMCalcs()
        {
            if (Node != null)
            {
                ComputeAWSCHCMData();
            }
        }

        /// <summary>
        /// Executes the AWSC HCM Calcs and stores the results in HCMInPtrAWSC.
        /// </summary>
        private int ComputeAWSCHCMData()
        {
            int result = 0;
            TCNode currentNode = Network.NetNode(NodeId);
            if (currentNode == null)
            {
                return result;
            }

            // The return value is treated as a lane count; zero means no movement data was
            // gathered, and that is logged below.
            int totalLaneCount = InitHCMDataAWSC(currentNode);
            // Written after initialization and just before the engine call, so the engine receives
            // the network's current analysis period in minutes.
            HCMInPtrAWSC.Value.IntersectionInformation.lenghtOfAnalysisPeriod = Network.networkScenario.mAnalysisPeriodMins;
            result = HCM7thAWSCSupportUnit.HCM_AllWayStopControl(ref HCMInPtrAWSC.Value);

            // Checked after the engine call, so compliance code 4 overrides whatever the engine
            // set.
            if (totalLaneCount == 0)
            {
                Network.project.ProjectModel.ErrorLog.AddError(CommonConstants.HCM7TH_TYP, CommonConstants.HCM7TH_AWSC_NO_MOVEMENT_INFO);
                HCMInPtrAWSC.Value.isIntersectionCompliant = 4;
            }
            else if (HCMInPtrAWSC.Value.isIntersectionCompliant == 2)
            {
                // Only code 2 is logged; other positive compliance codes leave the error log
                // untouched.
                Network.project.ProjectModel.ErrorLog.AddError(CommonConstants.HCM7TH_TYP, DelphiFunctions.SbyteArrayToString(HCMInPtrAWSC.Value.errorMessage));
            }

            return result;
        }

        private int InitHCMDataAWSC(TCNode node)
        {
            return new HCM7th_AWSCSupport().InitializeIntersectionData((TCIntersection)node, ref HCMInPtrAWSC);
        }
    }
}
