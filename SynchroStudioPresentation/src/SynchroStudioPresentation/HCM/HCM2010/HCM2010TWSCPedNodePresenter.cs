/*
 * Exposes two node-level pedestrian inputs for the HCM 2010 two-way-stop pedestrian form: walking
 * speed and clearance time. Each getter reads from the current Node and returns 0 when there is
 * none. Each setter writes the value to every selected node through DoForEachSelectedNode, then
 * raises one change notification with an empty name.
 */
using SynchroStudioCore.Common.Constants;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro;

namespace SynchroStudioPresentation.HCM.HCM2010
{
    /// <summary>
    /// Synchro20Studio HCM2010 TWSC Ped Node Presentation
    /// </summary>
    public class HCM2010TWSCPedNodePresenter : HCM2010TWSCNodePresenter
    {
        #region "Constructors"

        /// <summary>
        /// HCM2010TWSCPedNodePresenter class constructor
        /// </summary>
        /// <param name="parent"></param>
        public HCM2010TWSCPedNodePresenter(IInvokeNotifyPropertyChanged parent)
            : base(parent)
        {

        }

        #endregion

        #region "Properties"

        /// <summary>
        /// property to identify the nodes pedestrian walking speed
        /// </summary>
        public float PedWalkingSpeed
        {
            get
            {
                if (Node != null)
                {
                    // Only the current Node is read, so with several nodes selected the form shows
                    // this node's value even if the others differ.
                    return Node.GetHCM2010TWSCPedWalkSpeed();
                }
                return 0;
            }
            set
            {
                // The lambda runs once per selected node, so one edit sets the same speed on the
                // whole selection; the null check inside skips any null node the helper passes in.
                DoForEachSelectedNode((TCNode node, TSTimePlan timePlan) =>
                {
                    if (node != null)
                    {
                        node.SetHCM2010TWSCPedWalkSpeed(value, true);
                    }
                }, false);
                // An empty property name tells INotifyPropertyChanged listeners that all
                // properties may have changed, so every bound field on the form is read again.
                NotifyPropertyChanged(string.Empty);
            }
        }

        /// <summary>
        /// property to identify the nodes pedestrian clearance time
        /// </summary>
        public float PedClearanceTime
        {
            get
            {
                if (Node != null)
                {
                    // Like the walking speed getter, this reads only from the current Node and
                    // returns 0 when there is none, so 0 also stands in for "no node".
                    return Node.GetHCM2010TWSCPedClearanceTime();
                }
                return 0;
            }
            set
            {
                // Applies the same clearance time to every selected node and then refreshes every
                // bound field with an empty-name notification, as the walking speed setter does.
                DoForEachSelectedNode((TCNode node, TSTimePlan timePlan) =>
                {
                    if (node != null)
                    {
                        node.SetHCM2010TWSCPedClearanceTime(value, true);
                    }
                }, false);
                NotifyPropertyChanged(string.Empty);
            }
        }

        #endregion
    }
}
