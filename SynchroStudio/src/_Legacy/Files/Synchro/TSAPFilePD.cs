/*
 * Configures a smart text file table for the section headed "[Signals - Arms Boxes Poles]": the
 * constructor sets the inherited table type, and sectionName returns the header text.
 * SetRecordNames builds a text filter that labels record slots 1 to 98 and passes it to SetFilter.
 * VAddFields marks field use levels, either for one node id or, when given 0, for every selected
 * node in turn.
 */
using System;
using SynchroStudio.Common.SupportClasses;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;

namespace SynchroStudio.Synchro;

public class TSAPFilePD : SynchroStudio.Common.SupportClasses.TSmartTextFilePD, IDisposable
{
    public TSAPFilePD(CoreNetwork a_net)
        : base(a_net)
    {
        // Runs after the base constructor has finished, so any table type the base constructor
        // reads is still the value from before this line.
        tableType = TTableType.eFile_AP;
    }

    public override string sectionName()
    {
        // A fixed literal, returned unchanged on every call.
        return "[Signals - Arms Boxes Poles]";
    }

    public void SetRecordNames(int curI, string curZone)
    {
        // The filter starts from default and is reset in place through the ref call before any
        // field is written. The recNames writes below depend on that reset leaving an array that
        // can hold index 98.
        TTextFilter a_filter = default;
        TextDataUnitUnit.clearFilter(ref a_filter);
        a_filter.curI = curI;
        a_filter.curZone = curZone;
        // The count equals the highest slot written, because names fill slots 1 to 98 and slot 0
        // is left as clearFilter set it. The layout is: slot 1 arm, slot 2 pole, slots 3–34 box
        // line info (32 slots), slots 35–66 box top (32 slots), and slots 67–98 box bottom (32
        // slots).
        a_filter.numRecNames = 98;
        a_filter.recNames[1] = "Signal Arm Line Info";
        a_filter.recNames[2] = "Signal Pole Line Info";
        a_filter.recNames[3] = "Signal Box Line Info";
        a_filter.recNames[4] = "Signal Box Line Info";
        a_filter.recNames[5] = "Signal Box Line Info";
        a_filter.recNames[6] = "Signal Box Line Info";
        a_filter.recNames[7] = "Signal Box Line Info";
        a_filter.recNames[8] = "Signal Box Line Info";
        a_filter.recNames[9] = "Signal Box Line Info";
        a_filter.recNames[10] = "Signal Box Line Info";
        a_filter.recNames[11] = "Signal Box Line Info";
        a_filter.recNames[12] = "Signal Box Line Info";
        a_filter.recNames[13] = "Signal Box Line Info";
        a_filter.recNames[14] = "Signal Box Line Info";
        a_filter.recNames[15] = "Signal Box Line Info";
        a_filter.recNames[16] = "Signal Box Line Info";
        a_filter.recNames[17] = "Signal Box Line Info";
        a_filter.recNames[18] = "Signal Box Line Info";
        a_filter.recNames[19] = "Signal Box Line Info";
        a_filter.recNames[20] = "Signal Box Line Info";
        a_filter.recNames[21] = "Signal Box Line Info";
        a_filter.recNames[22] = "Signal Box Line Info";
        a_filter.recNames[23] = "Signal Box Line Info";
        a_filter.recNames[24] = "Signal Box Line Info";
        a_filter.recNames[25] = "Signal Box Line Info";
        a_filter.recNames[26] = "Signal Box Line Info";
        a_filter.recNames[27] = "Signal Box Line Info";
        a_filter.recNames[28] = "Signal Box Line Info";
        a_filter.recNames[29] = "Signal Box Line Info";
        a_filter.recNames[30] = "Signal Box Line Info";
        a_filter.recNames[31] = "Signal Box Line Info";
        a_filter.recNames[32] = "Signal Box Line Info";
        a_filter.recNames[33] = "Signal Box Line Info";
        a_filter.recNames[34] = "Signal Box Line Info";
        a_filter.recNames[35] = "Signal Box Top";
        a_filter.recNames[36] = "Signal Box Top";
        a_filter.recNames[37] = "Signal Box Top";
        a_filter.recNames[38] = "Signal Box Top";
        a_filter.recNames[39] = "Signal Box Top";
        a_filter.recNames[40] = "Signal Box Top";
        a_filter.recNames[41] = "Signal Box Top";
        a_filter.recNames[42] = "Signal Box Top";
        a_filter.recNames[43] = "Signal Box Top";
        a_filter.recNames[44] = "Signal Box Top";
        a_filter.recNames[45] = "Signal Box Top";
        a_filter.recNames[46] = "Signal Box Top";
        a_filter.recNames[47] = "Signal Box Top";
        a_filter.recNames[48] = "Signal Box Top";
        a_filter.recNames[49] = "Signal Box Top";
        a_filter.recNames[50] = "Signal Box Top";
        a_filter.recNames[51] = "Signal Box Top";
        a_filter.recNames[52] = "Signal Box Top";
        a_filter.recNames[53] = "Signal Box Top";
        a_filter.recNames[54] = "Signal Box Top";
        a_filter.recNames[55] = "Signal Box Top";
        a_filter.recNames[56] = "Signal Box Top";
        a_filter.recNames[57] = "Signal Box Top";
        a_filter.recNames[58] = "Signal Box Top";
        a_filter.recNames[59] = "Signal Box Top";
        a_filter.recNames[60] = "Signal Box Top";
        a_filter.recNames[61] = "Signal Box Top";
        a_filter.recNames[62] = "Signal Box Top";
        a_filter.recNames[63] = "Signal Box Top";
        a_filter.recNames[64] = "Signal Box Top";
        a_filter.recNames[65] = "Signal Box Top";
        a_filter.recNames[66] = "Signal Box Top";
        a_filter.recNames[67] = "Signal Box Bottom";
        a_filter.recNames[68] = "Signal Box Bottom";
        a_filter.recNames[69] = "Signal Box Bottom";
        a_filter.recNames[70] = "Signal Box Bottom";
        a_filter.recNames[71] = "Signal Box Bottom";
        a_filter.recNames[72] = "Signal Box Bottom";
        a_filter.recNames[73] = "Signal Box Bottom";
        a_filter.recNames[74] = "Signal Box Bottom";
        a_filter.recNames[75] = "Signal Box Bottom";
        a_filter.recNames[76] = "Signal Box Bottom";
        a_filter.recNames[77] = "Signal Box Bottom";
        a_filter.recNames[78] = "Signal Box Bottom";
        a_filter.recNames[79] = "Signal Box Bottom";
        a_filter.recNames[80] = "Signal Box Bottom";
        a_filter.recNames[81] = "Signal Box Bottom";
        a_filter.recNames[82] = "Signal Box Bottom";
        a_filter.recNames[83] = "Signal Box Bottom";
        a_filter.recNames[84] = "Signal Box Bottom";
        a_filter.recNames[85] = "Signal Box Bottom";
        a_filter.recNames[86] = "Signal Box Bottom";
        a_filter.recNames[87] = "Signal Box Bottom";
        a_filter.recNames[88] = "Signal Box Bottom";
        a_filter.recNames[89] = "Signal Box Bottom";
        a_filter.recNames[90] = "Signal Box Bottom";
        a_filter.recNames[91] = "Signal Box Bottom";
        a_filter.recNames[92] = "Signal Box Bottom";
        a_filter.recNames[93] = "Signal Box Bottom";
        a_filter.recNames[94] = "Signal Box Bottom";
        a_filter.recNames[95] = "Signal Box Bottom";
        a_filter.recNames[96] = "Signal Box Bottom";
        a_filter.recNames[97] = "Signal Box Bottom";
        a_filter.recNames[98] = "Signal Box Bottom";
        // Called only once all 98 names, the count, the index and the zone are in place.
        SetFilter(a_filter);
    }

