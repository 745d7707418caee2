/*
 * Turns traffic-analysis results into the short strings shown in report cells, and holds static
 * tables that pick report row groups by index. Most getters return "-" or an empty string when
 * there is no data, and map the sentinel codes -1 and -2 to fixed marks. The note-flag getters set
 * a caller-owned ref bool whenever a mark needing a footnote ("~", "*", "$") is written. The
 * two-way-stop checks fill a pointer structure through InitializeIntersectionData and
 * CallTwoWayStopDLL, and the delay and median-storage getters read that same structure, so the
 * check must run first. Output is rendered through FReportImage using FPrintContext and
 * FReportInfo.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media.Imaging;
using SynchroStudio.Synchro;
using SynchroStudioCore.Synchro;
using SynchroStudioCore.Synchro.DataModels.TIA;
using SynchroStudio.Synchro.Models.Reports;
using SynchroStudio.Synchro.Presentation.Forms.Html;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.Path.Dtos;
using SynchroStudioCore.Models.Reports.Enums;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro.Models.HCM;
using SynchroStudioCore.Synchro.Models.HCM.HCM2010;
using SynchroStudioCore.Synchro.Models.HCM.HCM2010.Pointers;
using SynchroStudioCore.Synchro.Models.HCM.HCM2010.Structs;
using SynchroStudioCore.Synchro.Models.HCM.HCM6th;
using SynchroStudioCore.Synchro.Models.HCM.HCM6th.Pointers;
using SynchroStudioCore.Synchro.Models.HCM.HCM7th;

using SynchroStudioCore.Synchro.Constants;
using SynchroStudio.Synchro.Interfaces;

namespace SynchroStudio.Synchro
{
    public partial class SynReportWriter : ISynReportWriter
    {
        #region Methods

        /// <summary>
        /// Treats any non-empty string as a message. It writes the message as a single headerless
        /// row and renders it at once, then returns true so the caller knows the message was drawn.
        /// An empty string draws nothing and returns false.
        /// </summary>
        private bool IsRoundaboutInvalid(string roundaboutResult)
        {
            if (roundaboutResult != String.Empty)
            {
                // The header is turned off before the row is added so the message appears alone,
                // not under column titles.
                FReportImage.NoColumnHeader();
                FReportImage.AddRowString(roundaboutResult);
                FReportImage.Render(FPrintContext, FReportInfo);
                return true;
            }
            return false;
        }

        /// <summary>
        /// A node counts as in scope in two cases: the report covers all nodes in the project, or
        /// its id appears in FReportInfo.NodesInScope.
        /// </summary>
        private bool IsNodeInScope(int nodeId)
        {
            // The all-nodes case returns before the list lookup, so NodesInScope is not consulted
            // for that scope type.
            if (FReportInfo.ScopeType == ReportScopeType.AllNodesInProject)
            {
                return true;
            }

            if (FReportInfo.NodesInScope.Contains(nodeId))
            {
                return true;
            }

            return false;
        }

        #endregion Methods

        #region Fields

        /// <summary>
        /// One bitmap shared by every writer instance because it is static. It is 96 DPI Pbgra32,
        /// and its size comes from SynConstants.PIC_WIDTH and PIC_HEIGHT.
        /// </summary>
        public static readonly RenderTargetBitmap ArrowRenderBitmap =
            new RenderTargetBitmap(SynConstants.PIC_WIDTH, SynConstants.PIC_HEIGHT, 96d, 96d, System.Windows.Media.PixelFormats.Pbgra32);

        /// <summary>
        /// Indexed by a zero-based option from 0 to 2. Any other index throws
        /// ArgumentOutOfRangeException, because the backing object is a List.
        /// </summary>
        public static readonly IReadOnlyList<ReportRowGroupType> HCM2010RowGroupByMovementIndex = new List<ReportRowGroupType>()
        {
            ReportRowGroupType.HCM2010_LEFT_TURNS_AND_RIGHT_TURNS_MOVEMENT_TYPE,
            ReportRowGroupType.HCM2010_LEFT_TURNS_AND_RIGHT_TURNS_MOVEMENT_TYPE_WITH_UPSTREAM_AND_DOWNSTREAM_TURN_BAYS,
            ReportRowGroupType.HCM2010_LEFT_TURNS_AND_RIGHT_TURNS_MOVEMENT_TYPE_LIMITED_TO_LANE_GROUP_WITH_UPSTREAM_AND_DOWNSTREAM_TURN_BAYS
        };

        /// <summary>
        /// Two-level table read as [outer][inner], each index from 0 to 2. For example, [2][1]
        /// picks the thru-opportunities group limited to the lane group.
        /// </summary>
        public static readonly IReadOnlyList<IReadOnlyList<ReportRowGroupType>> HCM2010RowGroupByLaneGroupIndex = new List<IReadOnlyList<ReportRowGroupType>>()
        {
            new List<ReportRowGroupType>()
            {
                // The middle row repeats one value three times, so for outer index 1 the inner
                // index does not change the result.
                ReportRowGroupType.HCM2010_LEFT_TURNS_AND_RIGHT_TURNS_LANE_GROUPS,
                ReportRowGroupType.HCM2010_LEFT_TURNS_AND_RIGHT_TURNS_LANE_GROUPS_WITH_UPSTREAM_AND_DOWNSTREAM_TURN_BAYS,
                ReportRowGroupType.HCM2010_LEFT_TURNS_AND_RIGHT_TURNS_LANE_GROUPS_WITH_UPSTREAM_AND_DOWNSTREAM_TURN_BAYS_LIMITED_TO_LANE_GROUP
            },
            new List<ReportRowGroupType>()
            {
                ReportRowGroupType.HCM2010_ALL_MOVEMENT_TYPES,
                ReportRowGroupType.HCM2010_ALL_MOVEMENT_TYPES,
                ReportRowGroupType.HCM2010_ALL_MOVEMENT_TYPES
            },
            new List<ReportRowGroupType>()
            {
                ReportRowGroupType.HCM2010_THRU_MOVEMENT_TYPE_OPPORTUNITIES,
                ReportRowGroupType.HCM2010_THRU_MOVEMENT_TYPE_OPPORTUNITIES_WITH_UPSTREAM_AND_DOWNSTREAM_TURN_BAYS_LIMITED_TO_LANE_GROUP,
                ReportRowGroupType.HCM2010_THRU_MOVEMENT_TYPE_OPPORTUNITIES_WITH_UPSTREAM_AND_DOWNSTREAM_TURN_BAYS_ACCOUNTING_FOR_EXCLUSIVE_TURN_LANES
            }
        };

        /// <summary>
        /// Same layout and index range as the HCM2010 movement table, but with HCM 6th values.
        /// </summary>
        public static readonly IReadOnlyList<ReportRowGroupType> HCM6thRowGroupByMovementIndex = new List<ReportRowGroupType>()
        {
            ReportRowGroupType.HCM6TH_LEFT_TURNS_AND_RIGHT_TURNS_MOVEMENT_TYPE,
            ReportRowGroupType.HCM6TH_LEFT_TURNS_AND_RIGHT_TURNS_MOVEMENT_TYPE_WITH_UPSTREAM_AND_DOWNSTREAM_TURN_BAYS,
            ReportRowGroupType.HCM6TH_LEFT_TURNS_AND_RIGHT_TURNS_MOVEMENT_TYPE_LIMITED_TO_LANE_GROUP_WITH_UPSTREAM_AND_DOWNSTREAM_TURN_BAYS
        };

        /// <summary>
        /// Same [outer][inner] layout as the HCM2010 lane-group table. The middle row again gives
        /// the same value for every inner index.
        /// </summary>
        public static readonly IReadOnlyList<IReadOnlyList<ReportRowGroupType>> HCM6thRowGroupByLaneGroupIndex = new List<IReadOnlyList<ReportRowGroupType>>()
        {
            new List<ReportRowGroupType>()
            {
                ReportRowGroupType.HCM6TH_LEFT_TURNS_AND_RIGHT_TURNS_LANE_GROUPS,
                ReportRowGroupType.HCM6TH_LEFT_TURNS_AND_RIGHT_TURNS_LANE_GROUPS_WITH_UPSTREAM_AND_DOWNSTREAM_TURN_BAYS,
                ReportRowGroupType.HCM6TH_LEFT_TURNS_AND_RIGHT_TURNS_LANE_GROUPS_WITH_UPSTREAM_AND_DOWNSTREAM_TURN_BAYS_LIMITED_TO_LANE_GROUP
            },
            new List<ReportRowGroupType>()
            {
                ReportRowGroupType.HCM6TH_ALL_MOVEMENT_TYPES,
                ReportRowGroupType.HCM6TH_ALL_MOVEMENT_TYPES,
                ReportRowGroupType.HCM6TH_ALL_MOVEMENT_TYPES
            },
            new List<ReportRowGroupType>()
            {
                ReportRowGroupType.HCM6TH_THRU_MOVEMENT_TYPE_OPPORTUNITIES,
                ReportRowGroupType.HCM6TH_THRU_MOVEMENT_TYPE_OPPORTUNITIES_WITH_UPSTREAM_AND_DOWNSTREAM_TURN_BAYS_LIMITED_TO_LANE_GROUP,
                ReportRowGroupType.HCM6TH_THRU_MOVEMENT_TYPE_OPPORTUNITIES_WITH_UPSTREAM_AND_DOWNSTREAM_TURN_BAYS_ACCOUNTING_FOR_EXCLUSIVE_TURN_LANES
            }
        };

        /// <summary>
        /// Same layout and index range as the other movement tables, but with HCM 7th values.
        /// </summary>
        public static readonly IReadOnlyList<ReportRowGroupType> HCM7thRowGroupByMovementIndex = new List<ReportRowGroupType>()
        {
            ReportRowGroupType.HCM7TH_LEFT_TURNS_AND_RIGHT_TURNS_MOVEMENT_TYPE,
            ReportRowGroupType.HCM7TH_LEFT_TURNS_AND_RIGHT_TURNS_MOVEMENT_TYPE_WITH_UPSTREAM_AND_DOWNSTREAM_TURN_BAYS,
            ReportRowGroupType.HCM7TH_LEFT_TURNS_AND_RIGHT_TURNS_MOVEMENT_TYPE_LIMITED_TO_LANE_GROUP_WITH_UPSTREAM_AND_DOWNSTREAM_TURN_BAYS
        };

        /// <summary>
        /// Same [outer][inner] layout as the other lane-group tables. Here too, the middle row
        /// ignores the inner index.
        /// </summary>
        public static readonly IReadOnlyList<IReadOnlyList<ReportRowGroupType>> HCM7thRowGroupByLaneGroupIndex = new List<IReadOnlyList<ReportRowGroupType>>()
        {
            new List<ReportRowGroupType>()
            {
                ReportRowGroupType.HCM7TH_LEFT_TURNS_AND_RIGHT_TURNS_LANE_GROUPS,
                ReportRowGroupType.HCM7TH_LEFT_TURNS_AND_RIGHT_TURNS_LANE_GROUPS_WITH_UPSTREAM_AND_DOWNSTREAM_TURN_BAYS,
                ReportRowGroupType.HCM7TH_LEFT_TURNS_AND_RIGHT_TURNS_LANE_GROUPS_WITH_UPSTREAM_AND_DOWNSTREAM_TURN_BAYS_LIMITED_TO_LANE_GROUP
            },
            new List<ReportRowGroupType>()
            {
                ReportRowGroupType.HCM7TH_ALL_MOVEMENT_TYPES,
                ReportRowGroupType.HCM7TH_ALL_MOVEMENT_TYPES,
                ReportRowGroupType.HCM7TH_ALL_MOVEMENT_TYPES
            },
            new List<ReportRowGroupType>()
            {
                ReportRowGroupType.HCM7TH_THRU_MOVEMENT_TYPE_OPPORTUNITIES,
                ReportRowGroupType.HCM7TH_THRU_MOVEMENT_TYPE_OPPORTUNITIES_WITH_UPSTREAM_AND_DOWNSTREAM_TURN_BAYS_LIMITED_TO_LANE_GROUP,
                ReportRowGroupType.HCM7TH_THRU_MOVEMENT_TYPE_OPPORTUNITIES_WITH_UPSTREAM_AND_DOWNSTREAM_TURN_BAYS_ACCOUNTING_FOR_EXCLUSIVE_TURN_LANES
            }
        };

        #endregion Fields
    }

    #region Helper Methods

    public partial class SynReportWriter
    {
        /// <summary>
        /// Rounds half up to the given number of decimals by scaling, adding 0.5, truncating to
        /// int, and dividing back. For example, 3.456 at 2 decimals: 345.6 + 0.5 = 346.1, truncated
        /// to 346, result 3.46. Value is only read, never assigned.
        /// </summary>
        private double DoRounder(ref double Value, int Decimals)
        {
            int i = 0;
            double Divid = 0;

            Divid = 1d;
            // Cases 0 and 1 set the scale directly, and every other count is built by repeated
            // multiplication. A negative count skips the loop and keeps the scale at 1.
            switch (Decimals)
            {
                case 0:
                    Divid = 1;
                    break;

                case 1:
                    Divid = 10;
                    break;

                default:
                    for (i = 1; i <= Decimals; i++)
                    {
                        Divid = Divid * 10d;
                    }
                    break;
            }

            // The int cast truncates toward zero, so a negative input rounds toward zero too. For
            // example, -1.26 at 1 decimal: -12.6 + 0.5 = -12.1, truncated to -12, result -1.2.
            return (int)(Value * Divid + 0.5d) / Divid;
        }

        /// <summary>
        /// Uses the same steps as DoRounder, so both methods give the same result for the same
        /// input. For example, 2.35 at 1 decimal: 23.5 + 0.5 = 24.0, which gives 2.4.
        /// </summary>
        private double DoHCM6thRounder(ref double Value, int Decimals)
        {
            int i = 0;
            double Divid = 0;

            Divid = 1d;
            switch (Decimals)
            {
                case 0:
                    Divid = 1;
                    break;

                case 1:
                    Divid = 10;
                    break;

                default:
                    for (i = 1; i <= Decimals; i++)
                    {
                        Divid = Divid * 10d;
                    }
                    break;
            }

            return (int)(Value * Divid + 0.5d) / Divid;
        }

        /// <summary>
        /// Formats a capacity cell. -2 gives "~" and -1 gives "-"; both return early, so they never
        /// get the platoon prefix. Any other value is rounded half away from zero. A "~ " prefix
        /// marks a capacity below the flow rate, and a "*" prefix marks a fully platooned
        /// conflicting volume. The ref flag is only ever set to true, never cleared, so it builds
        /// up across calls.
        /// </summary>
        private string GetCapacity(double inputCapacity, double inputFlowRate, bool isAllConflictingVolumeInPlatoon, ref bool GetCapacity_bAnyNotesApplicable)
        {
            string Result = string.Empty;

            Result = string.Empty;
            if (inputCapacity == -2)
            {
                GetCapacity_bAnyNotesApplicable = true;
                Result = "~";
                return Result;
            }

            if (inputCapacity == -1)
            {
                Result = "-";
                return Result;
            }

            // A zero capacity is printed plainly, even if the flow rate is higher, because this
            // branch is checked before the comparison.
            if (inputCapacity == 0)
            {
                Result = Convert.ToString(Math.Round(inputCapacity, MidpointRounding.AwayFromZero));
            }
            else if (inputCapacity < inputFlowRate)
            {
                // Example: capacity 449.5 with flow rate 500 gives "~ 450". If the platoon flag is
                // also set, the cell becomes "*~ 450".
                Result = "~ " + Convert.ToString(Math.Round(inputCapacity, MidpointRounding.AwayFromZero));
                GetCapacity_bAnyNotesApplicable = true;
            }
            else
            {
                Result = Convert.ToString(Math.Round(inputCapacity, MidpointRounding.AwayFromZero));
            }

            if (isAllConflictingVolumeInPlatoon && Result != string.Empty)
            {
                Result = "*" + Result;
                GetCapacity_bAnyNotesApplicable = true;
            }

            return Result;
        }

        /// <summary>
        /// Formats an approach delay. -2 gives "~" and sets the note flag, and -1 gives an empty
        /// cell. Other values are printed as-is with no rounding. Values above 300 get a "$ "
        /// prefix, so 312.4 becomes "$ 312.4", while exactly 300 gets no prefix.
        /// </summary>
        private string GetApproachControlDelay(double currentApproachControlDelay, ref bool GetApproachControlDelay_bAnyNotesApplicable)
        {
            string Result = string.Empty;

            Result = string.Empty;
            if (currentApproachControlDelay == -2)
            {
                Result = "~";
                GetApproachControlDelay_bAnyNotesApplicable = true;
                return Result;
            }
            else if (currentApproachControlDelay == -1)
            {
                Result = string.Empty;
                return Result;
            }

            if (currentApproachControlDelay > 300)
            {
                Result = "$ ";
                GetApproachControlDelay_bAnyNotesApplicable = true;
            }

            // Convert.ToString on a double follows the current culture, so the decimal separator
            // can change with locale.
            Result += Convert.ToString(currentApproachControlDelay);

            return Result;
        }

        /// <summary>
        /// Returns an empty string when the node can run a two-way-stop analysis, and otherwise a
        /// message explaining why not. The ref pointer is filled by InitializeIntersectionData and
        /// CallTwoWayStopDLL. A later read through the same pointer, as in
        /// DoHCM2010GetIntersectionDelay, sees the values produced here.
        /// </summary>
        private string DoHCM2010IsCurrentNodeTwoWayCompliant(CoreIntersection currentNode, ref HCM2010_InStructPtrTWSC DoHCM2010IsCurrentNodeTwoWayCompliant_hcmInPtrTWSC)
        {
            string Result = string.Empty;
            HCM2010_AWSCSupport awscSupport = new HCM2010_AWSCSupport();
            int dataCount = 0;

            Result = string.Empty;
            // Checks run in order: a node that is not CoreUnsig is treated as signalized, then
            // all-way stop is ruled out. Only after both checks is data gathered.
            if (!(currentNode is CoreUnsig))
            {
                Result = "Two Way Analysis cannot be performed on Signalized Intersection.";
            }
            else if (awscSupport.IsCurrentIntersectionAllWayStop(currentNode))
            {
                Result = "Two Way Analysis cannot be performed on an All Way Stop Intersection.";
            }
            else
            {
                dataCount = HCM2010_TWSCSupport.InitializeIntersectionData(currentNode, ref DoHCM2010IsCurrentNodeTwoWayCompliant_hcmInPtrTWSC);
                // A data count of zero or less skips the analysis call and returns the no-input
                // message.
                if (dataCount > 0)
                {
                    // A return code of 1 makes the method return the text from the structure's
                    // errorMessage. Any other code leaves the result empty, which means compliant.
                    if (HCM2010_TWSCSupport.CallTwoWayStopDLL(currentNode, ref DoHCM2010IsCurrentNodeTwoWayCompliant_hcmInPtrTWSC, dataCount) == 1)
                    {
                        Result = DelphiFunctions.SbyteArrayToString(DoHCM2010IsCurrentNodeTwoWayCompliant_hcmInPtrTWSC.Value.errorMessage);
                    }
                }
                else
                {
                    Result = "No input data to perform Two Way Analysis";
                }
            }

            return Result;
        }

        /// <summary>
        /// Only column 0 gets the intersection delay. Every other column is empty, so the value
        /// shows once per row. A delay of -1 prints "-". This relies on the structure already
        /// filled by the compliance check.
        /// </summary>
        private string DoHCM2010GetIntersectionDelay(int col, HCM2010_InStructPtrTWSC DoHCM2010GetIntersectionDelay_hcmInPtrTWSC)
        {
            string Result = string.Empty;

            if (col == 0)
            {
                if (DoHCM2010GetIntersectionDelay_hcmInPtrTWSC.Value.IntersectionInformation.controlDelay_intersection == -1)
                {
                    Result = "-";
                }
                else
                {
                    Result = Convert.ToString(DoHCM2010GetIntersectionDelay_hcmInPtrTWSC.Value.IntersectionInformation.controlDelay_intersection);
                }
            }
            else
            {
                Result = String.Empty;
            }
            return Result;
        }

        /// <summary>
        /// Follows the same order and messages as the HCM2010 check but with HCM 6th types, and it
        /// calls the all-way-stop test statically. An empty return means the node passed, and the
        /// ref pointer then holds the analysis output.
        /// </summary>
        private string DoHCM6thIsCurrentNodeTwoWayCompliant(CoreIntersection currentNode, ref HCM6th_InStructPtrTWSC DoHCM6thIsCurrentNodeTwoWayCompliant_hcmInPtrTWSC)
        {
            int dataCount = 0;
            string Result = string.Empty;

            if (!(currentNode is CoreUnsig))
            {
                Result = "Two Way Analysis cannot be performed on Signalized Intersection.";
            }
            else if (HCM6th_AWSCSupport.IsCurrentIntersectionAllWayStop(currentNode))
            {
                Result = "Two Way Analysis cannot be performed on an All Way Stop Intersection.";
            }
            else
            {
                dataCount = HCM6th_TWSCSupport.InitializeIntersectionData(currentNode, ref DoHCM6thIsCurrentNodeTwoWayCompliant_hcmInPtrTWSC);
                if (dataCount > 0)
                {
                    // As in the 2010 check, only a return code of 1 is treated as an error
                    // carrying a message.
                    if (HCM6th_TWSCSupport.CallTwoWayStopDLL(currentNode, ref DoHCM6thIsCurrentNodeTwoWayCompliant_hcmInPtrTWSC, dataCount) == 1)
                    {
                        Result = DelphiFunctions.SbyteArrayToString(DoHCM6thIsCurrentNodeTwoWayCompliant_hcmInPtrTWSC.Value.errorMessage);
                    }
                }
                else
                {
                    Result = "No input data to perform Two Way Analysis";
                }
            }

            return Result;
        }

        /// <summary>
        /// HCM 6th version of the delay getter. Column 0 shows controlDelay_intersection, or "-"
        /// for -1, and every other column is empty. The pointer is passed by ref but only read.
        /// </summary>
        private string DoHCM6thGetIntersectionDelay(int col, ref HCM6th_InStructPtrTWSC DoHCM6thGetIntersectionDelay_hcmInPtrTWSC)
        {
            string Result = string.Empty;

            if (col == 0)
            {
                if (DoHCM6thGetIntersectionDelay_hcmInPtrTWSC.Value.IntersectionInformation.controlDelay_intersection == -1)
                {
                    Result = "-";
                }
                else
                {
                    Result = Convert.ToString(DoHCM6thGetIntersectionDelay_hcmInPtrTWSC.Value.IntersectionInformation.controlDelay_intersection);
                }
            }
            else
            {
                Result = String.Empty;
            }
            return Result;
        }

        /// <summary>
        /// Returns "-" unless a lane group exists and dir is the rightmost direction of approach d,
        /// so only one column per approach shows channelization. Codes 0 to 4 map to None, Yield,
        /// Free, Stop and Signal. Any other code stays "-".
        /// </summary>
        private string DoGetRightChannelization(CoreIntersection DoGetRightChannelization_node, CoreApproach currentApproach, SynLaneGroup DoGetRightChannelization_lngrp, int DoGetRightChannelization_d, DirectionEnum dir)
        {
            string Result = string.Empty;
            CoreNode DoGetRightChannelization_Node = null;
            int d = 0;

            Result = "-";

            DoGetRightChannelization_Node = DoGetRightChannelization_node;

            if (DoGetRightChannelization_lngrp != null && DoGetRightChannelization_Node.mApproachs[DoGetRightChannelization_d].FindRightestDirection() == dir)
            {
                // The Free override tests mRightChannelType on currentApproach, while the code
                // mapping below reads it from mApproachs[d]. This branch applies only to an
                // unsignalized two-way node whose code is above RT_CHANNELIZED_FREE.
                if (DoGetRightChannelization_Node is CoreUnsig && DoGetRightChannelization_Node.nodeScenario.mUnsigNodeType == ControlTypeEnum.UnsignalizedTwoWay && currentApproach.mRightChannelType > Convert.ToByte(GrapHelpUnitUnit.RT_CHANNELIZED_FREE))
                {
                    Result = "Free";
                }
                else
                {
                    d = DoGetRightChannelization_Node.mApproachs[DoGetRightChannelization_d].mRightChannelType;
                    if (d == 0)
                    {
                        Result = "None";
                    }
                    else if (d == 1)
                    {
                        Result = "Yield";
                    }
                    else if (d == 2)
                    {
                        Result = "Free";
                    }
                    else if (d == 3)
                    {
                        Result = "Stop";
                    }
                    else if (d == 4)
                    {
                        Result = "Signal";
                    }
                }
            }
            return Result;
        }

        /// <summary>
        /// Rounds the future adjusted flow rate half away from zero, so 12.5 gives "13". A null
        /// lane group gives "-".
        /// </summary>
        private string DoGetMovementFlowRate(SynLaneGroup currentLaneGroup)
        {
            string Result = string.Empty;

            Result = "-";
            if (currentLaneGroup != null)
            {
                Result = Convert.ToString(Math.Round(Convert.ToDouble(SynTIAIntegrationDMUnit.GetFutureAdjustedFlowRate(currentLaneGroup)), MidpointRounding.AwayFromZero));
            }
            return Result;
        }

        /// <summary>
        /// The grade appears only in the approach's prime direction column. Every other direction
        /// gets "-", so the value is not repeated across columns.
        /// </summary>
        private string DoGetGrade(DirectionEnum dir, CoreApproach currentApproach)
        {
            string Result = string.Empty;

            Result = "-";
            if (dir == currentApproach.FindPrimeDirection())
            {
                Result = Convert.ToString(currentApproach.mGrade);
            }
            return Result;
        }

        /// <summary>
        /// The cast requires the lane group to be a CoreLaneGroup; any other subtype throws
        /// InvalidCastException. A null lane group gives "-".
        /// </summary>
        private string GetHeavyVehiclesFactor(SynLaneGroup currentLaneGroup)
        {
            string Result = string.Empty;

            Result = "-";
            if (currentLaneGroup != null)
            {
                Result = Convert.ToString(((CoreLaneGroup)currentLaneGroup).laneGroupScenario.mHeavyVehicles);
            }
            return Result;
        }

        /// <summary>
        /// Uses the same null and cast rules as GetHeavyVehiclesFactor, but reads mPeakHourFactor.
        /// </summary>
        private string GetPeakHourFactor(SynLaneGroup currentLaneGroup)
        {
            string Result = string.Empty;

            Result = "-";
            if (currentLaneGroup != null)
            {
                Result = Convert.ToString(((CoreLaneGroup)currentLaneGroup).laneGroupScenario.mPeakHourFactor);
            }
            return Result;
        }

        /// <summary>
        /// Finds the analysis record for this approach and shows its median storage count only in
        /// the prime direction column; other columns get "-". The lookup runs even for non-prime
        /// columns, but its result is then unused.
        /// </summary>
        private string DoGetMedianNumberOfVehiclesInStorage(DirectionEnum dir, CoreApproach DoHCM2010GetMedianNumberOfVehiclesInStorage_apprch, HCM2010_InStructPtrTWSC DoHCM2010GetMedianNumberOfVehiclesInStorage_hcmInPtrTWSC)
        {
            string Result = string.Empty;
            HCM2010_ApproachInformationT approchInfo = new HCM2010_ApproachInformationT();

            // The local lookup scans labels 1 to 9 but acts only on the pass where i equals appID.
            // It then compares that label with the record names of major 1, major 2, minor 1 and
            // minor 2 in that order, and the first match wins.
            var DoHCM2010GetCurrentApproach = new DoRunReport_DoHCM2010GetCurrentApproach((HCM2010_InStructPtrTWSC DoHCM2010GetCurrentApproach_hcmInPtrTWSC, int appID) =>
            {
                HCM2010_ApproachInformationT currentApproachInfo = new HCM2010_ApproachInformationT();
                int i = 0;
                string temp = string.Empty;

                // The loop reads APPROACH_WORLD_POINT_LABELS[0..8], so that array needs at least
                // nine entries.
                for (i = 1; i <= 9; i++)
                {
                    temp = GrapHelpUnitUnit.APPROACH_WORLD_POINT_LABELS[i - 1];
                    if (DoHCM2010GetCurrentApproach_hcmInPtrTWSC != null && appID == i)
                    {
                        if (DelphiFunctions.SbyteArrayToString(DoHCM2010GetCurrentApproach_hcmInPtrTWSC.Value.IntersectionInformation.majorApproach1.recordName) == temp)
                        {
                            currentApproachInfo = DoHCM2010GetCurrentApproach_hcmInPtrTWSC.Value.IntersectionInformation.majorApproach1;
                            return currentApproachInfo;
                        }
                        else if (DelphiFunctions.SbyteArrayToString(DoHCM2010GetCurrentApproach_hcmInPtrTWSC.Value.IntersectionInformation.majorApproach2.recordName) == temp)
                        {
                            currentApproachInfo = DoHCM2010GetCurrentApproach_hcmInPtrTWSC.Value.IntersectionInformation.majorApproach2;
                            return currentApproachInfo;
                        }
                        else if (DelphiFunctions.SbyteArrayToString(DoHCM2010GetCurrentApproach_hcmInPtrTWSC.Value.IntersectionInformation.minorApproach1.recordName) == temp)
                        {
                            currentApproachInfo = DoHCM2010GetCurrentApproach_hcmInPtrTWSC.Value.IntersectionInformation.minorApproach1;
                            return currentApproachInfo;
                        }
                        else if (DelphiFunctions.SbyteArrayToString(DoHCM2010GetCurrentApproach_hcmInPtrTWSC.Value.IntersectionInformation.minorApproach2.recordName) == temp)
                        {
                            currentApproachInfo = DoHCM2010GetCurrentApproach_hcmInPtrTWSC.Value.IntersectionInformation.minorApproach2;
                            return currentApproachInfo;
                        }
                    }
                }

                // A null pointer, an appID outside 1 to 9, or a label that matches no record all
                // return a freshly constructed record.
                return currentApproachInfo;
            }
            );

            Result = "-";

            approchInfo = DoHCM2010GetCurrentApproach(DoHCM2010GetMedianNumberOfVehiclesInStorage_hcmInPtrTWSC, DoHCM2010GetMedianNumberOfVehiclesInStorage_apprch.mApproachId);
            if (dir == DoHCM2010GetMedianNumberOfVehiclesInStorage_apprch.FindPrimeDirection())
            {
                Result = Convert.ToString(approchInfo.numberOfVehiclesInMedianStorage);
            }
            return Result;
        }

        /// <summary>
        /// Derives a speed from distance over time with one conversion for metric and another for
        /// imperial, then maps it to a class from 1 to 4. Speeds 0 to 29 give class 4, 30 to 35
        /// give class 3, and 36 to 45 give class 2. Anything else, including a negative speed,
        /// gives class 1.
        /// </summary>
        private int DoFindClass(int DoFindClass_dist, int DoFindClass_time, int DoFindClass_segs, bool bMet)
        {
            int Result = 0;
            int DoFindClass_pd = 0;

            // Zero time returns a speed of 0, which avoids dividing by zero and yields class 4.
            if (DoFindClass_time == 0)
            {
                DoFindClass_pd = 0;
            }
            else if (bMet)
            {
                // Example: dist 10000 and time 1000 give 10 × 36000 / 10000 / 1.6 = 22.5, which
                // rounds away from zero to 23, so the class is 4.
                DoFindClass_pd = Convert.ToInt32(Math.Round(DoFindClass_dist / (double)DoFindClass_time * 36000d / 10000d / 1.6d, MidpointRounding.AwayFromZero));
            }
            else
            {
                // Example: dist 5280 and time 600 give 8.8 × 36000 / 5280 = 60, so the class is 1.
                DoFindClass_pd = Convert.ToInt32(Math.Round(DoFindClass_dist / (double)DoFindClass_time * 36000d / 5280d, MidpointRounding.AwayFromZero));
            }

            // Zero segments are treated as one, so the per-segment distance below cannot divide by
            // zero.
            if (DoFindClass_segs == 0)
            {
                DoFindClass_segs = 1;
            }

            switch (DoFindClass_pd)
            {
                case int n when n >= 0 && n <= 29:
                    Result = 4;
                    break;

                // In the 30 to 35 band, a short average segment drops the class to 4. The average
                // uses integer division, so dist 1999 over 1 segment is below the metric limit of
                // 2000.
                case int n when n >= 30 && n <= 35:
                    Result = 3;
                    if (bMet)
                    {
                        if (DoFindClass_dist / DoFindClass_segs < 2000)
                        {
                            Result = 4;
                        }
                    }
                    else
                    {
                        if (DoFindClass_dist / DoFindClass_segs < 660)
                        {
                            Result = 4;
                        }
                    }
                    break;

                case int n when n >= 36 && n <= 45:
                    Result = 2;
                    break;

                default:
                    Result = 1;
                    break;
            }

            return Result;
        }

        #endregion Helper Methods
    }
}
