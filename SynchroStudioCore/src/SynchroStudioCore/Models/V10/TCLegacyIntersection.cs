/*
 * Builds display names for a legacy intersection node from its approach names, and carries public
 * numeric fields and fixed-size arrays that are allocated with each instance. GetIntersectionTitle
 * does the main work: it collects visible approach names, removes case-insensitive duplicates,
 * joins each remaining name with its through partner and chains the results with " & ". GetIntName
 * returns that title, and GetIntNameEx adds a fallback and an optional node-number prefix.
 * Get3Names separately picks up to three distinct approach names in report-column order.
 */
using SynchroStudioCore.Common.SupportClasses;
using System;


namespace SynchroStudioCore.Models.V10;
public class TCLegacyIntersection : TCNode, IDisposable
{

    public double ICUCombined;

    public double ICUTotal;

    public int ICUDiamondI;

    public double ICUDIso1;

    public double ICUDIso2;

    public double ICUDRamp;

    public double ICUDArt;

    public double ICUDIso;

    public double ICUDLeading;

    public double ICUDLagging;

    public double[] ICUSplitTime = new double[10];

    public double[] ICUProtTime = new double[10];

    public double[] ICUPermTime = new double[10];

    public double[] ICUDirTime = new double[10];

    public int[,] ICUCrossThruDir = new int[10, 7];

    public DirectionEnum[,] ICUCrossThruLG = new DirectionEnum[10, 7];

    public double[,] ICUCrossThruRef = new double[10, 7];

    public int[,] ICUOnLeftDir = new int[10, 7];

    public DirectionEnum[,] ICUOnLeftLG = new DirectionEnum[10, 7];

    public double[,] ICUOnLeftRef = new double[10, 7];

    public double[,] ICURightTimeSum = new double[10, 7];

    public int[] ICUDiamondD = new int[4];

    public bool ICUDLaggingAllowed;

    public bool ICUDLeadLagAllowed;

    public double icuTravelTime;

    public double icuStoreTh;

    public double icuStoreLt;

    public double icuVStoreTh;

    public double icuVStoreLt;

    public double icuVStoreOff;

    public TCLegacyIntersection(TBaseClass own, TBaseClass a_net, int idNum) : base(own, a_net, idNum) { }

    public TCLegacyIntersection(TBaseClass a_net, DBufferedFile bf, int size) : base(a_net, bf, size) { }

    public override void clear()
    {
        base.clear();
    }

    public override string GetIntName(bool bDisp)
    {
        return GetIntersectionTitle(bDisp);
    }

    public override string GetIntNameEx(bool bNodeNumber)
    {
        string output = string.Empty;

        output = GetIntName(false);
        // An empty title, or one that is only the separator, counts as no name and is replaced by
        // "Int" or by "Int #" plus the node number text.
        if (output == string.Empty || output == " & ")
        {
            if (bNodeNumber)
                output = "Int";
            else
                output = "Int #" + GrapHelpUnitUnit.dStr(mNodeId);
        }

        // This prefix is added after the fallback, so an unnamed node with bNodeNumber set becomes
        // its number text followed by ": Int".
        if (bNodeNumber)
        {
            output = GrapHelpUnitUnit.dStr(mNodeId) + ": " + output;
        }

        return output;
    }

