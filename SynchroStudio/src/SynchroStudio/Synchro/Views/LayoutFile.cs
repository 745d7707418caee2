/*
 * Exports and imports node layout rows. Each row holds a node's ID, name, type code, X/Y position
 * and up to nine adjacent-node IDs with their approach names. On export, VAddFields first flags
 * which columns any selected node needs, then VAddRecord writes one line per node. On import,
 * VProcessReadRecord is called per row and switches on the pass number held in the shared
 * SynDataListFrmUnit.DataAcc. Pass 1 widens a bounding box, pass 2 creates or moves nodes, pass 3
 * rebuilds approaches, names and control type, and pass 4 sets forced directions. Passes 3 and 4
 * rely on the nodes that pass 2 builds.
 */
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Common.SupportClasses;
// using SynchroStudioCore.MainDLL;
using SynchroStudioCore.Synchro;

namespace SynchroStudio.Synchro.Views
{
    /// <summary>
    /// Reads and writes node layout data (position and approach topology) as a CSV/text file.
    /// </summary>
    public class TLayoutFile : TSmartTextFile
    {
        public TLayoutFile(CoreNetwork a_net)
            : base(a_net)
        {
            tableType = TTableType.ttLayout;
        }

        // return the description of the file 
        public override string vGetDescription() => "Layout Data";

        // return whether or not the object/value will go into the output file 
        public override bool VInScope(int i) => true;

        // add the fields that may contain data to FieldUseLevel 
        public override void VAddFields(int i)
        {
            // Index 0 stands for the whole selection. The method recurses over every selected node
            // ID from 1 to MAX_NODE_ID, so the flagged columns are the union of what each selected
            // node needs.
            if (i == 0)
            {
                for (int j = 1; j <= GrapHelpUnitUnit.MAX_NODE_ID; j++)
                    if (mNodeIsSelected[j])
                        VAddFields(j);
                return;
            }

            // The ID column is flagged only when rows are not grouped by intersection ID. The name
            // column is written only in CSV output.
            if (!groupBy.Contains(eGroupBy.grpByInt))
                mFieldUseLevel[(int)SIM_FieldEnum.faIntID] = 1;
            if (bCSV)
                mFieldUseLevel[(int)SIM_FieldEnum.faIntName] = 1;

            CoreNode curNode = net.nodes[i];
            if (curNode == null)
                return;

            // Approach slots run from 1 to 9. A slot's ID column, and in CSV its name column, is
            // flagged only when this node has an adjacent node there, so a node with approaches in
            // slots 2 and 8 adds exactly those columns.
            for (int item = 1; item <= 9; item++)
            {
                if (curNode.GetAdjacentNodeId(item) != 0)
                {
                    mFieldUseLevel[(int)TextDataUnitUnit.FADInt(item)] = 1;
                    if (bCSV)
                        mFieldUseLevel[(int)TextDataUnitUnit.FAName(item)] = 1;
                }
            }
        }

        // Add the data of record r for a group of object(s) based on the index i 
        public override void VAddRecord(int i, int r)
        {
            // A missing node writes no line and is not counted in recsDone.
            CoreNode curNode = net.nodes[i];
            if (curNode == null)
                return;

            SetFieldIntFA(SIM_FieldEnum.faIntID, i);
            SetFieldFA(SIM_FieldEnum.faIntName, curNode.GetIntNameEx(false));
            // Type codes written are 0 for a signal node, 4 for an intersection with circle
            // control, 3 for any other intersection, 2 for a bend and 1 otherwise. Pass 3 of
            // reading maps 0, 3 and 4 back to control types.
            if (curNode is CoreSignal)
                SetFieldIntFA(SIM_FieldEnum.faNodeType, 0);
            else if (curNode.IsIntersection())
            {
                if (curNode.nodeScenario.mUnsigNodeType == ControlTypeEnum.CIRCLE_CONTROLLER_TYPE)
                    SetFieldIntFA(SIM_FieldEnum.faNodeType, 4);
                else
                    SetFieldIntFA(SIM_FieldEnum.faNodeType, 3);
            }
            else if (curNode.IsBend())
                SetFieldIntFA(SIM_FieldEnum.faNodeType, 2);
            else
                SetFieldIntFA(SIM_FieldEnum.faNodeType, 1);

            // Coordinates are formatted through net.FormatDist, and reading converts them back
            // with net.GetDist.
            SetFieldFA(SIM_FieldEnum.faX, net.FormatDist(curNode.mCNodePoint.x));
            SetFieldFA(SIM_FieldEnum.faY, net.FormatDist(curNode.mCNodePoint.y));

            int curAproachI;
            // Empty slots (adjacent ID 0) leave their columns unset, so only connected approaches
            // appear in the row.
            for (int item = 1; item <= 9; item++)
            {
                curAproachI = curNode.GetAdjacentNodeId(item);
                if (curAproachI != 0)
                {
                    SetFieldIntFA(TextDataUnitUnit.FADInt(item), curAproachI);
                    SetFieldFA(TextDataUnitUnit.FAName(item), curNode.GetApproachName(item));
                }
            }

            WriteLine();
            recsDone++;
        }

