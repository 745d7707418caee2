/*
 * Writes signal geometry for one network node into a text data file, producing one output line for
 * each signal arm that has data. VAddRecord takes a node index and a record kind. Kind 1 writes
 * the arm line, kind 2 writes the pole line, and kinds 3 to 98 write per-lane signal box data,
 * only for nodes whose SynPointsDataModel.GetNodeType is 0. Each line's ID comes from the shared
 * SynPointsDataModel.RecCount counter. Coordinate triples go to field ids from
 * TextDataUnitUnit.FAID, which are replaced with the values SynPointsDataModel.PD_Pos returns.
 * recsDone is raised once for each call that gets past the null-node check.
 */
using System;
using SynchroStudio.Common.SupportClasses;
using SynchroStudio.Graphics;
using SynchroStudio.Synchro.Models;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;

namespace SynchroStudio.Synchro; 

public partial class TSAPFilePD : TSmartTextFilePD, IDisposable
{
    /// <summary>
    /// i indexes both net.nodes and NetManagerHelper.gNetManager.mNodes, so the two collections
    /// must line up by index. r selects the record kind and the entry of recNames that labels it.
    /// </summary>
    public override void VAddRecord(int i, int r)
    {
        // A missing node returns before recsDone is incremented, so that call is not counted.
        CoreNode coreNode = net.nodes[i];
        if (coreNode==null)return;

        // The INTID and LABEL fields are set once, before the arm loop, and only when the record
        // kind has a non-empty name.
        if (recNames[r] != string.Empty)
        {
            base.SetFieldIntFA(SIM_FieldEnumPD.INTID, i);
            base.SetFieldFA(SIM_FieldEnumPD.LABEL, recNames[r]);
        }
        // Arms are read from index 1 through 9, so index 0 of mNodeLinks and mSignalsBoxesArms is
        // never used.
        for (int k = 1; k <= 9; k++)
        {
            bool flag = false;
            int l;
            if (NetManagerHelper.gNetManager.mNodes[i] != null)
            {
                // The explicit cast requires that every non-null entry reached here is a
                // TSignalized; any other type throws InvalidCastException.
                TSignalized tSignalized = (TSignalized)(object)NetManagerHelper.gNetManager.mNodes[i];
                TLink mLink = tSignalized.mNodeLinks[k];
                if (mLink != null)
                {
                    // l first holds the approach id for the ORDER field. In the default branch it
                    // is reused as the lane index.
                    l = mLink.mLinkApproachId;
                    if (recNames[r] != string.Empty)
                    {
                        base.SetFieldIntFA(SIM_FieldEnumPD.ORDER, l);
                    }
                    int nodeType = SynPointsDataModel.GetNodeType(coreNode);
                    // The field ids are rebuilt for every arm because the branches below overwrite
                    // instance2 to instance4 as they write successive triples. instance takes the
                    // lane id, and instance2 to instance4 take the x, y and z values.
                    int num = 7;
                    int num2 = 20;
                    int num3 = 21;
                    int num4 = 22;
                    SIM_FieldEnumPD instance = TextDataUnitUnit.FAID(num);
                    SIM_FieldEnumPD instance2 = TextDataUnitUnit.FAID(num2);
                    SIM_FieldEnumPD instance3 = TextDataUnitUnit.FAID(num3);
                    SIM_FieldEnumPD instance4 = TextDataUnitUnit.FAID(num4);
                    // An arm without signal boxes skips the switch and WriteLine, so it produces
                    // no output line.
                    if (tSignalized.mSignalsBoxesArms[k] == null)
                    {
                        continue;
                    }
                    // Record kinds outside 1 to 98, and nodes whose type is not 0, leave flag
                    // false and write nothing for this arm.
                    switch (r)
                    {
                        case 1:
                            if (nodeType == 0)
                            {
                                // RecCount is incremented before it is written, so a counter at 0
                                // gives the first line ID 1. IDs keep running across calls and
                                // nodes because the counter is shared.
                                SynPointsDataModel.RecCount++;
                                base.SetFieldIntFA(SIM_FieldEnumPD.ID, SynPointsDataModel.RecCount);
                                // The arm line is written as four x, y, z triples in order: the
                                // (x1, y1, z1) start, the (x2, y2, z2) end, then p1 and p2.
                                base.SetFieldIntFA(instance2, tSignalized.mSignalsBoxesArms[k].SignalArmLineInfo.x1);
                                base.SetFieldIntFA(instance3, tSignalized.mSignalsBoxesArms[k].SignalArmLineInfo.y1);
                                base.SetFieldIntFA(instance4, tSignalized.mSignalsBoxesArms[k].SignalArmLineInfo.z1);
                                // Each PD_Pos result replaces its field id, so the next triple
                                // lands in the fields PD_Pos returns rather than overwriting the
                                // first.
                                instance2 = SynPointsDataModel.PD_Pos(instance2);
                                instance3 = SynPointsDataModel.PD_Pos(instance3);
                                instance4 = SynPointsDataModel.PD_Pos(instance4);
                                base.SetFieldIntFA(instance2, tSignalized.mSignalsBoxesArms[k].SignalArmLineInfo.x2);
                                base.SetFieldIntFA(instance3, tSignalized.mSignalsBoxesArms[k].SignalArmLineInfo.y2);
                                base.SetFieldIntFA(instance4, tSignalized.mSignalsBoxesArms[k].SignalArmLineInfo.z2);
                                instance2 = SynPointsDataModel.PD_Pos(instance2);
                                instance3 = SynPointsDataModel.PD_Pos(instance3);
                                instance4 = SynPointsDataModel.PD_Pos(instance4);
                                base.SetFieldIntFA(instance2, tSignalized.mSignalsBoxesArms[k].SignalArmLineInfo.p1.x);
                                base.SetFieldIntFA(instance3, tSignalized.mSignalsBoxesArms[k].SignalArmLineInfo.p1.y);
                                base.SetFieldIntFA(instance4, tSignalized.mSignalsBoxesArms[k].SignalArmLineInfo.p1.z);
                                instance2 = SynPointsDataModel.PD_Pos(instance2);
                                instance3 = SynPointsDataModel.PD_Pos(instance3);
                                instance4 = SynPointsDataModel.PD_Pos(instance4);
                                base.SetFieldIntFA(instance2, tSignalized.mSignalsBoxesArms[k].SignalArmLineInfo.p2.x);
                                base.SetFieldIntFA(instance3, tSignalized.mSignalsBoxesArms[k].SignalArmLineInfo.p2.y);
                                base.SetFieldIntFA(instance4, tSignalized.mSignalsBoxesArms[k].SignalArmLineInfo.p2.z);
                                flag = true;
                            }
                            break;
                        case 2:
                            if (nodeType == 0)
                            {
                                SynPointsDataModel.RecCount++;
                                base.SetFieldIntFA(SIM_FieldEnumPD.ID, SynPointsDataModel.RecCount);
                                // Same layout as record kind 1, but the four triples come from
                                // SignalPoleLineInfo.
                                base.SetFieldIntFA(instance2, tSignalized.mSignalsBoxesArms[k].SignalPoleLineInfo.x1);
                                base.SetFieldIntFA(instance3, tSignalized.mSignalsBoxesArms[k].SignalPoleLineInfo.y1);
                                base.SetFieldIntFA(instance4, tSignalized.mSignalsBoxesArms[k].SignalPoleLineInfo.z1);
                                instance2 = SynPointsDataModel.PD_Pos(instance2);
                                instance3 = SynPointsDataModel.PD_Pos(instance3);
                                instance4 = SynPointsDataModel.PD_Pos(instance4);
                                base.SetFieldIntFA(instance2, tSignalized.mSignalsBoxesArms[k].SignalPoleLineInfo.x2);
                                base.SetFieldIntFA(instance3, tSignalized.mSignalsBoxesArms[k].SignalPoleLineInfo.y2);
                                base.SetFieldIntFA(instance4, tSignalized.mSignalsBoxesArms[k].SignalPoleLineInfo.z2);
                                instance2 = SynPointsDataModel.PD_Pos(instance2);
                                instance3 = SynPointsDataModel.PD_Pos(instance3);
                                instance4 = SynPointsDataModel.PD_Pos(instance4);
                                base.SetFieldIntFA(instance2, tSignalized.mSignalsBoxesArms[k].SignalPoleLineInfo.p1.x);
                                base.SetFieldIntFA(instance3, tSignalized.mSignalsBoxesArms[k].SignalPoleLineInfo.p1.y);
                                base.SetFieldIntFA(instance4, tSignalized.mSignalsBoxesArms[k].SignalPoleLineInfo.p1.z);
                                instance2 = SynPointsDataModel.PD_Pos(instance2);
                                instance3 = SynPointsDataModel.PD_Pos(instance3);
                                instance4 = SynPointsDataModel.PD_Pos(instance4);
                                base.SetFieldIntFA(instance2, tSignalized.mSignalsBoxesArms[k].SignalPoleLineInfo.p2.x);
                                base.SetFieldIntFA(instance3, tSignalized.mSignalsBoxesArms[k].SignalPoleLineInfo.p2.y);
                                base.SetFieldIntFA(instance4, tSignalized.mSignalsBoxesArms[k].SignalPoleLineInfo.p2.z);
                                flag = true;
                            }
                            break;
                        default:
                            // Records 3..34: box line per lane; 35..66: box top corners; 67..98: box bottom corners.
                            if (nodeType == 0 && r >= 3 && r <= 98)
                            {
                                // The lane index wraps every 32 kinds. For example, r = 3 gives
                                // lane 0, r = 34 gives lane 31, r = 35 gives lane 0 again, and r =
                                // 98 gives lane 31.
                                l = (r - 3) % 32;
                                TLane mLane = mLink.mLanes[l];
                                // A missing lane or box uses continue, which moves to the next arm
                                // and skips WriteLine, so nothing is written for this arm.
                                if (mLane == null || tSignalized.mSignalsBoxesArms[k].mSignalsBoxes[l]==null)
                                {
                                    continue;
                                }
                                var signalBox = tSignalized.mSignalsBoxesArms[k].mSignalsBoxes[l];
                                // RecCount is incremented once per lane box, before the branch, so
                                // both the line kind and the corner kinds consume one ID each.
                                SynPointsDataModel.RecCount++;
                                if (r <= 34)
                                {
                                    base.SetFieldIntFA(SIM_FieldEnumPD.ID, SynPointsDataModel.RecCount);
                                    base.SetFieldIntFA(instance, mLane.mLaneId);
                                    // Four triples follow: the two line endpoints p1 and p2, then
                                    // the del and delb offsets.
                                    base.SetFieldIntFA(instance2, signalBox.SignalBoxLineInfo.p1.x);
                                    base.SetFieldIntFA(instance3, signalBox.SignalBoxLineInfo.p1.y);
                                    base.SetFieldIntFA(instance4, signalBox.SignalBoxLineInfo.p1.z);
                                    instance2 = SynPointsDataModel.PD_Pos(instance2);
                                    instance3 = SynPointsDataModel.PD_Pos(instance3);
                                    instance4 = SynPointsDataModel.PD_Pos(instance4);
                                    base.SetFieldIntFA(instance2, signalBox.SignalBoxLineInfo.p2.x);
                                    base.SetFieldIntFA(instance3, signalBox.SignalBoxLineInfo.p2.y);
                                    base.SetFieldIntFA(instance4, signalBox.SignalBoxLineInfo.p2.z);
                                    instance2 = SynPointsDataModel.PD_Pos(instance2);
                                    instance3 = SynPointsDataModel.PD_Pos(instance3);
                                    instance4 = SynPointsDataModel.PD_Pos(instance4);
                                    base.SetFieldIntFA(instance2, signalBox.SignalBoxLineInfo.delX);
                                    base.SetFieldIntFA(instance3, signalBox.SignalBoxLineInfo.delY);
                                    base.SetFieldIntFA(instance4, signalBox.SignalBoxLineInfo.delZ);
                                    instance2 = SynPointsDataModel.PD_Pos(instance2);
                                    instance3 = SynPointsDataModel.PD_Pos(instance3);
                                    instance4 = SynPointsDataModel.PD_Pos(instance4);
                                    base.SetFieldIntFA(instance2, signalBox.SignalBoxLineInfo.delXb);
                                    base.SetFieldIntFA(instance3, signalBox.SignalBoxLineInfo.delYb);
                                    base.SetFieldIntFA(instance4, signalBox.SignalBoxLineInfo.delZb);
                                    flag = true;
                                }
                                else
                                {
                                    // Corner indices 0 to 3 are read from SignalBoxTop for kinds
                                    // up to 66 and from SignalBoxBottom for kinds 67 to 98. The
                                    // same RecCount value is used as the ID on every pass.
                                    for (int num5 = 0; num5 <= 3; num5++)
                                    {
                                        base.SetFieldIntFA(SIM_FieldEnumPD.ID, SynPointsDataModel.RecCount);
                                        base.SetFieldIntFA(instance, mLane.mLaneId);
                                        if (r <= 66)
                                        {
                                            base.SetFieldIntFA(instance2, signalBox.SignalBoxTop[num5].x);
                                            base.SetFieldIntFA(instance3, signalBox.SignalBoxTop[num5].y);
                                            base.SetFieldIntFA(instance4, signalBox.SignalBoxTop[num5].z);
                                        }
                                        else
                                        {
                                            base.SetFieldIntFA(instance2, signalBox.SignalBoxBottom[num5].x);
                                            base.SetFieldIntFA(instance3, signalBox.SignalBoxBottom[num5].y);
                                            base.SetFieldIntFA(instance4, signalBox.SignalBoxBottom[num5].z);
                                            if (r >= 73)
                                            {
                                                instance2 = SynPointsDataModel.PD_Pos(instance2);
                                                instance3 = SynPointsDataModel.PD_Pos(instance3);
                                                instance4 = SynPointsDataModel.PD_Pos(instance4);
                                            }
                                        }
                                        flag = true;
                                    }
                                }
                            }
                            break;
                    }
                    // flag is set only by branches that wrote coordinates, so each arm yields at
                    // most one line.
                    if (flag)
                    {
                        WriteLine();
                    }
                }
            }
        }
        // recsDone counts calls, not lines, so it increases even when no arm wrote anything.
        recsDone++;
    }
}
