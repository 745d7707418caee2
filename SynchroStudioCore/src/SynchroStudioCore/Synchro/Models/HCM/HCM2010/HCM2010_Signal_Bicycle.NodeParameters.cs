using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;

// The node-level bicycle input that the 2010 bicycle node window reads and writes, as HCM7th_Signal_Bicycle has it
// (ReadBikeParameters reads the same saturation flow together with the approaches).
namespace SynchroStudioCore.Synchro.Models.HCM.HCM2010
{
    public partial class HCM2010_Signal_Bicycle
    {
        // The node's bicycle saturation flow rate, the HCM default when the node has none of its own.
        public void ReadBikeNodeParameters(TCSignal node)
        {
            // A stored 0 means the node has no rate of its own; any other value is shown as
            // overridden.
            if (node.nodeScenario.mNodeBicyclesSaturationFlowRate == 0)
                this.mBicyclesSaturationFlowRate = GrapHelpUnitUnit.IntToOverridable(HCM_CommonConstantsBase.HCM_DEFAULT_BICYCLE_SATURATION_FLOW_RATE);
            else
                this.mBicyclesSaturationFlowRate = GrapHelpUnitUnit.OverrideData(node.nodeScenario.mNodeBicyclesSaturationFlowRate);
        }

        // Stores an overridden saturation flow rate on the node (0: the default), with undo and the node's change flag.
        public void WriteBikeNodeParameters(TCNode node)
        {
            int bicyclesSaturationFlowRate = 0;
            // Only an overridden rate is stored; a default rate is written as 0, so the next read
            // falls back to the HCM default.
            if (GrapHelpUnitUnit.DataIsOverridden(this.mBicyclesSaturationFlowRate))
                bicyclesSaturationFlowRate = GrapHelpUnitUnit.OverridableToInt(this.mBicyclesSaturationFlowRate);

            // Undo and the change flag are taken only when the stored value actually changes.
            if (node.nodeScenario.mNodeBicyclesSaturationFlowRate != bicyclesSaturationFlowRate)
            {
                node.SaveForUndo();
                node.nodeScenario.mNodeBicyclesSaturationFlowRate = (ushort)bicyclesSaturationFlowRate;
                node.AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum>() { ChangeEnumsSetEnum.NODE_CHANGE_BICYCLE });
            }
        }
    }
}