    public void Get3Names(ref string nme, ref string nme2, ref string nme3)
    {
        int i = 0;
        int j = 0;
        nme = string.Empty;
        nme2 = string.Empty;
        nme3 = string.Empty;
        // Only the first approach in report-column order that has both an adjacent node and a name
        // is used, because every branch breaks. nme2 is taken from the destination of its
        // left-turn lane group, or else from its right-turn group.
        for (i = 1; i <= 9; i++)
        {
            j = GrapHelpUnitUnit.ReportColumnApproachId(i);
            if (GetAdjacentNodeId(j) != 0 && GetApproachName(j) != string.Empty)
            {
                nme = GetApproachName(j);
                if (GetLG(j, DirectionEnum.LN_LEFT_TURN) is not null)
                {
                    nme2 = GetApproachName(GetLG(j, DirectionEnum.LN_LEFT_TURN).mDestinationApproachId);
                    break;
                }
                else if (GetLG(j, DirectionEnum.LN_RIGHT_TURN) is null)
                {
                    break;
                }
                else
                {
                    nme2 = GetApproachName(GetLG(j, DirectionEnum.LN_RIGHT_TURN).mDestinationApproachId);
                    break;
                }
            }
        }

        // This is also true when no approach qualified and both names are empty. In either case
        // nme2 becomes the first qualifying name that differs from nme.
        if (nme2 == nme)
        {
            nme2 = string.Empty;
            for (i = 1; i <= 9; i++)
            {
                j = GrapHelpUnitUnit.ReportColumnApproachId(i);
                if (GetAdjacentNodeId(j) != 0 && GetApproachName(j) != string.Empty && GetApproachName(j) != nme)
                {
                    nme2 = GetApproachName(j);
                    break;
                }
            }
        }

        // nme3 is the first qualifying name unlike both of the others, so the three results are
        // distinct unless they are empty.
        for (i = 1; i <= 9; i++)
        {
            j = GrapHelpUnitUnit.ReportColumnApproachId(i);
            if (GetAdjacentNodeId(j) != 0 && GetApproachName(j) != string.Empty && GetApproachName(j) != nme && GetApproachName(j) != nme2)
            {
                nme3 = GetApproachName(j);
                break;
            }
        }
    }

    private string GetIntersectionTitle(bool is_dispay)
    {
        string title = string.Empty;
        // Sized 10 so that approach ids 1 to 9 index the arrays directly; slot 0 is never used.
        string[] approachNom = new string[10];
        bool[] isMerged = new bool[10];
        int c = 0;
        int crossThruApproachId = -1;
        int j = 0;

        title = string.Empty;
        // Build name array
        for (c = 1; c <= 9; c++)
        {
            approachNom[c] = string.Empty;
            isMerged[c] = false;
        }

        for (c = 1; c <= 9; c++)
        {
            var approach = GetApproach(c);
            // A missing approach, or one flagged to hide its name in reports, leaves its slot
            // empty.
            if (approach != null && !approach.GetApproachFlag(SIM_ApproachFlagEnum.AF_HIDE_NAME_IN_REPORT))
            {
                approachNom[c] = GetApproachName(c);
            }
        }

        // Eliminate Duplicates
        for (c = 1; c <= 9; c++)
        {
            // Later case-insensitive matches are blanked and the first slot is marked merged,
            // which keeps it out of through pairing. For example, "Main" at 1 and "MAIN" at 5
            // leave only slot 1.
            if (approachNom[c] != string.Empty)
            {
                for (j = c + 1; j <= 9; j++)
                {
                    if (approachNom[j].ToLower() == approachNom[c].ToLower())
                    {
                        approachNom[j] = string.Empty;
                        isMerged[c] = true;
                    }
                }
            }
        }

        // Build cross thru Streets
        for (c = 1; c <= 9; c++)
        {
            if (approachNom[c] != string.Empty && !isMerged[c])
            {
                crossThruApproachId = FindClassicThruApproachId(c);
                // Pairing needs a partner id in 1..9 whose slot is still named and unmerged. Both
                // slots are then marked, so neither one pairs again.
                if (1 <= crossThruApproachId && crossThruApproachId <= 9 && approachNom[crossThruApproachId] != string.Empty && !isMerged[crossThruApproachId])
                {
                    approachNom[c] = approachNom[c] + "/" + approachNom[crossThruApproachId];
                    isMerged[c] = true;
                    approachNom[crossThruApproachId] = string.Empty;
                    isMerged[crossThruApproachId] = true;
                }
            }
        }
        // Remaining slots are joined in id order. For example, "Main" and "Oak/Elm" give "Main &
        // Oak/Elm", and no names give an empty title.
        for (c = 1; c <= 9; c++)
        {
            if (approachNom[c] != string.Empty)
            {
                if (title != string.Empty)
                    title += " & ";
                title += approachNom[c];
            }
        }
        return title;
    }
}