    /// <summary>
    /// An argument of 0 means "all selected nodes"; any other value is taken as a single node id.
    /// </summary>
    public override void VAddFields(int i)
    {
        if (i == 0)
        {
            // Reuses the parameter i as the loop variable, so ids run from 1 to MAX_NODE_ID
            // inclusive, and mNodeIsSelected must be indexable up to MAX_NODE_ID. For example, if
            // nodes 4 and 7 are selected, the loop calls VAddFields(4) and then VAddFields(7).
            for (i = 1; i <= GrapHelpUnitUnit.MAX_NODE_ID; i++)
            {
                if (mNodeIsSelected[i])
                {
                    // Every recursive call passes an id of at least 1, so it takes the else branch
                    // and the recursion goes only one level deep.
                    VAddFields(i);
                }
            }
        }
        else
        {
            // The else branch never reads i, so every nonzero id gives the same result. Levels are
            // only ever raised to 1 here and never reset, so a level set by an earlier call stays
            // set.
            if (!groupBy.Contains(eGroupBy.eGroup_App))
            {
                // Slot 3 goes to 1 only while the app grouping is absent from groupBy.
                mFieldUseLevel[3] = 1;
            }

            if (!groupBy.Contains(eGroupBy.eGroup_Controller))
            {
                // Slot 2 goes to 1 on the same terms when the controller grouping is absent. It is
                // independent of slot 3, so both, either or neither may be set.
                mFieldUseLevel[2] = 1;
            }
        }
    }
}
