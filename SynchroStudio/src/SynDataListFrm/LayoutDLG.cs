/*
 * Reads and writes the network layout table. Each row holds a node's ID, name, type code,
 * coordinates, and up to nine neighbour IDs and names stored by direction slot 1-9. Reading runs
 * in several passes selected by DataAcc.nPass. Pass 1 gathers coordinate bounds and marks nodes as
 * included, pass 2 creates or moves nodes, pass 3 brings links and control type in line with the
 * row, and pass 4 forces approach directions. SynDataListFrmUnit keeps the static DataAcc that
 * these passes share.
 */
using System;
using linecalc6;
using AdditionalClasses;
using GrapHelpUnit;
using TextDataUnit;
using SynchroStudio.Models.V12.Core;
using SynNetworkSUnit;
using SynApproachsUnit;

namespace SynDataListFrm
{
  public class TLayoutFile : TSmartTextFile, IDisposable
  {
    public TLayoutFile()
    {
    }

    public TLayoutFile(TCNetwork a_net)
      : base(a_net)
    {
      this.tableType = TTableType.ttLayout;
    }

    public override string vGetDescription()
    {
      return "Layout Data";
    }

    /// <summary>
    /// Every node ID is in scope here, unlike the timing table.
    /// </summary>
    public override bool VInScope(int i)
    {
      return true;
    }

    public override void VAddFields(int i)
    {
      if (i == 0)
      {
        for (i = 1; i <= GrapHelpUnitUnit.MAX_NODE_ID; i++)
        {
          if (this.mNodeIsSelected[i])
            this.VAddFields(i);
        }
      }
      else
      {
        if (!this.groupBy.Contains(eGroupBy.grpByInt))
          this.mFieldUseLevel[5] = 1;
        // The column at index 143 and the neighbour name columns are enabled only for CSV output.
        if (this.bCSV)
          this.mFieldUseLevel[143] = 1;
        TCNode node = this.net.nodes[i];
        if (node == null)
          return;
        // A neighbour ID column is enabled for each direction slot where any selected node has a
        // neighbour.
        for (int index = 1; index <= 9; ++index)
        {
          if (node.GetAdjacentNodeId(index) != 0)
          {
            this.mFieldUseLevel[(int) TextDataUnitUnit.FADInt(index)] = 1;
            if (this.bCSV)
              this.mFieldUseLevel[(int) TextDataUnitUnit.FAName(index)] = 1;
          }
        }
      }
    }

    public override void VAddRecord(int i, int r)
    {
      TCNode node = this.net.nodes[i];
      if (node == null)
        return;
      SetFieldIntFA(SIM_FieldEnum.faIntID, i);
      SetFieldFA(SIM_FieldEnum.faIntName, node.GetIntNameEx(false));
      // Type codes: 0 signal, 4 roundabout-controlled intersection, 3 other intersection, 2 bend,
      // 1 anything else.
      if (node is TCSignal)
        SetFieldIntFA(SIM_FieldEnum.faNodeType, 0);
      else if (node.IsIntersection())
      {
        if (node.nodeScenario.mUnsigNodeType == ControlTypeEnum.CIRCLE_CONTROLLER_TYPE)
          SetFieldIntFA(SIM_FieldEnum.faNodeType, 4);
        else
          SetFieldIntFA(SIM_FieldEnum.faNodeType, 3);
      }
      else if (node.IsBend())
        SetFieldIntFA(SIM_FieldEnum.faNodeType, 2);
      else
        SetFieldIntFA(SIM_FieldEnum.faNodeType, 1);
      SetFieldFA(SIM_FieldEnum.faX, net.FormatDist(node.mCNodePoint.x));
      SetFieldFA(SIM_FieldEnum.faY, net.FormatDist(node.mCNodePoint.y));
      for (int index = 1; index <= 9; ++index)
      {
        int adjacentNodeId = node.GetAdjacentNodeId(index);
        if (adjacentNodeId != 0)
        {
          SetFieldIntFA(TextDataUnitUnit.FADInt(index), adjacentNodeId);
          SetFieldFA(TextDataUnitUnit.FAName(index), node.GetApproachName(index));
        }
      }
      WriteLine();
      ++recsDone;
    }

    public override void VGetSectionStyle()
    {
      this.groupBy = new SetOf<eGroupBy>();
    }

