using HCM7thSignalSupport;
using GrapHelpUnit;
using System;

namespace HCM7thSignalSupport_ReadLanesAndVolumes
{
    /// <summary>
    /// Lane and volume adjustment for case 5, where one shared lane carries lefts together with
    /// thru and possibly right traffic. It decides whether that lane behaves as a left lane or a
    /// thru lane.
    /// </summary>
    public class HCM7th_AdjustLanesAndVolumeCase5 : THCM7th_AdjustLanesAndVolume
    {

        public HCM7th_AdjustLanesAndVolumeCase5()
            : base()
        {
        }

        /// <summary>
        /// All outputs are rounded away from zero to whole vehicles and lanes. currentMessage is
        /// only appended to, so any earlier text is kept.
        /// </summary>
        public override void execute(int currentApproachIndex,
                                    ref int volLeft, ref int    lanesLeft,
                                    ref int volThru, ref int    lanesThru,
                                    ref int volRight, ref int    lanesRight,
                                    ref string currentMessage)
        {
            double originalLeftVol = 0,
                   originalLeftLanes = 0,
                   originalThruVol = 0,
                   originalThruLanes = 0,
                   originalRightVol = 0,
                   originalRightLanes = 0;

            double leftVolInSharedLane = 0.0,
                      thruVolInSharedLane = 0.0,
                      rightVolInSharedLane = 0.0;


            //1) Initialized the current volumes.
            InitializeVolumesAndLanes(ref originalLeftVol, ref originalThruVol, ref originalRightVol, 
                                      ref originalLeftLanes, ref originalThruLanes, ref originalRightLanes, 
                                      currentApproachIndex);

            HCM7thSignalSupport_ReadLanesAndVolumesUnit.WriteOriginalVolumesAndLanesToTextFile(ref currentMessage,
                                        originalLeftVol, originalThruVol, originalRightVol, 
                                        originalLeftLanes, originalThruLanes, originalRightLanes, 
                                        5.0);

            //2) Get the Approach's LeftVolumeInSharedLane, ThruVolumeInSharedLane and RightVolumeInSharedLane;
            GetCurrentSharedLaneLeftsThrusAndRights(currentApproachIndex,
                                                  ref  leftVolInSharedLane,
                                                  ref  thruVolInSharedLane,
                                                  ref  rightVolInSharedLane);


            //3) Use the LeftVolumeInSharedLane to check to see if it is a defacto Left Lane.
            if(leftVolInSharedLane * adjustmentFactor*preferenceFactor>thruVolInSharedLane+ rightVolInSharedLane)
            {
                // Reached when the weighted left volume in the shared lane exceeds its thru plus
                // right volume. With both factors at 1.0, 300 lefts against 250 thrus and rights
                // makes the lane a defacto left.
                currentMessage += "Shared lane is acting as a defacto Left" + System.Environment.NewLine;
                // One lane moves from the thru group to the left group. The right lane count is
                // unchanged.
                lanesLeft = (int)Math.Round(Convert.ToDouble(originalLeftLanes + 1), MidpointRounding.AwayFromZero);
                lanesThru = (int)Math.Round(Convert.ToDouble(originalThruLanes - 1), MidpointRounding.AwayFromZero);
                lanesRight = (int)Math.Round(originalRightLanes, MidpointRounding.AwayFromZero);
                // Thru and right vehicles in the shared lane move into the left volume, each
                // weighted by its left-lane equivalent. They are removed from their own groups on
                // the next two lines.
                volLeft = (int)Math.Round(Convert.ToDouble(originalLeftVol + thruVolInSharedLane * equivalentThruInLeftLane + rightVolInSharedLane * equivalentRightInLeftLane), MidpointRounding.AwayFromZero);
                volThru = (int)Math.Round(Convert.ToDouble(originalThruVol - thruVolInSharedLane), MidpointRounding.AwayFromZero);
                volRight = (int)Math.Round(Convert.ToDouble(originalRightVol - rightVolInSharedLane), MidpointRounding.AwayFromZero);
            }
            else
            {
                //4) If not defacto left, then the approach is not changed. Leave the shared lane as a thru lane. 

                currentMessage += "Shared lane is acting as a Thru" + System.Environment.NewLine;
                // Lane counts stay as read, and only the shared lefts move.
                lanesLeft = (int)Math.Round(originalLeftLanes, MidpointRounding.AwayFromZero);
                lanesThru = (int)Math.Round(originalThruLanes, MidpointRounding.AwayFromZero);
                lanesRight = (int)Math.Round(originalRightLanes, MidpointRounding.AwayFromZero);
                // Lefts in the shared lane leave the left group and are added to thru, weighted by
                // equivalentLeftInThruLane. For example, 60 lefts with an equivalent of 1.5 add 90
                // to thru.
                volLeft = (int)Math.Round(Convert.ToDouble(originalLeftVol - leftVolInSharedLane), MidpointRounding.AwayFromZero);
                volThru = (int)Math.Round(Convert.ToDouble(originalThruVol + leftVolInSharedLane * equivalentLeftInThruLane), MidpointRounding.AwayFromZero);
                volRight = (int)Math.Round(originalRightVol, MidpointRounding.AwayFromZero);
            }

            //This deals with the case where a dummy lane is required.
            if ((lanesLeft > 0) && (lanesThru == 0) && (lanesRight == 0))
            {
                // Only left lanes remain after the adjustment, so the thru group gets the
                // HCM7th_DUMMY_LANE count in place of zero.
                lanesThru = HCM7thSignalSupport_ReadLanesAndVolumesUnit.HCM7th_DUMMY_LANE;
            }

            // The phase shown is the approach index times two, so approach 3 is reported as phase
            // 6.
            currentMessage += "Approach with phase " + (GrapHelpUnitUnit.dStr(currentApproachIndex * 2)) + System.Environment.NewLine;
            currentMessage += "Left: " + GrapHelpUnitUnit.dStr(volLeft) + "in " + GrapHelpUnitUnit.dStr(lanesLeft) + " lanes." + System.Environment.NewLine;
            currentMessage += "Thur: " + GrapHelpUnitUnit.dStr(volThru) + "in " + GrapHelpUnitUnit.dStr(lanesThru) + " lanes." + System.Environment.NewLine;
            currentMessage += "Right: " + GrapHelpUnitUnit.dStr(volRight) + "in " + GrapHelpUnitUnit.dStr(lanesRight) + " lanes." + System.Environment.NewLine;

        }


