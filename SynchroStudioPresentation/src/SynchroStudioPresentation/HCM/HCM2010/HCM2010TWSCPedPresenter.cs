/*
 * Presents one row of the HCM 2010 two-way-stop pedestrian form for the current Approach, with
 * IntersectionLaneId choosing what the row shows. Values below 1 map to the main crosswalk fields
 * and 1 to approach-level results (median flag, total delay, LOS). Values above 1 map to the
 * additional crosswalk fields, but only while the approach reports a median. Editable inputs write
 * to the approach only when CheckAllowedForLightStatus allows it, then raise an empty-name
 * notification. Computed outputs are strings rounded to two decimals, and their setters ignore the
 * value. UpdateHCMCalcs asks the current node to run its TWSC pedestrian analysis.
 */
using SynchroStudioCore.Common.Constants;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro;
using SynchroStudioCore.Synchro.Models.HCM;
using SynchroStudioCore.Synchro.Models.HCM.HCM2010;
using SynchroStudioCore.Synchro.Models.HCM.HCM2010.Pointers;
using System;

namespace SynchroStudioPresentation.HCM.HCM2010
{
    /// <summary>
    /// Synchro20Studio HCM2010 TWSC Ped presentation class
    /// </summary>
    public class HCM2010TWSCPedPresenter : PropFormPresenter
    {
        #region "Variables"

        public HCM2010_InStructPtrTWSC HCMInPtrTWSC = new HCM2010_InStructPtrTWSC();

        #endregion

        #region "Constructors"

        /// <summary>
        /// HCM2010TWSCPedPresenter class constructor
        /// </summary>
        /// <param name="parent"></param>
        public HCM2010TWSCPedPresenter(IInvokeNotifyPropertyChanged parent)
            : base(parent)
        {
        }

        #endregion

        #region "Properties"

        /// <summary>
        /// property to identify the intersection lane id
        /// </summary>
        public int IntersectionLaneId
        {
            // Callers set this to pick the row. For example, 0 (the default) or any negative value
            // reads and writes the main crosswalk, 1 reads only the approach summary, and 2 or
            // higher reads the additional crosswalk only when bHCM2010TWSCMedianPresent is true.
            get;
            set;
        }

        /// <summary>
        /// property to identify the Appr Median Present 
        /// </summary>
        public string ApprMedianPresent
        {
            // Answers only on the approach row (lane id 1) and maps the median flag to the shared
            // yes/no strings; every other row, or a missing approach, gets an empty string.
            get
            {
                if (Approach != null && IntersectionLaneId == 1)
                {
                    if (!Approach.approachScenario.bHCM2010TWSCMedianPresent)
                    {
                        return CommonConstants.STRING_NO;
                    }
                    else
                    {
                        return CommonConstants.STRING_YES;
                    }
                }
                return string.Empty;
            }
            // The setter ignores the value, so the median flag can't be changed from this form.
            set
            {
                /// no implementation
            }
        }

