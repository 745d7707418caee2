/*
 * Holds MOE totals for a zone, adding a cycle length, a name and counts of nodes by coordination
 * type to the base report info. AddZ sums whole zones into one total, and AddType tallies single
 * nodes.
 */
#region

using SynchroStudioCore.Common.SupportClasses;

#endregion

namespace SynchroStudioCore.Synchro
{
    public class TZoneMOEInfo : TMOEReportInfo
    {
        public int mMOECycleLength;

        public string mMOEZoneName = string.Empty;

        public int numCycle;

        public int numHalf;

        public int numOther;

        public int numOtherLocked;

        public int numUnCoord;

        public TZoneMOEInfo()
        {
        }

        public TZoneMOEInfo(string aZone, int cyc)
        {
            // Clearing first also blanks the name and cycle length, which are then set from the
            // arguments.
            ClearZoneMOEInfo();
            mMOECycleLength = cyc;
            mMOEZoneName = aZone;
        }

        public void ClearZoneMOEInfo()
        {
            ClearMOEReportInfo();
            mMOECycleLength = 0;
            numCycle = 0;
            numUnCoord = 0;
            numHalf = 0;
            numOther = 0;
            numOtherLocked = 0;
            mMOEZoneName = string.Empty;
        }

        public void AddZ(TZoneMOEInfo moe)
        {
            AddMOEReportInfo(moe);
            // A cycle length that differs between merged zones becomes 0: 90 merged with 120 gives
            // 0, while 90 with 90 stays 90. The name is cleared because the total spans zones.
            if (mMOECycleLength != moe.mMOECycleLength) mMOECycleLength = 0;

            numCycle += moe.numCycle;
            numUnCoord += moe.numUnCoord;
            numHalf += moe.numHalf;
            numOther += moe.numOther;
            numOtherLocked += moe.numOtherLocked;
            mMOEZoneName = string.Empty;
        }

        public void AddType(SIM_NodeMOEType ie)
        {
            // Any other type leaves all counts unchanged.
            switch (ie)
            {
                case SIM_NodeMOEType.isNormal:
                    numCycle += 1;
                    break;

                case SIM_NodeMOEType.isHalf:
                    numHalf += 1;
                    break;

                case SIM_NodeMOEType.isUncoord:
                    numUnCoord += 1;
                    break;

                case SIM_NodeMOEType.isOther:
                    numOther += 1;
                    break;

                case SIM_NodeMOEType.isLockedOther:
                    numOtherLocked += 1;
                    break;
            }
        }
    }
}
