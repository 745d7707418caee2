/*
 * Backs the street-name field of the lane-group form. Reading returns the approach name via the
 * node, and writing renames this approach and its reverse inside one project transaction.
 */
using AdditionalClasses;
using DevExpress.Xpf.Core;
using GrapHelpUnit;
using SynchroStudio.Models.V12.Core;
using SynchroStudio.Synchro;
using System.Runtime.CompilerServices;
using System.Windows;

namespace SynPropLaneFrm
{
    public class PropLaneGroupViewModel : PropFormGroupViewModel
    {
        public string StreetName
        {
            get => Node.GetApproach(ApproachId).mApproachName;
            set
            {
                // The whole rename is skipped when NotAllowedForLightStatus returns true.
                if (!NetworkUnitUnit.NotAllowedForLightStatus())
                {
                    // BeginTrans opens before SaveForUndo is called on this node and on the
                    // approach's source node. EndTrans runs only after both nodes have recorded a
                    // dirLane change.
                    Project.BeginTrans(true);
                    Node.SaveForUndo();
                    Project.ActiveNetwork.NetNode(Approach.mAppSourceNodeId).SaveForUndo();
                    Approach.mApproachName = value;
                    Node.AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum>
                    {
                        ChangeEnumsSetEnum.dirLane
                    });
                    TCApproach tCApproach = Approach.ReverseApp();
                    if (tCApproach != null)
                    {
                        tCApproach.mApproachName = value;
                    }
                    Project.ActiveNetwork.NetNode(Approach.mAppSourceNodeId).AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum>
                    {
                        ChangeEnumsSetEnum.dirLane
                    });
                    Project.EndTrans(new SetOf<EFlagsEnum>());
                    NotifyPropertyChanged();
                }
            }
        }
    }
}
