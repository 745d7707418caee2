namespace SynchroStudioCore.Models.V12.Core
{
    // The geometry update that closes a project transaction (SynProject.EndTrans; ICoreNetwork names both).
    public partial class CoreNetwork
    {
        // Every node: its links against its neighbours (with errorCheck) and its legs, receiving lanes and lane groups.
        public void UpdateGeometry(bool errorCheck)
        {
            if (errorCheck)
            {
                CheckLinks();
            }
            // Node ids run from 1 to mMaxNodeId; an id with no node is a null slot and is skipped.
            for (int i = 1; i <= mMaxNodeId; i++)
            {
                nodes[i]?.RecalcStage1(1);
            }
        }

        // Only the nodes the transaction touched.
        public void UpdateGeometryPartial()
        {
            // Only ids recorded for undo during the transaction are recalculated; an id with no
            // node left is skipped.
            foreach (int id in FUndoNodes)
            {
                NetNode(id)?.RecalcStage1(1);
            }
        }
    }
}