        // initialise the group by styles for the data type 
        public override void VGetSectionStyle()
        {
            // Resetting groupBy to its default means no grouping style applies, so VAddFields
            // always flags the ID column for this table.
            groupBy = default;
        }

        // process the data for the data type 
        public override void VProcessReadRecord(int i, string pln)
        {
            PointInfo ptInfo = new PointInfo();

            PointInfo tempPoint = new PointInfo();

            // Rows whose index is beyond MAX_NODE_ID are ignored entirely and are not counted in
            // recsDone.
            if (i > GrapHelpUnitUnit.MAX_NODE_ID)
                return;

            switch (SynDataListFrmUnit.DataAcc.nPass)
            {
                // Pass 1 only reads. It widens the min/max X/Y box held on DataAcc with this row's
                // position. A row with index 0 still affects the box but is not marked in TempDat.
                case 1:
                    {
                        tempPoint.x = net.GetDist(GetFieldFA(SIM_FieldEnum.faX));
                        tempPoint.y = net.GetDist(GetFieldFA(SIM_FieldEnum.faY));
                        if (tempPoint.x > SynDataListFrmUnit.DataAcc.maxX)
                            SynDataListFrmUnit.DataAcc.maxX = tempPoint.x;
                        if (tempPoint.y > SynDataListFrmUnit.DataAcc.maxY)
                            SynDataListFrmUnit.DataAcc.maxY = tempPoint.y;
                        if (tempPoint.x < SynDataListFrmUnit.DataAcc.minX)
                            SynDataListFrmUnit.DataAcc.minX = tempPoint.x;
                        if (tempPoint.y < SynDataListFrmUnit.DataAcc.minY)
                            SynDataListFrmUnit.DataAcc.minY = tempPoint.y;

                        if (i > 0)
                        {
                            if (TempDat[i] == null)
                                TempDat[i] = new TTempDat();
                            TempDat[i].bIncluded = true;
                        }
                        break;
                    }
                case 2:
                    {
                        // For an unused ID, pass 2 registers the ID with UndoAddInt before
                        // building the node. It then saves the node's state for undo before moving
                        // it to the file's position.
                        CoreNode curNode = net.nodes[i];
                        if (curNode == null)
                        {
                            net.UndoAddInt(i, true);
                            curNode = net.BuildNode(eObjType.OT_NODE, i);
                        }
                        ptInfo.x = net.GetDist(GetFieldFA(SIM_FieldEnum.faX));
                        ptInfo.y = net.GetDist(GetFieldFA(SIM_FieldEnum.faY));
                        curNode.SaveForUndo();
                        curNode.MoveBy(ptInfo, curNode.mCNodePoint);
                        curNode.mCNodePoint.y = net.GetDist(GetFieldFA(SIM_FieldEnum.faY));
                        curNode.AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum> { ChangeEnumsSetEnum.dirSetLGs });
                        break;
                    }
                case 3:
                    {
                        if (i > 0)
                        {
                            // curNode is used without a null check, so the node must already
                            // exist, as pass 2 builds any missing one.
                            CoreNode curNode = net.nodes[i];
                            // adbArray[item] maps each existing approach slot to the file slot
                            // that supplies its adjacent node, and fndArray marks file slots
                            // already claimed. Index 0 of both arrays is unused.
                            int[] adbArray = new int[10];
                            bool[] fndArray = new bool[10];
                            for (int item = 1; item <= 9; item++)
                            {
                                adbArray[item] = 0;
                                fndArray[item] = false;
                            }

                            int adjNode;
                            int fromNode;
                            // The first pairing is by node ID. An existing approach from node 7 in
                            // slot 2 is paired with an unclaimed file slot other than 5 that lists
                            // 7, for example slot 4, giving adbArray[2]=4 and fndArray[4]=true.
                            for (int item = 1; item <= 9; item++)
                            {
                                adjNode = curNode.GetAdjacentNodeId(item);
                                if (adjNode != 0)
                                {
                                    for (int iter = 1; iter <= 9; iter++)
                                    {
                                        if (!fndArray[iter])
                                        {
                                            if (iter != 5)
                                            {
                                                fromNode = GetFieldIntFA(TextDataUnitUnit.FADInt(iter));
                                                if (fromNode == adjNode)
                                                {
                                                    adbArray[item] = iter;
                                                    fndArray[iter] = true;
                                                }
                                            }
                                        }
                                    }
                                }
                            }

                            // Existing approaches left unpaired fall back to the same-numbered
                            // file slot when that slot is unclaimed and lists a positive ID. For
                            // example, slot 1 from node 3, where file slot 1 lists 8, is paired
                            // with itself and later repointed from 3 to 8.
                            for (int item = 1; item <= 9; item++)
                            {
                                if (adbArray[item] <= 0)
                                {
                                    if (!fndArray[item])
                                    {
                                        if (curNode.GetAdjacentNodeId(item) != 0)
                                        {
                                            fromNode = GetFieldIntFA(TextDataUnitUnit.FADInt(item));
                                            if (fromNode > 0)
                                            {
                                                adbArray[item] = item;
                                                fndArray[item] = true;
                                            }
                                        }
                                    }
                                }
                            }

                            // Paired slots are repointed to the node ID in their file slot, and
                            // unpaired slots that still hold an approach are removed.
                            for (int item = 1; item <= 9; item++)
                            {
                                if (adbArray[item] > 0)
                                {
                                    fromNode = GetFieldIntFA(TextDataUnitUnit.FADInt(adbArray[item]));
                                    curNode.ChangeAdjacentNode(curNode.GetAdjacentNodeId(item), fromNode);
                                }
                                else if (curNode.GetAdjacentNodeId(item) > 0)
                                    curNode.RemoveApproachFromNode(curNode.GetAdjacentNodeId(item));
                            }

                            // Any file slot that nothing claimed and that holds a positive ID
                            // becomes a new approach from that node.
                            for (int item = 1; item <= 9; item++)
                            {
                                if (!fndArray[item])
                                {
                                    fromNode = GetFieldIntFA(TextDataUnitUnit.FADInt(item));
                                    if (fromNode > 0)
                                        curNode.AddApproachFromNode(fromNode, 0, false);
                                }
                            }

                            curNode.SaveForUndo();
                            // Names are applied only for name columns flagged in mFieldUseLevel.
                            // Each approach is looked up by its from-node after the rebuild above,
                            // so names follow the node rather than the slot number.
                            for (int item = 1; item <= 9; item++)
                            {
                                if (mFieldUseLevel[(int)TextDataUnitUnit.FAName(item)] != 0)
                                {
                                    fromNode = GetFieldIntFA(TextDataUnitUnit.FADInt(item));
                                    if (fromNode != 0)
                                    {
                                        adjNode = curNode.FindApproachIdFromNode(fromNode);
                                        curNode.mApproachs[adjNode].mApproachName = GetFieldFA(TextDataUnitUnit.FAName(item));
                                    }
                                }
                            }

                            curNode.AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum> { ChangeEnumsSetEnum.dirSetLGs });

                            // Node type is applied only when that column is in use. A value of 0
                            // switches an unsignalled node to the network's default control, 3
                            // makes the node unsignalled and 4 makes it circle-controlled. Values
                            // 1 and 2 change nothing.
                            if (mFieldUseLevel[(int)SIM_FieldEnum.faNodeType] > 0)
                            {
                                int val = GetFieldIntFA(SIM_FieldEnum.faNodeType);
                                if (val == 0)
                                {
                                    if (curNode is CoreUnsig)
                                        ((SynNetwork)net).ChangeNodeControlType(curNode.mNodeId, net.networkScenario.mDefaultControl, false);
                                }
                                else if (val == 3)
                                    ((SynNetwork)net).ChangeNodeControlType(curNode.mNodeId, ControlTypeEnum.UNSIGNALLED_CONTROLLER_TYPE, false);
                                else if (val == 4)
                                    ((SynNetwork)net).ChangeNodeControlType(curNode.mNodeId, ControlTypeEnum.CIRCLE_CONTROLLER_TYPE, false);
                            }
                        }
                        break;
                    }
                case 4:
                    {
                        // Pass 4 runs LGCleanUp on the node. Then, for each file slot other than 5
                        // that names a node, it forces the direction of any approach from that
                        // node sitting in a different slot. For example, if file slot 3 lists 12
                        // and the approach from 12 is in slot 7, slot 7 gets forced direction 3.
                        if (i > 0)
                        {
                            ((SynNetwork)net).LGCleanUp(i);
                            CoreNode curNode = net.nodes[i];
                            for (int item = 1; item <= 9; item++)
                            {
                                if (item != 5)
                                {
                                    int fromNode = GetFieldIntFA(TextDataUnitUnit.FADInt(item));
                                    if (fromNode != 0)
                                    {
                                        for (int iter = 1; iter <= 9; iter++)
                                        {
                                            if (curNode.GetAdjacentNodeId(iter) == fromNode && iter != item)
                                            {
                                                ((SynApproach)curNode.GetApproach(iter)).SetData(item, eAprItem.itForceDir);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        break;
                    }
            }

            // Every row within range is counted in recsDone, whatever the pass.
            recsDone++;
        }
    }
}
