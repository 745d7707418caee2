/*
 * Handles a layout with shared lanes on both edges of the thru lanes, judging each edge separately
 * as either a turning lane or a thru lane. execute estimates the turning volume in each shared
 * lane, balances thru traffic so the shared and interior thru lanes carry equal totals, then
 * converts each side's shared lane on its own test. GetVolumeDistribution repeats the turning
 * estimates, with a rounding offset, for the results listing. Both read the approach figures
 * through the inherited InitializeVolumesAndLanes.
 */
using HCM7thSignalSupport;
using GrapHelpUnit;
using System;

namespace HCM7thSignalSupport_ReadLanesAndVolumes
{
    public class HCM7th_AdjustLanesAndVolumeCase4 : THCM7th_AdjustLanesAndVolume
    {
        public HCM7th_AdjustLanesAndVolumeCase4()
            : base()
        {

        }

        public override void execute(int currentApproachIndex,
                                            ref int volLeft, ref int lanesLeft,
                                            ref int volThru, ref int lanesThru,
                                            ref int volRight, ref int lanesRight,
                                            ref string currentMessage)
        {
            double sysLeft = 0,
                   sysLeftLanes = 0,
                   sysThru = 0,
                   sysThruLanes = 0,
                   sysRight = 0,
                   sysRightLanes = 0;

            double lefts = 0,
                    rights = 0,
                    thrus = 0,
                    leftSharedThrus = 0,
                    rightSharedThrus = 0,
                    tempLanes = 0;

            InitializeVolumesAndLanes(ref sysLeft, ref sysThru, ref sysRight, 
                                      ref sysLeftLanes, ref sysThruLanes, ref sysRightLanes, 
                                      currentApproachIndex);

            HCM7thSignalSupport_ReadLanesAndVolumesUnit.WriteOriginalVolumesAndLanesToTextFile(ref currentMessage,
                                           sysLeft, sysThru, sysRight, sysLeftLanes, sysThruLanes, sysRightLanes, 4.0);

            //Divide left traffic
            lefts = 0;
            // Lefts are placed in the shared lane only when left lanes are busier per lane than
            // thru lanes; otherwise lefts stay at zero.
            if (sysLeft / sysLeftLanes > sysThru / sysThruLanes)
            {
                // Spreads lefts over the left lanes counted twice plus the shared lane. For
                // example, 300 lefts on 1 lane give 300/3 = 100 in the shared lane.
                lefts = sysLeft / (1 + 2 * sysLeftLanes);
            }

            rights = 0;
            if (sysRight / sysRightLanes > sysThru / sysThruLanes)
            {
                rights = sysRight / (1 + 2 * sysRightLanes);
            }

            // Thru lanes other than the two shared edge lanes.
            tempLanes = sysThruLanes - 2;

            //Calculate revised volumes
            if (tempLanes > 0)
            {
                // Each interior lane and each shared lane ends with the same total. For example,
                // thru 900 on 3 lanes with 100 lefts and 50 rights gives thrus = 1050/3 = 350, so
                // 250 thru vehicles share the left edge and 300 share the right edge.
                thrus = (sysThru + lefts + rights) * tempLanes / (2 + tempLanes);
                leftSharedThrus = thrus / tempLanes - lefts;
                rightSharedThrus = thrus / tempLanes - rights;
            }
            else
            {
                thrus = 0;
                // With at most two thru lanes, thru volume is split so both shared lanes balance.
                // For example, thru 400, lefts 100 and rights 50 give 175 and 225, each lane then
                // totalling 275. The remainder is clamped at zero.
                leftSharedThrus = (sysThru + rights - lefts) / 2;
                if (leftSharedThrus < 0)
                {
                    leftSharedThrus = 0;
                }

                rightSharedThrus = sysThru - leftSharedThrus;
                if (rightSharedThrus < 0)
                {
                    rightSharedThrus = 0;
                }
            }

            lanesLeft = (int)Math.Round(sysLeftLanes, MidpointRounding.AwayFromZero);
            lanesThru = (int)Math.Round(sysThruLanes, MidpointRounding.AwayFromZero);
            lanesRight = (int)Math.Round(sysRightLanes, MidpointRounding.AwayFromZero);
            volThru = (int)Math.Round(Convert.ToDouble(thrus), MidpointRounding.AwayFromZero);
            // Each side is decided on its own, so lanesThru drops by one for each converted side;
            // converting both sides with two thru lanes leaves zero thru lanes.
            if (lefts * adjustmentFactor * preferenceFactor > leftSharedThrus)
            {
                // Defacto left: the shared lane moves to left lanes, and its thru vehicles are
                // converted into left equivalents.
                lanesLeft = lanesLeft + 1;
                lanesThru = lanesThru - 1;
                volLeft = (int)Math.Round(Convert.ToDouble(sysLeft + leftSharedThrus * equivalentThruInLeftLane), MidpointRounding.AwayFromZero);
            }
            else
            {
                // Still thru: the shared lefts leave the left volume and join thru through their
                // equivalent, together with this lane's thru vehicles.
                volLeft = (int)Math.Round(Convert.ToDouble(sysLeft - lefts), MidpointRounding.AwayFromZero);
                volThru = (int)Math.Round(Convert.ToDouble(volThru + leftSharedThrus + lefts * equivalentLeftInThruLane), MidpointRounding.AwayFromZero);
            }

            // Same test for the right edge. The thru volume it adds to is already rounded by the
            // left step.
            if (rights * adjustmentFactor * preferenceFactor > rightSharedThrus)
            {
                lanesThru = lanesThru - 1;
                lanesRight = lanesRight + 1;
                volRight = (int)Math.Round(Convert.ToDouble(sysRight + rightSharedThrus * equivalentThruInRightLane), MidpointRounding.AwayFromZero);
            }
            else
            {
                volRight = (int)Math.Round(Convert.ToDouble(sysRight - rights), MidpointRounding.AwayFromZero);
                volThru = (int)Math.Round(Convert.ToDouble(volThru + rightSharedThrus + rights * equivalentRightInThruLane), MidpointRounding.AwayFromZero);
            }

            currentMessage += "Approach with phase " + (GrapHelpUnitUnit.dStr(currentApproachIndex * 2)) + System.Environment.NewLine;
            currentMessage += "Left: " + GrapHelpUnitUnit.dStr(volLeft) + "in " + GrapHelpUnitUnit.dStr(lanesLeft) + " lanes." + System.Environment.NewLine;
            currentMessage += "Thur: " + GrapHelpUnitUnit.dStr(volThru) + "in " + GrapHelpUnitUnit.dStr(lanesThru) + " lanes." + System.Environment.NewLine;
            currentMessage += "Right: " + GrapHelpUnitUnit.dStr(volRight) + "in " + GrapHelpUnitUnit.dStr(lanesRight) + " lanes." + System.Environment.NewLine;
        }