        //** determine if left or right lane is a true or functional
        // shared lane.
        // Examine:
        //  a) left thru shared lane
        //     any lane config. or
        //  b) thru right shared lane
        //     excluding any with left thru shared lane
        // Check:
        //  a) if the current left thru shared lane is a true thru lane
        //     (left volume will be removed and killed to form a left lane)
        //  a) if the current thru right shared lane is a true thru lane
        //     (right volume will be removed and killed to form a right lane)
        //  c) if the current left thru shared lane is a true left lane
        //     (left volume will be killed & left lane raised by 1)
        //  d) if the current thru right shared lane is a true right lane
        //     (right volume will be killed & right lane raised by 1)
        // Correct for case of sigLane group with any lane configuration, which has 3 lanes but no shared lane group.
        //    Normally that sigLane group has no shared lane group between thru and right lane but sharing it with the left lane.
        //    For example MEA_T2130_800_Y. SW clear screen.

        public void GetCurrentSharedLaneLeftsThrusAndRights(int currentApproachIndex,
                                                      ref double leftVolInSharedLane, 
                                                      ref double thruVolInSharedLane,
                                                      ref double rightVolInSharedLane)
        {
            // Splits the shared lane's volume into left, thru and right parts, using the
            // approach's group totals (sL, sTh, sR) and lane counts (nl, nth, nr). All divisions
            // are in double, so an nl or nth of zero gives Infinity or NaN rather than an
            // exception.
            double sL = 0.0, sTh = 0.0, sR = 0.0;
            double nl = 0.0, nth = 0.0, nr = 0.0;

            InitializeVolumesAndLanes(ref sL, ref sTh, ref sR, 
                                      ref nl, ref nth, ref nr, 
                                      currentApproachIndex);

            // Outputs are reset so that a branch which leaves one untouched still returns zero.
            leftVolInSharedLane = 0.0;
            thruVolInSharedLane = 0.0;
            rightVolInSharedLane = 0.0;

            if (IsCurrentLaneGroupSharedWithRightNeighbor(HCM7thSignalSupport.HCM7thSignalSupportUnit.HCM7th_localApproaches[currentApproachIndex],
                                                HCM7thSignalSupport.HCM7thSignalSupportUnit.HCM7th_localThruLaneGroup[currentApproachIndex]))
            {
                // With a single thru lane, that lane is the shared one, so all thru and right
                // volume is placed in it.
                if (nth == 1)
                {
                    rightVolInSharedLane = sR;
                    thruVolInSharedLane = sTh;
                    // The left share is the average per left lane minus the average over all
                    // lanes. Example: sL 500 over 2 lanes, with sTh 200 and sR 100 on one lane
                    // each, gives 250 - 800/4 = 50.
                    leftVolInSharedLane = sL / nl - (sL + sTh + sR) / (nl + nth + nr);
                    if (leftVolInSharedLane < 0)
                    {
                        leftVolInSharedLane = 0;
                    }
                }
                else
                {
                    rightVolInSharedLane = 0;
                    // Here the right share is zero, and right lanes are left out of the averaging
                    // lanes. A negative left share is not yet floored, so subtracting it on the
                    // next line raises the thru share.
                    leftVolInSharedLane = sL / nl - (sL + sTh + sR) / (nl + nth);
                    thruVolInSharedLane = (sTh + sR) / nth - leftVolInSharedLane;
                }
            }
            else
            {
                rightVolInSharedLane = 0;
                // Without right sharing, the left share is measured against the left and thru
                // lanes only.
                leftVolInSharedLane = sL / nl - (sL + sTh) / (nl +  nth);
                if (nth == 1)
                {
                    thruVolInSharedLane = sTh;
                }
                else
                {
                    thruVolInSharedLane = sTh / nth - leftVolInSharedLane;
                }
            }

            // These floors apply after every branch, so no share is negative on return. NaN is the
            // exception, since it fails every comparison.
            if (leftVolInSharedLane < 0)
            {
                leftVolInSharedLane = 0;
            }
            if (thruVolInSharedLane < 0)
            {
                thruVolInSharedLane = 0;
            }
            if (rightVolInSharedLane < 0)
            {
                rightVolInSharedLane = 0;
            }
        }


