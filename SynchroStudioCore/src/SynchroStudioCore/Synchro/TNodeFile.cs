/*
 * Writes and reads the node section, one record per node with its ID, description, type code and
 * coordinates, plus circle geometry and speed for roundabouts. VAddRecord encodes each node's
 * class and control type as a numeric type code. VProcessReadRecord maps that code back: it
 * creates the node if needed and changes its control type before restoring the other fields.
 * Multi-line descriptions are flattened by replacing line breaks with the character ÿ, and the
 * line breaks are restored on read.
 */
using System;
using System.IO;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;

namespace SynchroStudioCore.Synchro
{
    /// <summary>
    ///   Node File Class
    /// </summary>
    public class TNodeFile : TSmartTextFile, IDisposable
    {
        public TNodeFile(TCNetwork a_net) : base(a_net)
        {
            tableType = TTableType.ttNode;
        }

        public override string sectionName()
        {
            string Result = string.Empty;

            Result = "[Nodes]";

            return Result;
        }

        public override string vGetDescription()
        {
            string Result = string.Empty;

            Result = "Node Data";

            return Result;
        }

        /// <summary>
        /// Only indexes that hold an existing node are in scope, so empty slots in net.nodes
        /// produce no record.
        /// </summary>
        public override bool VInScope(int i)
        {
            bool Result = false;

            Result = false;
            if (net.nodes[i] != null)
            {
                Result = true;
            }

            return Result;
        }

        /// <summary>
        /// Builds the filter from a cleared one, carrying the current index and zone, with no
        /// record names and bAddInts set.
        /// </summary>
        public void SetRecordNames(int curI, string curZone)
        {
            TTextFilter aFilter = default(TTextFilter);

            SynchroStudioCore.Common.SupportClasses.TextDataUnitUnit.clearFilter(ref aFilter);
            aFilter.curI = curI;
            aFilter.curZone = curZone;
            aFilter.numRecNames = 0;
            aFilter.bAddInts = true;
            SetFilter(aFilter);
        }

        /// <summary>
        /// Nothing is written for a missing node. Otherwise all fields are set before WriteLine
        /// emits the row.
        /// </summary>
        public override void VAddRecord(int i, int r)
        {
            string tempStr = string.Empty;
            var curNode = net.nodes[i];

            if (curNode == null)
            {
                // error node does not exist
                return;
            }

            SetFieldIntFA(SIM_FieldEnum.faIntID, i);

            // Each CRLF pair becomes ÿ so the description stays within one record line; the reader
            // swaps the pairs back.
            tempStr = StringExtentions.StringReplace(curNode.description, "\r\n", "ÿ", ReplaceFlags.rfReplaceAll);
            SetFieldFA(SIM_FieldEnum.faDescription, tempStr);
            // Type codes: 0 for a signal, 4 for a roundabout intersection, 3 for any other
            // intersection, 2 for a bend and 1 for any other node.
            if (curNode is TCSignal)
            {
                SetFieldIntFA(SIM_FieldEnum.faNodeType, 0);
            }
            else
            {
                if (curNode.IsIntersection())
                {
                    if (curNode.nodeScenario.mUnsigNodeType == ControlTypeEnum.CIRCLE_CONTROLLER_TYPE)
                    {
                        SetFieldIntFA(SIM_FieldEnum.faNodeType, 4);
                    }
                    else
                    {
                        SetFieldIntFA(SIM_FieldEnum.faNodeType, 3);
                    }
                }
                else
                {
                    if (curNode.IsBend())
                    {
                        SetFieldIntFA(SIM_FieldEnum.faNodeType, 2);
                    }
                    else
                    {
                        SetFieldIntFA(SIM_FieldEnum.faNodeType, 1);
                    }
                }
            }

            SetFieldFA(SIM_FieldEnum.faX, net.FormatDist(curNode.mCNodePoint.x));
            SetFieldFA(SIM_FieldEnum.faY, net.FormatDist(curNode.mCNodePoint.y));
            SetFieldFA(SIM_FieldEnum.faZ, net.FormatDist(curNode.mCNodePoint.z));
            // Roundabout geometry and speed fields are filled only for circle-controlled nodes;
            // other rows leave them unset.
            if (curNode.nodeScenario.mUnsigNodeType == ControlTypeEnum.CIRCLE_CONTROLLER_TYPE)
            {
                SetFieldIntFA(SIM_FieldEnum.faInsideRadius, curNode.mCircleInsideRadius);
                SetFieldIntFA(SIM_FieldEnum.faOutsideRadius, curNode.mCircleOutsideRadius);
                SetFieldIntFA(SIM_FieldEnum.faRoundaboutLanes, curNode.mCircleLanesNumber);
                SetFieldIntFA(SIM_FieldEnum.faCircleSpeed, curNode.nodeScenario.circspeed);
            }

            WriteLine();
            recsDone += 1;
        }