    public override void VProcessReadRecord(int i, string pln)
    {
      PointInfo p5 = new PointInfo();
      PointInfo p6 = new PointInfo();
      TCNode tcNode = (TCNode) null;
      bool[] flagArray = new bool[10];
      int[] numArray = new int[10];
      if (i > GrapHelpUnitUnit.MAX_NODE_ID)
        return;
      // Each call handles one row during one pass, so a row is read once per pass.
      switch (SynDataListFrmUnit.DataAcc.nPass)
      {
        case 1:
          p6.x = this.net.GetDist(GetFieldFA(SIM_FieldEnum.faX));
          p6.y = this.net.GetDist(GetFieldFA(SIM_FieldEnum.faY));
          // Extents are widened from each row's coordinates. Nonzero IDs are also marked as
          // included in gTempDat, which is created on first use.
          if (p6.x > SynDataListFrm.SynDataListFrmUnit.DataAcc.maxX)
            SynDataListFrm.SynDataListFrmUnit.DataAcc.maxX = p6.x;
          if (p6.y > SynDataListFrm.SynDataListFrmUnit.DataAcc.maxY)
            SynDataListFrm.SynDataListFrmUnit.DataAcc.maxY = p6.y;
          if (p6.x < SynDataListFrm.SynDataListFrmUnit.DataAcc.minX)
            SynDataListFrm.SynDataListFrmUnit.DataAcc.minX = p6.x;
          if (p6.y < SynDataListFrm.SynDataListFrmUnit.DataAcc.minY)
            SynDataListFrm.SynDataListFrmUnit.DataAcc.minY = p6.y;
          if (i > 0)
          {
            if (SynCombinedFileUnit.SynCombinedFileUnitUnit.gTempDat[i] == null)
              SynCombinedFileUnit.SynCombinedFileUnitUnit.gTempDat[i] = new SynCombinedFileUnit.TTempDat();
            SynCombinedFileUnit.SynCombinedFileUnitUnit.gTempDat[i].bIncluded = true;
            break;
          }
          break;
        case 2:
          tcNode = this.net.nodes[i];
          // A node that does not exist yet is registered for undo and built before it is moved.
          if (tcNode == null)
          {
            this.net.UndoAddInt(i, true);
            tcNode = this.net.Build(eObjType.OT_NODE, i);
          }
          p5.x = this.net.GetDist(GetFieldFA(SIM_FieldEnum.faX));
          p5.y = this.net.GetDist(GetFieldFA(SIM_FieldEnum.faY));
          tcNode.SaveForUndo();
          // The node is moved from its current point to the file coordinates, and its lane groups
          // are flagged for rebuild.
          tcNode.MoveBy(p5, tcNode.mCNodePoint);
          tcNode.mCNodePoint.y = this.net.GetDist(GetFieldFA(SIM_FieldEnum.faY));
          SetOf<ChangeEnumsSetEnum> moveChanges = new SetOf<ChangeEnumsSetEnum>();
          moveChanges.Add(ChangeEnumsSetEnum.dirSetLGs);
          tcNode.AddToNodeCurrentChanges(moveChanges);
          break;
        case 3:
          if (i > 0)
          {
            // Pass 3 matches existing neighbours to the file's slots. First, each existing
            // neighbour looks for an unclaimed file slot (other than 5) with the same ID. Example:
            // an existing neighbour 7 in slot 2 that the file lists in slot 3 maps slot 2 to slot
            // 3.
            TCNode node1 = this.net.nodes[i];
            for (int index = 1; index <= 9; ++index)
            {
              numArray[index] = 0;
              flagArray[index] = false;
            }
            for (int index1 = 1; index1 <= 9; ++index1)
            {
              int adjacentNodeId = node1.GetAdjacentNodeId(index1);
              if (adjacentNodeId != 0)
              {
                for (int index2 = 1; index2 <= 9; ++index2)
                {
                  if (!flagArray[index2] && index2 != 5)
                  {
                    int fieldIntFa = GetFieldIntFA(TextDataUnitUnit.FADInt(index2));
                    if (fieldIntFa == adjacentNodeId)
                    {
                      numArray[index1] = index2;
                      flagArray[index2] = true;
                    }
                  }
                }
              }
            }
            // An existing neighbour with no ID match takes the file's ID in the same slot, if that
            // slot is unclaimed and nonzero. This relinks the approach rather than replacing it.
            for (int index = 1; index <= 9; ++index)
            {
              if (numArray[index] <= 0 && !flagArray[index] && node1.GetAdjacentNodeId(index) != 0)
              {
                int fieldIntFa = GetFieldIntFA(TextDataUnitUnit.FADInt(index));
                if (fieldIntFa > 0)
                {
                  numArray[index] = index;
                  flagArray[index] = true;
                }
              }
            }
            // Matched links are redirected to the file's neighbour, and unmatched existing
            // approaches are removed.
            for (int index = 1; index <= 9; ++index)
            {
              if (numArray[index] > 0)
              {
                int fieldIntFa = GetFieldIntFA(TextDataUnitUnit.FADInt(numArray[index]));
                node1.ChangeAdjacentNode(node1.GetAdjacentNodeId(index), fieldIntFa);
              }
              else
              {
                if (node1.GetAdjacentNodeId(index) > 0)
                  node1.RemoveApproachFromNode(node1.GetAdjacentNodeId(index));
              }
            }
            // Any file slot still unclaimed with a positive ID becomes a new approach; in the
            // example, a 9 in file slot 2 is added here.
            for (int index = 1; index <= 9; ++index)
            {
              if (!flagArray[index])
              {
                int fieldIntFa = GetFieldIntFA(TextDataUnitUnit.FADInt(index));
                if (fieldIntFa > 0)
                  node1.AddApproachFromNode(fieldIntFa, 0, false);
              }
            }
            node1.SaveForUndo();
            for (int index1 = 1; index1 <= 9; ++index1)
            {
              // Approach names are copied only when the name columns are in use, and each approach
              // is found by its neighbour ID.
              if (this.mFieldUseLevel[(int) TextDataUnitUnit.FAName(index1)] != 0)
              {
                int fieldIntFa = GetFieldIntFA(TextDataUnitUnit.FADInt(index1));
                if (fieldIntFa != 0)
                {
                  int num4 = node1.FindApproachIdFromNode(fieldIntFa);
                  node1.mApproachs[num4].mApproachName = GetFieldFA(TextDataUnitUnit.FAName(index1));
                }
              }
            }
            SetOf<ChangeEnumsSetEnum> approachChanges = new SetOf<ChangeEnumsSetEnum>();
            approachChanges.Add(ChangeEnumsSetEnum.dirSetLGs);
            node1.AddToNodeCurrentChanges(approachChanges);
            // The control type changes only when the type column was read. Code 0 turns an
            // unsignalled node into the network's default control, codes 3 and 4 set unsignalled
            // or roundabout control, and other codes change nothing.
            if (this.mFieldUseLevel[144] > 0)
            {
              int fieldIntFa = GetFieldIntFA(SIM_FieldEnum.faNodeType);
              if (fieldIntFa == 0)
              {
                if (node1 is TCUnsig)
                  ((TSNetwork) this.net).ChangeNodeControlType(node1.mNodeId, this.net.networkScenario.mDefaultControl, false);
              }
              else if (fieldIntFa == 3)
                ((TSNetwork) this.net).ChangeNodeControlType(node1.mNodeId, ControlTypeEnum.UNSIGNALLED_CONTROLLER_TYPE, false);
              else if (fieldIntFa == 4)
                ((TSNetwork) this.net).ChangeNodeControlType(node1.mNodeId, ControlTypeEnum.CIRCLE_CONTROLLER_TYPE, false);
            }
          }
          break;
        case 4:
          if (i > 0)
          {
            ((TSNetwork) this.net).LGCleanUp(i);
            TCNode node2 = this.net.nodes[i];
            for (int index1 = 1; index1 <= 9; ++index1)
            {
              if (index1 != 5)
              {
                int fieldIntFa = GetFieldIntFA(TextDataUnitUnit.FADInt(index1));
                if (fieldIntFa != 0)
                {
                  for (int index2 = 1; index2 <= 9; ++index2)
                  {
                    if (node2.GetAdjacentNodeId(index2) == fieldIntFa && index2 != index1)
                    {
                      ((TSApproach) node2.GetApproach(index2)).SetData(index1, eAprItem.itForceDir);
                    }
                  }
                }
              }
            }
            break;
          }
          break;
      }
      // recsDone counts every call, including rows that a pass leaves unchanged.
      ++recsDone;
    }
  }

  internal class ECreateFailure : Exception
  {
    public ECreateFailure()
    {
    }
  }

  public class SynDataListFrmUnit
  {
    public static readonly string DataSect = "DataFile70";
    public static readonly int[,] volTemplate = new int[9, 3] { { 30, 100, 30 }, { 20, 40, 20 }, { 20, 80, 20 }, { 100, 400, 150 }, { 0, 0, 0 }, { 130, 1200, 100 }, { 0, 0, 0 }, { 180, 40, 300 }, { 0, 0, 0 } };

    public SynDataListFrmUnit()
    {
    }

    /// <summary>
    /// Shared state read and written by the table readers, such as the current pass, coordinate
    /// extents and comment list.
    /// </summary>
    public static TDataAcc DataAcc { get; set; }
  }
}