        /// <summary>
        /// This split is used for the results listing. The exclusive volume is the group total
        /// minus the rounded shared volume; for example, 310 lefts with 42.5 in the shared lane
        /// give 43 shared and 267 exclusive.
        /// </summary>
        public override void GetVolumeDistribution(ref int leftsInSharedLane,
                                                    ref int leftsInExclusiveLanes,
                                                    ref int rightsInSharedLane,
                                                    ref int rightsInExclusiveLanes, 
                                                    int i)
        {
            /***
            * Volume Distribution Used for Results Listing
            */
            double sysLeft = 0,
                   sysLeftLanes = 0,
                   sysThru = 0,
                   sysThruLanes = 0,
                   sysRight = 0,
                   sysRightLanes = 0;

            double leftInShared = 0.0,
                      thruInShared = 0.0,
                      rightInShared = 0.0;

            InitializeVolumesAndLanes(ref sysLeft, ref sysThru, ref sysRight, 
                                      ref sysLeftLanes, ref sysThruLanes, ref sysRightLanes, 
                                      i);

            GetCurrentSharedLaneLeftsThrusAndRights(i, ref leftInShared, ref thruInShared, ref rightInShared);

            leftsInSharedLane = (int)Math.Round(leftInShared, MidpointRounding.AwayFromZero);
            leftsInExclusiveLanes = (int)Math.Round(Convert.ToDouble(sysLeft - leftsInSharedLane), MidpointRounding.AwayFromZero);
            rightsInSharedLane = (int)Math.Round(rightInShared, MidpointRounding.AwayFromZero);
            rightsInExclusiveLanes = (int)Math.Round(Convert.ToDouble(sysRight - rightsInSharedLane), MidpointRounding.AwayFromZero);

        }


       

    }


}