        public override void VGetSectionStyle()
        {
            groupBy = default(SetOf<eGroupBy>);
        }

        /// <summary>
        /// id is the node ID from the record. A missing node is created first, after UndoAddInt is
        /// called for that ID.
        /// </summary>
        public override void VProcessReadRecord(int id, string pln)
        {
            string curDescription = string.Empty;
            ControlTypeEnum loadControlType = ControlTypeEnum.PRETIMED_CONTROLLER_TYPE;
            int curInt = 0;
            var getNode = net.nodes[id];

            if (getNode == null)
            {
                net.UndoAddInt(id, true);
                getNode = net.BuildNode(eObjType.OT_NODE, id);
            }

            curInt = GetFieldIntFA(SIM_FieldEnum.faNodeType);
            // Only codes 0, 3 and 4 change the control type; the bend and plain node codes 1 and 2
            // leave it as it is.
            switch (curInt)
            {
                case 0:
                    loadControlType = ControlTypeEnum.PRETIMED_CONTROLLER_TYPE;
                    // An existing signal keeps its time plan's control type instead of being
                    // forced to pretimed.
                    if (getNode is TCSignal)
                    {
                        loadControlType = getNode.GetTimePlan().timePlanScenario.mTimePlanControlType;
                    }

                    ((TSNetwork)net).ChangeNodeControlType(id, loadControlType, false);
                    break;
                case 3:
                    ((TSNetwork)net).ChangeNodeControlType(id, ControlTypeEnum.UNSIGNALLED_CONTROLLER_TYPE, false);
                    break;
                case 4:
                    ((TSNetwork)net).ChangeNodeControlType(id, ControlTypeEnum.CIRCLE_CONTROLLER_TYPE, false);
                    break;
            }

            // The node is re-read so that the edits below go to whatever object sits at this ID
            // after the control-type change. The undo snapshot is taken before any field is
            // overwritten.
            getNode = net.nodes[id];
            getNode.SaveForUndo();

            getNode.mCNodePoint.x = net.GetDist(GetFieldFA(SIM_FieldEnum.faX));
            getNode.mCNodePoint.y = net.GetDist(GetFieldFA(SIM_FieldEnum.faY));
            getNode.mCNodePoint.z = net.GetDist(GetFieldFA(SIM_FieldEnum.faZ));
            curDescription = GetFieldFA(SIM_FieldEnum.faDescription);
            getNode.description = StringExtentions.StringReplace(curDescription, "ÿ", "\r\n", ReplaceFlags.rfReplaceAll);
            // Circle values are read only for code 4 and only from non-empty fields, so blank
            // fields keep the node's current values.
            if (curInt == 4)
            {
                if (GetFieldFA(SIM_FieldEnum.faInsideRadius).Length > 0)
                {
                    getNode.mCircleInsideRadius = GrapHelpUnitUnit.dVal(GetFieldFA(SIM_FieldEnum.faInsideRadius));
                }

                if (GetFieldFA(SIM_FieldEnum.faOutsideRadius).Length > 0)
                {
                    getNode.mCircleOutsideRadius = GrapHelpUnitUnit.dVal(GetFieldFA(SIM_FieldEnum.faOutsideRadius));
                }

                if (GetFieldFA(SIM_FieldEnum.faRoundaboutLanes).Length > 0)
                {
                    getNode.mCircleLanesNumber = Convert.ToInt32(GetFieldFA(SIM_FieldEnum.faRoundaboutLanes));
                }

                if (GetFieldFA(SIM_FieldEnum.faCircleSpeed).Length > 0)
                {
                    getNode.nodeScenario.circspeed = Convert.ToInt32(GetFieldFA(SIM_FieldEnum.faCircleSpeed));
                }
            }

            // Flags the node's change set with dirSetLGs once all edits are done.
            getNode.AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum>() { ChangeEnumsSetEnum.dirSetLGs });
            recsDone += 1;
        }
    }
}