        /// <summary>
        /// property to identify the CrosswalkLength_Flag
        /// </summary>
        public bool CrosswalkLength_Flag
        {
            // Reading this property has a side effect: it recomputes the approach's "user changed"
            // flag for the row's crosswalk and stores it before returning it. Each read therefore
            // both reports and persists whether the shown length differs from the one the approach
            // returns when asked with true.
            get
            {
                if (Approach != null && IntersectionLaneId != 1) //ignore - crosswalk
                {

                    if (IntersectionLaneId < 1)
                    {
                        // CWLength here resolves to GetHCM2010TWSCMainCrossWalkLength(false), and
                        // it is compared with the same getter called with true. For example, 40
                        // against 40 clears the flag, and 45 against 40 sets it.
                        if (CWLength == Approach.GetHCM2010TWSCMainCrossWalkLength(true))
                            Approach.approachScenario.bHCM2010TWSCMainCrossWalkLengthUserChanged = false;
                        else
                            Approach.approachScenario.bHCM2010TWSCMainCrossWalkLengthUserChanged = true;

                        // Returns the flag just written, so it always matches the comparison above
                        // rather than any earlier stored value.
                        return Approach.approachScenario.bHCM2010TWSCMainCrossWalkLengthUserChanged;
                    }
                    else if (IntersectionLaneId > 1 && Approach.approachScenario.bHCM2010TWSCMedianPresent)
                    {
                        // The additional crosswalk is compared the same way, but only when a
                        // median is present; without one, control falls through to the false
                        // result.
                        if (CWLength == Approach.GetHCM2010TWSCAdditionalCrossWalkLength(true))
                            Approach.approachScenario.bHCM2010TWSCAdditionalCrossWalkLengthUserChanged = false;
                        else
                            Approach.approachScenario.bHCM2010TWSCAdditionalCrossWalkLengthUserChanged = true;

                        return Approach.approachScenario.bHCM2010TWSCAdditionalCrossWalkLengthUserChanged;
                    }
                }
                // The approach row (lane 1), a missing approach, and an additional row without a
                // median all give false and leave the stored flags untouched.
                return false;
            }
            // The assigned value is ignored. Any assignment, true or false, resets the row's
            // crosswalk length to 0, provided editing is allowed and the flag currently reads
            // true.
            set
            {
                // CheckAllowedForLightStatus is evaluated first, so when editing is not allowed
                // the flag getter does not run and its stored flag is not recomputed. When editing
                // is allowed, this read recomputes and stores the flag before the reset.
                if (CheckAllowedForLightStatus() && CrosswalkLength_Flag)
                {
                    if (Approach != null && IntersectionLaneId != 1) //ignore - crosswalk
                    {
                        if (IntersectionLaneId < 1)
                        {
                            // Writes 0 with the setter's second argument true, unlike the CWLength
                            // setter, which passes false.
                            Approach.SetHCM2010TWSCMainCrossWalkLength(0, true);
                            // A full refresh lets the length and the flag be read again after the
                            // reset.
                            NotifyPropertyChanged(string.Empty);
                        }
                        else if (IntersectionLaneId > 1 && Approach.approachScenario.bHCM2010TWSCMedianPresent)
                        {
                            // The additional length is reset only under the same median condition
                            // the getters use, so a row above 1 with no median is left unchanged.
                            Approach.SetHCM2010TWSCAdditionalCrossWalkLength(0, true);
                            NotifyPropertyChanged(string.Empty);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// property to identify the cross walk length
        /// </summary>
        public int CWLength
        {
            // Routes by lane id like the other crosswalk properties and reads the stored length
            // with the getter's argument false. The approach row and rows without an applicable
            // crosswalk show 0.
            get
            {
                if (Approach != null && IntersectionLaneId != 1) //ignore - crosswalk
                {
                    if (IntersectionLaneId < 1)
                    {
                        return Approach.GetHCM2010TWSCMainCrossWalkLength(false);
                    }
                    else if (IntersectionLaneId > 1 && Approach.approachScenario.bHCM2010TWSCMedianPresent)
                    {
                        return Approach.GetHCM2010TWSCAdditionalCrossWalkLength(false);
                    }
                }
                return 0;
            }
            // Writes go to the same crosswalk the getter reads from. Nothing is written for lane
            // 1, for a missing approach, or when CheckAllowedForLightStatus returns false.
            set
            {
                if (Approach != null &&
                    IntersectionLaneId != 1 &&
                    CheckAllowedForLightStatus())
                {
                    if (IntersectionLaneId < 1)
                    {
                        // The int value is narrowed to short, so only values within -32768 to
                        // 32767 are stored exactly as entered.
                        Approach.SetHCM2010TWSCMainCrossWalkLength(
                            (short)value,
                            false);
                        // An empty name also makes CrosswalkLength_Flag be read again, and that
                        // read recomputes the "user changed" flag for the new length.
                        NotifyPropertyChanged(string.Empty);
                    }
                    else if (IntersectionLaneId > 1 && Approach.approachScenario.bHCM2010TWSCMedianPresent)
                    {
                        // The additional length is written only while a median is present,
                        // matching the getter so that what is written is what is shown.
                        Approach.SetHCM2010TWSCAdditionalCrossWalkLength(
                            (short)value,
                            false);
                        NotifyPropertyChanged(string.Empty);
                    }
                }
            }
        }


        /// <summary>
        /// property to identify the cross walk lanes
        /// </summary>
        public string CWLanes
        {
            // Shows the stored count of through lanes crossed for the row's crosswalk, as text. An
            // empty string marks rows where the field does not apply.
            get
            {
                if (Approach != null && IntersectionLaneId != 1) //ignore - crosswalk
                {
                    if (IntersectionLaneId < 1)
                    {
                        return Approach.approachScenario.iHCM2010TWSCMainCrosswalkThroughLanesCrossed.ToString();
                    }
                    else if (IntersectionLaneId > 1 && Approach.approachScenario.bHCM2010TWSCMedianPresent)
                    {
                        return Approach.approachScenario.iHCM2010TWSCAdditionalCrosswalkThroughLanesCrossed.ToString();
                    }
                }
                return string.Empty;
            }
            // The setter ignores the value, so this count is display-only here.
            set
            {
                // no implementation
            }
        }

        /// <summary>
        /// property to identify the cross walk vehicular volume
        /// </summary>
        public string CWVehVol
        {
            // Returns the stored vehicular volume crossed for the row's crosswalk as text, or an
            // empty string for the approach row and rows without an applicable crosswalk.
            get
            {
                if (Approach != null &&
                    IntersectionLaneId != 1 /* Included N/A in GUI so lane 1 must be ignored */)
                {
                    if (IntersectionLaneId < 1)
                    {
                        return Approach.approachScenario.iHCM2010TWSCMainCrosswalkVehicularVolumeCrossed.ToString();
                    }
                    else if (IntersectionLaneId > 1 && Approach.approachScenario.bHCM2010TWSCMedianPresent)
                    {
                        return Approach.approachScenario.iHCM2010TWSCAdditionalCrosswalkVehicularVolumeCrossed.ToString();
                    }
                }

                return string.Empty;
            }
            // The setter ignores the value, so the vehicular volume is display-only on this form.
            set
            {
                // no implementation
                return;
            }
        }


        /// <summary>
        /// property to identify the cross walk yield rate
        /// </summary>
        public short CWYieldRate
        {
            // Returns 0 both for a stored zero and for rows where the field does not apply, so
            // callers can't tell them apart from this value alone.
            get
            {
                if (Approach != null &&
                    IntersectionLaneId != 1 /* Included N/A in GUI so lane 1 must be ignored */)
                {
                    if (IntersectionLaneId < 1)
                    {
                        return Approach.approachScenario.iHCM2010TWSCMainYieldRate;
                    }
                    else if (IntersectionLaneId > 1 && Approach.approachScenario.bHCM2010TWSCMedianPresent)
                    {
                        return Approach.approachScenario.iHCM2010TWSCAdditionalYieldRate;
                    }
                }

                return 0;
            }
            // Writes go through the approach's yield-rate setters rather than the scenario fields
            // directly. Writes are skipped for lane 1, for a missing approach, or when
            // CheckAllowedForLightStatus returns false.
            set
            {

                if (Approach != null &&
                    IntersectionLaneId != 1 /* Included N/A in GUI so lane 1 must be ignored */ &&
                    CheckAllowedForLightStatus())
                {
                    if (IntersectionLaneId < 1)
                    {
                        Approach.SetHCM2010TWSCMainYieldRate(value);
                        NotifyPropertyChanged(string.Empty);
                    }
                    else if (IntersectionLaneId > 1 && Approach.approachScenario.bHCM2010TWSCMedianPresent)
                    {
                        Approach.SetHCM2010TWSCAdditionalYieldRate(value);
                        // The additional rate is written only when a median is present, so an edit
                        // on a row above 1 without a median is silently dropped.
                        NotifyPropertyChanged(string.Empty);
                    }
                }
            }
        }

        /// <summary>
        /// property to identify the cross walk pedestrian platooning is active or inactive
        /// </summary>
        public bool CWPedPlatooning
        {
            // True only when the row's crosswalk applies and its stored platooning flag is set;
            // every other case falls through to false.
            get
            {
                if (Approach != null &&
                    IntersectionLaneId != 1 /* Included N/A in GUI so lane 1 must be ignored */)
                {
                    if (IntersectionLaneId < 1)
                    {
                        if (Approach.approachScenario.bHCM2010TWSCMainPedestrianPlatooning)
                        {
                            return true;
                        }
                    }
                    else if (IntersectionLaneId > 1 && Approach.approachScenario.bHCM2010TWSCMedianPresent)
                    {
                        if (Approach.approachScenario.bHCM2010TWSCAdditionalPedestrianPlatooning)
                        {
                            return true;
                        }
                    }
                }
                return false;
            }
            // Uses the same routing and light-status check as the other editable inputs, and
            // writes through the approach's platooning setters.
            set
            {
                if (Approach != null &&
                    IntersectionLaneId != 1 /* Included N/A in GUI so lane 1 must be ignored */ &&
                    CheckAllowedForLightStatus())
                {
                    if (IntersectionLaneId < 1)
                    {
                        Approach.SetHCM2010TWSCMainPedestrianPlatooning(value);
                        NotifyPropertyChanged(string.Empty);
                    }
                    else if (IntersectionLaneId > 1 && Approach.approachScenario.bHCM2010TWSCMedianPresent)
                    {
                        Approach.SetHCM2010TWSCAdditionalPedestrianPlatooning(value);
                        NotifyPropertyChanged(string.Empty);
                    }
                }
            }

        }

        /// <summary>
        /// property to identify the cross walk pedestrian volume
        /// </summary>
        public short CWPedVol
        {
            // Returns the stored pedestrian volume for the row's crosswalk, or 0 where the field
            // does not apply.
            get
            {
                if (Approach != null &&
                    IntersectionLaneId != 1 /* Included N/A in GUI so lane 1 must be ignored */)
                {
                    if (IntersectionLaneId < 1)
                    {
                        return Approach.approachScenario.iHCM2010TWSCMainPedestrianVolume;
                    }
                    else if (IntersectionLaneId > 1 && Approach.approachScenario.bHCM2010TWSCMedianPresent)
                    {
                        return Approach.approachScenario.iHCM2010TWSCAdditionalPedestrianVolume;
                    }
                }

                return 0;
            }
            // Writes only under the same guards as the other inputs and refreshes all bound fields
            // afterwards.
            set
            {

                if (Approach != null &&
                    IntersectionLaneId != 1 /* Included N/A in GUI so lane 1 must be ignored */ &&
                    CheckAllowedForLightStatus())
                {
                    if (IntersectionLaneId < 1)
                    {
                        Approach.SetHCM2010TWSCMainPedestrianVolume(value);
                        NotifyPropertyChanged(string.Empty);
                    }
                    else if (IntersectionLaneId > 1 && Approach.approachScenario.bHCM2010TWSCMedianPresent)
                    {
                        Approach.SetHCM2010TWSCAdditionalPedestrianVolume(value);
                        NotifyPropertyChanged(string.Empty);
                    }
                }
            }
        }

        /// <summary>
        /// property to identify the cross walk group critical headway
        /// </summary>
        public string CWGroupCritHdwy
        {
            // Rounds half away from zero to two places, then formats with "F2". For example, 4.567
            // shows as "4.57" and 5 shows as "5.00"; the decimal separator follows the current
            // culture.
            get
            {
                if (Approach != null &&
                    IntersectionLaneId != 1 /* Included N/A in GUI so lane 1 must be ignored */)
                {
                    if (IntersectionLaneId < 1)
                    {
                        return Math.Round(Approach.approachScenario.fHCM2010TWSCMainGroupCriticalHeadway, 2, MidpointRounding.AwayFromZero).ToString("F2");
                    }
                    else if (IntersectionLaneId > 1 && Approach.approachScenario.bHCM2010TWSCMedianPresent)
                    {
                        return Math.Round(Approach.approachScenario.fHCM2010TWSCAdditionalGroupCriticalHeadway, 2, MidpointRounding.AwayFromZero).ToString("F2");
                    }
                }

                return string.Empty;
            }
            // The setter ignores the value, so this computed result can't be edited.
            set
            {
                // no implementation
            }
        }

        /// <summary>
        /// property to identify the cross walk critical headway
        /// </summary>
        public string CWCritHdwy
        {
            // Uses the same two-place rounding and "F2" formatting as the group headway, so the
            // two columns line up in precision.
            get
            {
                if (Approach != null &&
                    IntersectionLaneId != 1 /* Included N/A in GUI so lane 1 must be ignored */)
                {
                    if (IntersectionLaneId < 1)
                    {
                        return Math.Round(Approach.approachScenario.iHCM2010TWSCMainCriticalHeadway, 2, MidpointRounding.AwayFromZero).ToString("F2");
                    }
                    else if (IntersectionLaneId > 1 && Approach.approachScenario.bHCM2010TWSCMedianPresent)
                    {
                        return Math.Round(Approach.approachScenario.iHCM2010TWSCAdditionalCriticalHeadway, 2, MidpointRounding.AwayFromZero).ToString("F2");
                    }
                }

                return string.Empty;
            }
            set
            {
                /// no implementation
            }
        }

        /// <summary>
        /// property to identify the cross walk probability of blocked lane
        /// </summary>
        public string CWProbBlockedLane
        {
            // Rounded and formatted the same way; an empty string means the row has no applicable
            // crosswalk, and 0.00 is a real stored value.
            get
            {
                if (Approach != null &&
                    IntersectionLaneId != 1 /* Included N/A in GUI so lane 1 must be ignored */)
                {
                    if (IntersectionLaneId < 1)
                    {
                        return Math.Round(Approach.approachScenario.iHCM2010TWSCMainProbBlockedLane, 2, MidpointRounding.AwayFromZero).ToString("F2");
                    }
                    else if (IntersectionLaneId > 1 && Approach.approachScenario.bHCM2010TWSCMedianPresent)
                    {
                        return Math.Round(Approach.approachScenario.iHCM2010TWSCAdditionalProbBlockedLane, 2, MidpointRounding.AwayFromZero).ToString("F2");
                    }
                }
                return string.Empty;
            }
            set
            {
                /// no implementation
            }
        }

        /// <summary>
        /// property to identify the cross walk delay for adequete gap
        /// </summary>
        public string CWDelayForAdqGap
        {
            // Shows the stored delay for an adequate gap with two decimals, routed by lane id like
            // the other crosswalk results.
            get
            {
                if (Approach != null &&
                    IntersectionLaneId != 1 /* Included N/A in GUI so lane 1 must be ignored */)
                {
                    if (IntersectionLaneId < 1)
                    {
                        return Math.Round(Approach.approachScenario.iHCM2010TWSCMainDelayForAdqGap, 2, MidpointRounding.AwayFromZero).ToString("F2");
                    }
                    else if (IntersectionLaneId > 1 && Approach.approachScenario.bHCM2010TWSCMedianPresent)
                    {
                        return Math.Round(Approach.approachScenario.iHCM2010TWSCAdditionalDelayForAdqGap, 2, MidpointRounding.AwayFromZero).ToString("F2");
                    }
                }
                return string.Empty;
            }
            set
            {
                /// no implementation
            }
        }

        /// <summary>
        /// property to identify the cross walk probability of delayed crossing
        /// </summary>
        public string CWProbDelayedCrossing
        {
            // Shows the stored probability of a delayed crossing with two decimals, or an empty
            // string where the field does not apply.
            get
            {
                if (Approach != null &&
                    IntersectionLaneId != 1 /* Included N/A in GUI so lane 1 must be ignored */)
                {
                    if (IntersectionLaneId < 1)
                    {
                        return Math.Round(Approach.approachScenario.iHCM2010TWSCMainProbDelayedCrossing, 2, MidpointRounding.AwayFromZero).ToString("F2");
                    }
                    else if (IntersectionLaneId > 1 && Approach.approachScenario.bHCM2010TWSCMedianPresent)
                    {
                        return Math.Round(Approach.approachScenario.iHCM2010TWSCAdditionalProbDelayedCrossing, 2, MidpointRounding.AwayFromZero).ToString("F2");
                    }
                }
                return string.Empty;
            }
            set
            {
                /// no implementation
            }
        }

        /// <summary>
        /// property to identify the cross walk average pedestrian delay
        /// </summary>
        public string CWAvgPedDelay
        {
            // Shows the stored average pedestrian delay for the row's crosswalk, rounded half away
            // from zero to two places.
            get
            {
                if (Approach != null &&
                    IntersectionLaneId != 1 /* Included N/A in GUI so lane 1 must be ignored */)
                {
                    if (IntersectionLaneId < 1)
                    {
                        return Math.Round(Approach.approachScenario.iHCM2010TWSCMainAvgPedDelay, 2, MidpointRounding.AwayFromZero).ToString("F2");
                    }
                    else if (IntersectionLaneId > 1 && Approach.approachScenario.bHCM2010TWSCMedianPresent)
                    {
                        return Math.Round(Approach.approachScenario.iHCM2010TWSCAdditionalAvgPedDelay, 2, MidpointRounding.AwayFromZero).ToString("F2");
                    }
                }
                return string.Empty;
            }
            set
            {
                /// no implementation
            }
        }

        /// <summary>
        /// property to identify the approach total pedestrian delay
        /// </summary>
        public string ApprTotalDelay
        {
            // Unlike the crosswalk results, this shows only on the approach row (lane id 1) and
            // reads an approach-wide delay rounded to two places.
            get
            {
                if (Approach != null &&
                    IntersectionLaneId == 1 /* Based on Approach */)
                {
                    return Math.Round(Approach.approachScenario.dHCM2010TWSCPedApproachDelay, 2, MidpointRounding.AwayFromZero).ToString("F2");
                }
                return string.Empty;
            }
            set
            {
                /// no implementation
            }
        }

        /// <summary>
        /// property to identify the approach pedestrian los
        /// </summary>
        public string ApprLOS
        {
            // Returns the stored level-of-service text as is, without rounding, and only on the
            // approach row.
            get
            {
                if (Approach != null &&
                    IntersectionLaneId == 1 /* Based on Approach */)
                {
                    return Approach.approachScenario.strHCM2010TWSCPedApproachLOS;
                }
                return string.Empty;
            }
            set
            {
                // no implementation
            }
        }

        #endregion

        #region "Methods"

        /// <summary>
        /// method to get enable value for the column based on the allowed light status
        /// </summary>
        /// <returns></returns>
        public bool CheckAllowedForLightStatus()
        {
            // Inverts NetworkUnitUnit.NotAllowedForLightStatus. Every editable setter in this
            // class checks it before writing anything.
            return !NetworkUnitUnit.NotAllowedForLightStatus();
        }

        /// <summary>
        ///  Update the combo values for the current property form
        /// </summary>
        public override void UpdateAllDynamicComboValues()
        {
            /// no implementation
        }

        /// <summary>
        /// method to update HCM calculation results
        /// </summary>
        public void UpdateHCMCalcs()
        {
            // Only runs the analysis when a current node exists, and raises no property
            // notification itself.
            if (Node != null)
            {
                /// update the HCM caculations
                Node.PerformHCM2010_TWSC_PedestrianAnalysis();
            }
        }
        #endregion
    }
}
