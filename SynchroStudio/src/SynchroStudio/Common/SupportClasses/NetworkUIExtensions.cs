/*
 * Fills WPF combo and list boxes from a CoreNetwork and reads a chosen node back. Each fill walks
 * node ids 1 through mMaxNodeId in order, so items appear by ascending id. FillNodeNamesList tags
 * every item with its node id, and FindIntSel returns that tag from the selected ComboBoxItem.
 * Zones are gathered from intersections only.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Windows.Controls;

using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;

namespace SynchroStudio.Common.SupportClasses
{
    public static class NetworkUIExtensions
    {

        // Add Zone List
        public static void ListZones(this CoreNetwork net, ComboBox zoneList)
        {
            CoreNode nd;
            int i = 0;

            zoneList.Items.Clear();
            i = 1;
            while (i <= net.mMaxNodeId)
            {
                nd = net.nodes[i];
                // Null slots fail the type test and are skipped; IndexOf keeps each zone from
                // being added twice.
                if (nd is CoreIntersection)
                {
                    if (zoneList.Items.IndexOf(nd.mNodeZone) < 0)
                        zoneList.Items.Add(nd.mNodeZone);
                }
                i += 1;
            }
        }

        // Fill Node Name List
        public static void FillNodeNamesList(this CoreNetwork net, object node_names, int cur_node_id, string cur_zone, SetOf<SIM_StatTypeEnumSetEnum> stat_type, bool add_controller_name = false)
        {
            string nam1 = string.Empty;
            string nam2 = string.Empty;
            string nam3 = string.Empty;
            string nam = string.Empty;
            bool li;
            CoreNode nd;
            int i = 0;

            // node_names must be a ComboBox or a ListBox, since anything else fails the ListBox
            // cast. The matching ComboBoxItem or ListBoxItem type is created for every entry.
            ItemCollection items;
            if (node_names is ComboBox)
            {
                items = ((ComboBox)node_names).Items;
            }
            else
            {
                items = ((ListBox)node_names).Items;
            }
            items.Clear();
            i = 1;
            while (i <= net.mMaxNodeId)
            {
                nd = net.nodes[i];
                if ((nd != null))
                {
                    // The node's kind picks the stat_type flag it needs in order to be listed:
                    // SIG_STAT_TYPE for signals, UNSIG_STAT_TYPE for other intersections,
                    // BEND_STAT_TYPE for bends and EXT_STAT_TYPE for anything else. The node must
                    // also pass NodeInZone for cur_zone.
                    if (nd is CoreIntersection)
                    {
                        if (nd is CoreSignal)
                        {
                            li = stat_type.Contains(SIM_StatTypeEnumSetEnum.SIG_STAT_TYPE);
                        }
                        else
                        {
                            li = stat_type.Contains(SIM_StatTypeEnumSetEnum.UNSIG_STAT_TYPE);
                        }
                    }
                    else if (nd is CoreBend)
                    {
                        li = stat_type.Contains(SIM_StatTypeEnumSetEnum.BEND_STAT_TYPE);
                    }
                    else
                    {
                        li = stat_type.Contains(SIM_StatTypeEnumSetEnum.EXT_STAT_TYPE);
                    }

                    if (!net.NodeInZone(i, cur_zone))
                        li = false;
                    if (li)
                    {
                        // Whether NODE_NUM_STAT_TYPE is in stat_type decides the flag passed to
                        // GetIntNameEx.
                        nam = nd.GetIntNameEx(stat_type.Contains(SIM_StatTypeEnumSetEnum.NODE_NUM_STAT_TYPE));
                        if (add_controller_name)
                        {
                            ControlTypeEnum controlType;
                            if (nd is CoreSignal)
                            {
                                controlType = ((CoreSignal)(nd)).mSignalTimePlan.timePlanScenario.mTimePlanControlType;
                            }
                            else
                            {
                                controlType = nd.nodeScenario.mUnsigNodeType;
                            }
                            // The label is looked up by the control type's numeric value, taken
                            // from the time plan for signals and from the node scenario otherwise.
                            nam = nam + " " + GrapHelpUnitUnit.CONTROLLER_TYPE_STRINGS[(int)controlType];
                        }
                        // An empty name falls back to the id, so node 7 becomes "7: No Name"; once
                        // a controller suffix is added, the name is never empty here.
                        if (nam == string.Empty)
                            nam = Convert.ToString(i) + ": No Name";

                        ContentControl newNodeName;
                        if (node_names is ComboBox)
                        {
                            newNodeName = new System.Windows.Controls.ComboBoxItem();
                        }
                        else
                        {
                            newNodeName = new System.Windows.Controls.ListBoxItem();
                        }
                        newNodeName.Content = nam;
                        // Tag holds the node id as a boxed int, which the selection step below and
                        // FindIntSel unbox.
                        newNodeName.Tag = i;
                        items.Add(newNodeName);
                        // With MULTI_STAT_TYPE, an intersection also gets entries pairing its
                        // second and third names with the first, all sharing the same Tag, so one
                        // node can own up to three items.
                        if (stat_type.Contains(SIM_StatTypeEnumSetEnum.MULTI_STAT_TYPE) && nd is CoreIntersection)
                        {
                            ((CoreIntersection)(nd)).Get3Names(ref nam1, ref nam2, ref nam3);
                            if (nam2 != string.Empty)
                            {
                                if (node_names is ComboBox)
                                {
                                    newNodeName = new System.Windows.Controls.ComboBoxItem();
                                }
                                else
                                {
                                    newNodeName = new System.Windows.Controls.ListBoxItem();
                                }

                                newNodeName.Content = nam2 + " & " + nam1;
                                newNodeName.Tag = i;
                                items.Add(newNodeName);
                            }
                            if (nam3 != string.Empty)
                            {
                                if (node_names is ComboBox)
                                {
                                    newNodeName = new System.Windows.Controls.ComboBoxItem();
                                }
                                else
                                {
                                    newNodeName = new System.Windows.Controls.ListBoxItem();
                                }

                                newNodeName.Content = nam3 + " & " + nam1;
                                newNodeName.Tag = i;
                                items.Add(newNodeName);
                            }
                        }
                    }
                }
                i += 1;
            }
            // First returns the earliest item with the matching Tag, which is the node's main
            // entry. If none matches, First throws and the empty catch leaves the selection as the
            // refill left it. An id of 0 or less skips selection.
            if (cur_node_id > 0)
            {
                try
                {
                    if (node_names is ComboBox)
                    {
                        ((ComboBox)node_names).SelectedItem = items.Cast<System.Windows.Controls.ComboBoxItem>().First(x => (int)x.Tag == cur_node_id);
                    }
                    else
                    {
                        ((ListBox)node_names).SelectedItem = items.Cast<System.Windows.Controls.ListBoxItem>().First(x => (int)x.Tag == cur_node_id);
                    }
                }
                catch
                {
                }
            }
        }

        // Find Node Id
        public static int FindIntSel(this CoreNetwork net, ComboBox intList)
        {
            // Returns 0 when nothing is selected; otherwise, the selected item must be a
            // ComboBoxItem with an int Tag, as FillNodeNamesList builds them.
            int ii = 0;
            ii = 0;
            if (intList.SelectedIndex < 0)
                return ii;
            ii = (int)((ComboBoxItem)intList.Items[intList.SelectedIndex]).Tag;
            return ii;
        }

    }
}
