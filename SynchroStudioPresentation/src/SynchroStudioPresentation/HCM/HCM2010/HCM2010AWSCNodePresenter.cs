/*
 * Exposes all-way-stop intersection results for one node as display properties, all read from the
 * shared HCMInPtrAWSC structure. UpdateHCMCalcs drives the work. ComputeAWSCHCMData first fills
 * the structure from the network node through InitHCMDataAWSC, then copies the scenario's analysis
 * period into it, and then runs HCM2010AWSCSupportUnit.HCM_AllWayStopControl on it by reference.
 * The properties only read the structure, so until UpdateHCMCalcs has run they report whatever it
 * held on construction. Missing movement data and calculation messages are sent to the project
 * error log.
 */
using System;
using SynchroStudioCore.Common.Constants;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro.Models.HCM.DllSupportClasses;
using SynchroStudioCore.Synchro.Models.HCM.HCM2010;
using SynchroStudioCore.Synchro.Models.HCM.HCM2010.Pointers;
using SynchroStudioCore.Synchro.Models.HCM.HCM2010.Structs;

namespace SynchroStudioPresentation.HCM.HCM2010
{
    public class HCM2010AWSCNodePresenter : NodePresenter
    {
        #region Public Fields
        /// <summary>
        /// Input and result structure shared by the calculation and every property.
        /// InitializeIntersectionData receives the wrapper by ref, so it may replace the wrapper
        /// instance, not just fill it.
        /// </summary>
        public HCM2010_InStructPtrAWSC HCMInPtrAWSC = new HCM2010_InStructPtrAWSC();
        #endregion Public Fields

        #region Public Constructors

        public HCM2010AWSCNodePresenter(IInvokeNotifyPropertyChanged parent) : base(parent)
        {
        }

        #endregion Public Constructors

        #region Public Properties

        public string HCMNodeCtrlType
        {
            get
            {
                if (Node == null)
                    return string.Empty;
               
                return CommonConstants.HCM_NODE_CONTROL_TYPE_AWSC;
            }
            set
            { }
        }

        public double HCMNodeDelay
        {
            get
            {
                // The calculation uses -1 in controlDelay_intersection to mean no delay value, and
                // this getter reports that case as 0 rather than -1.
                if (Node != null && HCMInPtrAWSC.Value.IntersectionInformation.controlDelay_intersection != -1)
                    return HCMInPtrAWSC.Value.IntersectionInformation.controlDelay_intersection;
                return 0;
            }
            set
            {

            }
        }

        public string HCMNodeLOS
        {
            get
            {
                if (Node == null)
                    return string.Empty;

                return Convert.ToString(HCMInPtrAWSC.Value.IntersectionInformation.levelOfService_intersection);                
            }
            set
            {
            }
        }

        /// <summary>
        /// Reads back the period that ComputeAWSCHCMData wrote from the network scenario, so it
        /// reflects the most recent UpdateHCMCalcs run.
        /// </summary>
        public double AnalysisPeriod
        {
            get
            {
                if (Node == null)
                    return 0;
                return HCMInPtrAWSC.Value.IntersectionInformation.lenghtOfAnalysisPeriod / CommonConstants.SECONDS_IN_MINUTE;
            }
            set
            {
            }
        }
        #endregion Public Properties

        #region Public Methods
        public void UpdateHCMCalcs()
        {
            if (Node == null)
                return;
            ComputeAWSCHCMData();
        }

        #endregion Public Methods

        #region Private Methods
        /// <summary>
        /// Returns the calculation's return code, or 0 when the node id no longer resolves to a
        /// node. UpdateHCMCalcs discards this value.
        /// </summary>
        private int ComputeAWSCHCMData()
        {
            int retVal = 0;
            string reason = string.Empty;
            TCNode currentInt = Network.NetNode(NodeId);
            if (currentInt == null)
                return retVal;

            // Initialisation must come before the period assignment and the calculation, since it
            // may replace HCMInPtrAWSC and would overwrite anything written into the structure
            // before it.
            int HCMAvailable = InitHCMDataAWSC(currentInt);
            HCMInPtrAWSC.Value.IntersectionInformation.lenghtOfAnalysisPeriod = Network.networkScenario.mAnalysisPeriodMins;
            retVal = HCM2010AWSCSupportUnit.HCM_AllWayStopControl(ref HCMInPtrAWSC.Value);
            // The calculation still runs when initialisation returned 0. This check only decides
            // what is logged afterwards, and it forces isIntersectionCompliant to 4 over whatever
            // the calculation set.
            if (HCMAvailable == 0)
            {
                Network.project.ProjectModel.ErrorLog.AddError(CommonConstants.HCM2010_TYP, CommonConstants.HCM2010_AWSC_NO_MOVEMENT_INFO);
                HCMInPtrAWSC.Value.isIntersectionCompliant = 4;
            }
            else
            {
                // Any positive compliance value decodes the calculation's message, but only the
                // value 2 puts it in the error log.
                if (HCMInPtrAWSC.Value.isIntersectionCompliant > 0)
                {
                    reason = DelphiFunctions.SbyteArrayToString(HCMInPtrAWSC.Value.errorMessage);
                    if (HCMInPtrAWSC.Value.isIntersectionCompliant == 2)
                        Network.project.ProjectModel.ErrorLog.AddError(CommonConstants.HCM2010_TYP, reason);
                }
            }
            return retVal;
        }

        /// <summary>
        /// A zero result is what ComputeAWSCHCMData treats as no movement information; the helper
        /// object is used for this single call only.
        /// </summary>
        private int InitHCMDataAWSC(TCNode int1)
        {
            int retVal = 0;
            HCM2010_AWSCSupport AWSCSupport = new HCM2010_AWSCSupport();
            try
            {
                retVal = AWSCSupport.InitializeIntersectionData(int1, ref HCMInPtrAWSC);
            }
            finally
            {
                AWSCSupport = null;
            }
            return retVal;
        }
        #endregion Private Methods        
    }
}