        public override void GetVolumeDistribution(ref int leftsInSharedLane,
                                                    ref int leftsInExclusiveLanes,
                                                    ref int rightsInSharedLane,
                                                    ref int rightsInExclusiveLanes, 
                                                    int     i)
        {
            /***
                        * Volume Distribution Used for Results Listing
                        * Divide left traffic
                        */
            double sysLeft = 0,
                   sysLeftLanes = 0,
                   sysThru = 0,
                   sysThruLanes = 0,
                   sysRight = 0,
                   sysRightLanes = 0;

            InitializeVolumesAndLanes(ref sysLeft, ref sysThru, ref sysRight, 
                                      ref sysLeftLanes, ref sysThruLanes, ref sysRightLanes, 
                                      i);

            leftsInSharedLane = 0;
            if (sysLeft / sysLeftLanes > sysThru / sysThruLanes)
            {
                // Same share as execute's lefts, but 0.5 is added before rounding half away from
                // zero, so 100 becomes 101; exclusive lefts take the rounded figure.
                leftsInSharedLane = (int)Math.Round(0.5 + sysLeft / (1 + 2 * sysLeftLanes), MidpointRounding.AwayFromZero);
            }
            leftsInExclusiveLanes = (int)Math.Round(Convert.ToDouble(sysLeft - leftsInSharedLane), MidpointRounding.AwayFromZero);

            rightsInSharedLane = 0;
            if (sysRight / sysRightLanes > sysThru / sysThruLanes)
            {
                // The right side follows the same rule and offset.
                rightsInSharedLane = (int)Math.Round(0.5 + (sysRight / (1 + 2 * sysRightLanes)), MidpointRounding.AwayFromZero);
            }

            rightsInExclusiveLanes = (int)Math.Round(Convert.ToDouble(sysRight - rightsInSharedLane), MidpointRounding.AwayFromZero);

        }
    }

}
