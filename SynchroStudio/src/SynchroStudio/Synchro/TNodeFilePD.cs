/*
 * Writes the [Nodes] section of a text export: for each index whose node exists, one line with the
 * node ID, a numeric node-type code, the project filename and the formatted X, Y and Z
 * coordinates.
 */
using SynchroStudio.Common.SupportClasses;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using System;

namespace SynchroStudio.Synchro
{

    public class TNodeFilePD : TSmartTextFilePD, IDisposable
    {
        /// <summary>
        /// Builds a filter for the given index and zone from a cleared filter, with no record names
        /// and integers added, and applies it.
        /// </summary>
        public void SetRecordNames(int curI, string curZone)
        {
            TTextFilter aFilter;

            aFilter = new TTextFilter();
            TextDataUnitUnit.clearFilter(ref aFilter);
            aFilter.curI = curI;
            aFilter.curZone = curZone;
            aFilter.numRecNames = 0;
            aFilter.bAddInts = true;

            this.SetFilter(aFilter);
        }

        public TNodeFilePD(CoreNetwork a_net) : base(a_net)
        {
            tableType = TTableType.TT_NodeData;
        }

        public override string sectionName()
        {

            string res = string.Empty;
            res = "[Nodes]";

            return res;
        }

        /// <summary>
        /// Indices whose node is null are skipped, and recsDone is not increased for them.
        /// </summary>
        public override void VAddRecord(int i, int r)
        {

            CoreNode node = net.nodes[i];
            if (node == null)
            {
                return;
            }

            SetFieldIntFA(SIM_FieldEnumPD.TMC_FIELD_PD_NODE_FILE_ID, i);//Node ID
            // The type checks run in order, so a signal gets code 0 even if it would also pass the
            // later intersection or bend tests.
            if (node is CoreSignal)
            {
                SetFieldIntFA(SIM_FieldEnumPD.TMC_FIELD_PD_NODE_TYPE, 0);
            }
            else if (node.IsIntersection())
            {
                // Intersections get code 4 when their unsignalised control type is roundabout, and
                // 3 otherwise.
                if (node.nodeScenario.mUnsigNodeType == ControlTypeEnum.roundabout)
                {
                    SetFieldIntFA(SIM_FieldEnumPD.TMC_FIELD_PD_NODE_TYPE, 4);
                }
                else
                {
                    SetFieldIntFA(SIM_FieldEnumPD.TMC_FIELD_PD_NODE_TYPE, 3);
                }

            }
            else if (node.IsBend())
            {
                SetFieldIntFA(SIM_FieldEnumPD.TMC_FIELD_PD_NODE_TYPE, 2);
            }
            else
            {
                SetFieldIntFA(SIM_FieldEnumPD.TMC_FIELD_PD_NODE_TYPE, 1);
            }


            // Coordinates go through the network's FormatDist, so their text follows that method's
            // distance formatting.
            SetFieldFA(SIM_FieldEnumPD.TMC_FIELD_PD_PROJ_FILENAME, net.project.FileName);//Project Filename
            SetFieldFA(SIM_FieldEnumPD.TMC_FIELD_PD_COORD_X, net.FormatDist(node.mCNodePoint.x));//node X
            SetFieldFA(SIM_FieldEnumPD.TMC_FIELD_PD_COORD_Y, net.FormatDist(node.mCNodePoint.y));//node Y
            SetFieldFA(SIM_FieldEnumPD.TMC_FIELD_PD_COORD_Z, net.FormatDist(node.mCNodePoint.z));//node Z

            this.WriteLine();
            recsDone++;
        }

        public override string vGetDescription()
        {

            string res = string.Empty;
            res = "Node Points Data";

            return res;
        }

        public override void VGetSectionStyle()
        {
            this.groupBy = new SetOf<eGroupBy>();
        }

        /// <summary>
        /// A node index is in scope exactly when that entry in the network's node list is not null.
        /// </summary>
        public override bool VInScope(int i)
        {
            bool res = false;
            res = false;

            if (net.nodes![i] != null)
            {
                res = true;
            }
            return res;
        }


    }
}
