/*
 * Builds the HCM 7th edition bicycle and pedestrian report pages for one signalized intersection.
 * Each method first checks that the network node is signalized and runs the matching calculation
 * object. It then writes a first column of row labels into the shared report image and fills one
 * data column per approach chosen by DoReportSetupColumns. The values in each column are added in
 * exactly the same order as the labels, so rows line up only by position. The finished image is
 * rendered into the print context.
 */
using System;
using SynchroStudio.Models.V12.Core;

namespace SynReportUnit
{
	public partial class TReportWriter : IDisposable
	{
		private sealed partial class lt
		{
			/// <summary>
			/// Produces the bicycle page from the per-approach bicycle lane results. Row i of every
			/// data column belongs to label i, so adding, removing or reordering a row means
			/// changing the label list and the loop together.
			/// </summary>
			internal void DoCreateReportHCM7thBicycle(TCIntersection node)
			{
				SignalUnit.TSignalized tsignalized = null;
				int num = 0;
				int num2 = 0;
				string text = string.Empty;
				int num3 = 0;
				HCM7thBicycle.SIM_HCM7thBicycle sim_HCM7thBicycle = new HCM7thBicycle.SIM_HCM7thBicycle();
				HCM7thBicycle.HCM7th_SIM_BicycleLane hcm7th_SIM_BicycleLane;
				// Clearing comes before any early return, so an intersection that fails a check
				// leaves an empty image and is never rendered.
				this.bhn.FReportImage.clear();
				// Non-signalized nodes get no bicycle report and no error.
				if (!(NetManagerUnit.NetManagerUnitUnit.gNetManager.mNodes[node.mNodeId] is SignalUnit.TSignalized))
				{
					return;
				}
				tsignalized = (SignalUnit.TSignalized)NetManagerUnit.NetManagerUnitUnit.gNetManager.mNodes[node.mNodeId];
				sim_HCM7thBicycle = new HCM7thBicycle.SIM_HCM7thBicycle();
				// Parameters must be read successfully before the calculation runs; a false result
				// from either step ends the method quietly without rendering.
				if (!sim_HCM7thBicycle.ReadBikeParameters(tsignalized))
				{
					return;
				}
				if (!sim_HCM7thBicycle.CalculateHCM7thBicycle(tsignalized))
				{
					return;
				}
				this.bhn.FPrintContext.SetTitle2(this.oCNode.GetIntNameEx(true));
				// The unit suffix and the precision argument passed with width values depend on
				// the network's unit system: metric gives " (m)" and 2, imperial gives " (ft)" and
				// 1.
				if (NetManagerUnit.NetManagerUnitUnit.gNetManager.NetIsMetric())
				{
					text = " (m)";
					num3 = 2;
				}
				else
				{
					text = " (ft)";
					num3 = 1;
				}
				this.bhn.FReportImage.title = string.Empty;
				this.bhn.FPrintContext.SetTitle("HCM 7th Signals-Bicycles");
				// These calls build the first column of labels. SetSectionBottom and
				// FinishFirstColumn close it before any data column starts.
				this.bhn.FReportImage.AddRowString("Approach");
				this.bhn.FReportImage.AddRowString("Bicycle Flow Rate (bike/h)");
				this.bhn.FReportImage.AddRowString("Total Flow Rate (veh/h)");
				this.bhn.FReportImage.AddRowString("Effct. Green for Bike (s)");
				this.bhn.FReportImage.AddRowString("Cross Street Width" + text);
				this.bhn.FReportImage.AddRowString("Through Lanes Number");
				this.bhn.FReportImage.AddRowString("Through Lane Width" + text);
				this.bhn.FReportImage.AddRowString("Bicycle Lane Width" + text);
				this.bhn.FReportImage.AddRowString("Striped Parking Lane Width" + text);
				this.bhn.FReportImage.AddRowString("Paved Shoulder Width" + text);
				this.bhn.FReportImage.AddRowString("Curb Is Present?");
				this.bhn.FReportImage.AddRowString("On Street Parking?");
				this.bhn.FReportImage.AddRowString("Bicycle Lane Capacity (bike/h)");
				this.bhn.FReportImage.AddRowString("Bicycle Delay (s/bike)");
				this.bhn.FReportImage.AddRowString("Bicycle Compliance");
				this.bhn.FReportImage.AddRowString("Bicycle LOS Score");
				this.bhn.FReportImage.AddRowString("Bicycle LOS");
				this.bhn.FReportImage.SetSectionBottom();
				this.bhn.FReportImage.FinishFirstColumn();
				this.bhn.FReportImage.AddTabs6();
				// Column setup decides mReportImageColNum and fills mReportColumnAppId with one
				// approach id per column. The loop below reads both, so it has to run after this
				// call.
				this.bhn.DoReportSetupColumns(TReportType.rptHCM7thSignalizedBicycles, default(AdditionalClasses.SetOf<TReportOptionsEnum>), node);
				try
				{
					num2 = 0;
					// With zero columns the loop body never runs, and the page shows only the
					// label column.
					while (num2 <= this.bhn.FReportImage.mReportImageColNum - 1)
					{
						this.bhn.FReportImage.StartColumn();
						this.bhn.FReportImage.SetCurFirstRow();
						// The approach id indexes mBicycleLanes directly, but the label table is
						// read at id - 1. The ids are therefore 1-based for labels.
						num = this.bhn.FReportImage.mReportColumnAppId[num2];
						hcm7th_SIM_BicycleLane = sim_HCM7thBicycle.mBicycleLanes[num];
						this.bhn.FReportImage.AddRowString(GrapHelpUnit.GrapHelpUnitUnit.APPROACH_WORLD_POINT_LABELS[num - 1]);
						this.bhn.FReportImage.AddRowInteger(hcm7th_SIM_BicycleLane.mBicycleFlowRate, 0);
						this.bhn.FReportImage.AddRowInteger(hcm7th_SIM_BicycleLane.mVehTotalFlowRate, 0);
						// Each AddRowInteger call takes a value and a second argument. Counts and
						// flow rates pass 0, and this green time passes 1.
						this.bhn.FReportImage.AddRowInteger(hcm7th_SIM_BicycleLane.mBicycleEffGreenTime, 1);
						this.bhn.FReportImage.AddRowInteger(GrapHelpUnit.GrapHelpUnitUnit.OverridableToInt(hcm7th_SIM_BicycleLane.mCrossStreetWidth), num3);
						this.bhn.FReportImage.AddRowInteger(hcm7th_SIM_BicycleLane.mThroughLanesNumber, 0);
						this.bhn.FReportImage.AddRowInteger(hcm7th_SIM_BicycleLane.mThroughLaneWidth, num3);
						this.bhn.FReportImage.AddRowInteger(hcm7th_SIM_BicycleLane.mBicycleLaneWidth, num3);
						this.bhn.FReportImage.AddRowInteger(hcm7th_SIM_BicycleLane.mStripedParkingWidth, num3);
						this.bhn.FReportImage.AddRowInteger(hcm7th_SIM_BicycleLane.mPavedShoulderWidth, num3);
						// Boolean fields become Yes or No text rows so they stay aligned with
						// their labels.
						if (hcm7th_SIM_BicycleLane.mCurbIsPresent)
						{
							this.bhn.FReportImage.AddRowString("Yes");
						}
						else
						{
							this.bhn.FReportImage.AddRowString("No");
						}
						if (hcm7th_SIM_BicycleLane.mOnStreetParking)
						{
							this.bhn.FReportImage.AddRowString("Yes");
						}
						else
						{
							this.bhn.FReportImage.AddRowString("No");
						}
						this.bhn.FReportImage.AddRowInteger(hcm7th_SIM_BicycleLane.mBicycleLaneCapacity, 0);
						// Delay is scaled by 10 and rounded half away from zero before it is
						// passed with 1. For example, 8.26 s becomes 82.6, which rounds to 83. An
						// exact half such as 122.5 rounds to 123, where the default banker's
						// rounding would give 122.
						this.bhn.FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(hcm7th_SIM_BicycleLane.mBicycleDelay * 10f), MidpointRounding.AwayFromZero), 1);
						this.bhn.FReportImage.AddRowString(hcm7th_SIM_BicycleLane.mBicycleCompliance);
						// The LOS score follows the same pattern scaled by 100 and passed with 2.
						// For example, 3.456 becomes 345.6, which rounds to 346.
						this.bhn.FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(hcm7th_SIM_BicycleLane.mBicycleLOSScore * 100f), MidpointRounding.AwayFromZero), 2);
						this.bhn.FReportImage.AddRowString(hcm7th_SIM_BicycleLane.mBicycleLOS);
						num2++;
					}
				}
				catch (Exception ex)
				{
					// Any exception raised while filling columns is handed to the common exception
					// handler as critical, tagged with this method's name.
					CommonExceptionsUnit.CommonExceptionsUnitUnit.PrepareAndRaiseException(ex.Message, "TReportWriter.DoCreateReportHCM7thBicycle", CommonExceptionsUnit.TExceptionLevel.elCritical, "Main");
				}
				// Rendering happens after the try block, using the image built above with the
				// current print context and report info.
				this.bhn.FReportImage.Render(this.bhn.FPrintContext, this.bhn.FReportInfo);
				sim_HCM7thBicycle = null;
			}

			/// <summary>
			/// Produces the pedestrian page from the per-approach crosswalk results. Each
			/// crosswalk's right corner and its two waiting areas supply some of its rows. Unlike
			/// the bicycle page, only the calculation step can make the method stop early.
			/// </summary>
			internal void DoCreateReportHCM7thSignalizedPed(TCIntersection node)
			{
				SignalUnit.TSignalized tsignalized = null;
				int num = 0;
				int num2 = 0;
				string text = string.Empty;
				string text2 = string.Empty;
				string empty3 = string.Empty;
				int num3 = 0;
				HCM7thPed.SIM_HCM7thPed sim_HCM7thPed = new HCM7thPed.SIM_HCM7thPed();
				HCM7thPed.HCM7th_SIM_Crosswalk hcm7th_SIM_Crosswalk;
				HCM7thPed.HCM7th_SIM_CrosswalkWaitingArea hcm7th_SIM_CrosswalkWaitingArea;
				HCM7thPed.HCM7th_SIM_Corner hcm7th_SIM_Corner;
				// The image is cleared first, so a node that is not signalized or fails the
				// calculation leaves nothing rendered.
				this.bhn.FReportImage.clear();
				if (!(NetManagerUnit.NetManagerUnitUnit.gNetManager.mNodes[node.mNodeId] is SignalUnit.TSignalized))
				{
					return;
				}
				tsignalized = (SignalUnit.TSignalized)NetManagerUnit.NetManagerUnitUnit.gNetManager.mNodes[node.mNodeId];
				sim_HCM7thPed = new HCM7thPed.SIM_HCM7thPed();
				// A failed pedestrian calculation ends the method silently, after the intersection
				// check has passed.
				if (!sim_HCM7thPed.CalculateHCM7thPed(tsignalized))
				{
					return;
				}
				this.bhn.FPrintContext.SetTitle2(this.oCNode.GetIntNameEx(true));
				// Three unit labels are chosen here, for length, area and speed. The precision
				// argument for lengths is 2 when metric and 1 when imperial.
				if (NetManagerUnit.NetManagerUnitUnit.gNetManager.NetIsMetric())
				{
					text = "(m)";
					text2 = "(sq.m)";
					empty3 = "(km/h)";
					num3 = 2;
				}
				else
				{
					text = "(ft)";
					text2 = "(sq.ft)";
					empty3 = "(mph)";
					num3 = 1;
				}
				this.bhn.FReportImage.title = string.Empty;
				this.bhn.FPrintContext.SetTitle("HCM 7th Signals-Pedestrians");
				this.bhn.FReportImage.AddRowString("Approach");
				// Unit labels carry no leading space here; the concatenated label text supplies
				// it.
				this.bhn.FReportImage.AddRowString(string.Concat("Crosswalk Length ", text));
				this.bhn.FReportImage.AddRowString(string.Concat("Crosswalk Width ", text));
				this.bhn.FReportImage.AddRowString("Total Number of Lanes Crossed");
				this.bhn.FReportImage.AddRowString("Number of Right-Turn Islands");
				this.bhn.FReportImage.AddRowString("Type of Control");
				this.bhn.FReportImage.AddRowString("Corresponding Signal Phase");
				this.bhn.FReportImage.AddRowString("Effective Walk Time (s)");
				this.bhn.FReportImage.AddRowString(string.Concat("Right Corner Size A ", text));
				this.bhn.FReportImage.AddRowString(string.Concat("Right Corner Size B ", text));
				this.bhn.FReportImage.AddRowString(string.Concat("Right Corner Curb Radius ", text));
				this.bhn.FReportImage.AddRowString(string.Concat("Right Corner Total Area ", text2));
				this.bhn.FReportImage.AddRowString("Ped. Left-Right Flow Rate (p/h)");
				this.bhn.FReportImage.AddRowString("Ped. Right-Left Flow Rate (p/h)");
				this.bhn.FReportImage.AddRowString("Ped. R. Sidewalk Flow Rate (p/h)");
				this.bhn.FReportImage.AddRowString("Veh. Perm. L. Flow in Walk (v/h)");
				this.bhn.FReportImage.AddRowString("Veh. Perm. R. Flow in Walk (v/h)");
				this.bhn.FReportImage.AddRowString("Veh. RTOR Flow in Walk (v/h)");
				this.bhn.FReportImage.AddRowString(string.Concat("85th percentile speed ", empty3));
				this.bhn.FReportImage.AddRowString(string.Concat("Right Corner Area per Ped ", text2));
				this.bhn.FReportImage.AddRowString("Right Corner Quality of Service");
				this.bhn.FReportImage.AddRowString(string.Concat("Ped. Circulation Area ", text2));
				this.bhn.FReportImage.AddRowString("Crosswalk Circulation Code");
				this.bhn.FReportImage.AddRowString("Pedestrian Delay (s/p)");
				this.bhn.FReportImage.AddRowString("Pedestrian Compliance Code");
				this.bhn.FReportImage.AddRowString("Pedestrian Crosswalk Score");
				this.bhn.FReportImage.AddRowString("Pedestrian Crosswalk LOS");
				this.bhn.FReportImage.SetSectionBottom();
				this.bhn.FReportImage.FinishFirstColumn();
				this.bhn.FReportImage.AddTabs6();
				// Column setup must precede the loop because it provides both the column count and
				// the approach id per column.
				this.bhn.DoReportSetupColumns(TReportType.rptHCM7thSignalizedPedestrians, default(AdditionalClasses.SetOf<TReportOptionsEnum>), node);
				try
				{
					num2 = 0;
					while (num2 <= this.bhn.FReportImage.mReportImageColNum - 1)
					{
						this.bhn.FReportImage.StartColumn();
						this.bhn.FReportImage.SetCurFirstRow();
						// The approach id indexes mCrosswalks directly and the label table at id -
						// 1, matching the bicycle page.
						num = this.bhn.FReportImage.mReportColumnAppId[num2];
						hcm7th_SIM_Crosswalk = sim_HCM7thPed.mCrosswalks[num];
						this.bhn.FReportImage.AddRowString(GrapHelpUnit.GrapHelpUnitUnit.APPROACH_WORLD_POINT_LABELS[num - 1]);
						this.bhn.FReportImage.AddRowInteger(GrapHelpUnit.GrapHelpUnitUnit.OverridableToInt(hcm7th_SIM_Crosswalk.mCrosswalkLength), num3);
						this.bhn.FReportImage.AddRowInteger(hcm7th_SIM_Crosswalk.mCrosswalkWidth, num3);
						// Lanes crossed, like crosswalk length, cross street width, corner area
						// and the 85th percentile speed, goes through OverridableToInt rather than
						// being passed as stored.
						this.bhn.FReportImage.AddRowInteger(GrapHelpUnit.GrapHelpUnitUnit.OverridableToInt(hcm7th_SIM_Crosswalk.mCrossVehLanesNumber), 0);
						this.bhn.FReportImage.AddRowInteger(hcm7th_SIM_Crosswalk.mRTIslandsNumber, 0);
						// The control type is used as an index into a table of display strings, so
						// it must fall inside that table's range.
						this.bhn.FReportImage.AddRowString(HCM7thPed.HCM7thPedUnit.HCM7th_PED_CONTROL_STRINGS[hcm7th_SIM_Crosswalk.mCrosswalkControlType]);
						this.bhn.FReportImage.AddRowInteger(hcm7th_SIM_Crosswalk.mCrosswalkPhase, 0);
						this.bhn.FReportImage.AddRowInteger(hcm7th_SIM_Crosswalk.mEffectiveWalkTime, 1);
						// The right corner is cast to the concrete corner type to reach its size,
						// radius, area and sidewalk flow fields.
						hcm7th_SIM_Corner = (HCM7thPed.HCM7th_SIM_Corner)hcm7th_SIM_Crosswalk.mRightCorner;
						this.bhn.FReportImage.AddRowInteger(hcm7th_SIM_Corner.mCornerSizeA, num3);
						this.bhn.FReportImage.AddRowInteger(hcm7th_SIM_Corner.mCornerSizeB, num3);
						this.bhn.FReportImage.AddRowInteger(hcm7th_SIM_Corner.mCornerRadius, num3);
						// Corner area always passes 2, whatever the unit system.
						this.bhn.FReportImage.AddRowInteger(GrapHelpUnit.GrapHelpUnitUnit.OverridableToInt(hcm7th_SIM_Corner.mCornerArea), 2);
						// Waiting area 0 supplies the left-right pedestrian flow row and waiting
						// area 1 the right-left row. The crosswalk therefore needs at least two
						// waiting areas.
						hcm7th_SIM_CrosswalkWaitingArea = hcm7th_SIM_Crosswalk.mWaitingAreas[0];
						this.bhn.FReportImage.AddRowInteger(hcm7th_SIM_CrosswalkWaitingArea.mLeavingPedFlow, 0);
						hcm7th_SIM_CrosswalkWaitingArea = hcm7th_SIM_Crosswalk.mWaitingAreas[1];
						hcm7th_SIM_Corner = (HCM7thPed.HCM7th_SIM_Corner)hcm7th_SIM_Crosswalk.mRightCorner;
						this.bhn.FReportImage.AddRowInteger(hcm7th_SIM_CrosswalkWaitingArea.mLeavingPedFlow, 0);
						this.bhn.FReportImage.AddRowInteger(hcm7th_SIM_Corner.mSidewalkPedFlow, 0);
						this.bhn.FReportImage.AddRowInteger(hcm7th_SIM_Crosswalk.mWalkExitPermLTurnVehFlow, 0);
						this.bhn.FReportImage.AddRowInteger(hcm7th_SIM_Crosswalk.mWalkExitPermRTurnVehFlow, 0);
						this.bhn.FReportImage.AddRowInteger(hcm7th_SIM_Crosswalk.mWalkEnterRTORVehFlow, 0);
						this.bhn.FReportImage.AddRowInteger(GrapHelpUnit.GrapHelpUnitUnit.OverridableToInt(hcm7th_SIM_Crosswalk.mVeh85thPercentileSpeed), 0);
						// Area per pedestrian uses the corner's circulation value scaled by 10
						// with 1 as the second argument. For example, 35.67 becomes 356.7, which
						// rounds to 357.
						this.bhn.FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(hcm7th_SIM_Corner.mCornerCirculationAreaPerPed * 10f), MidpointRounding.AwayFromZero), 1);
						// Quality of service and the other codes are written with ToString, so the
						// text shown is whatever their type prints.
						this.bhn.FReportImage.AddRowString(hcm7th_SIM_Corner.mCornerQualityOfService.ToString());
						this.bhn.FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(hcm7th_SIM_Crosswalk.mPedCirculationArea * 10f), MidpointRounding.AwayFromZero), 1);
						this.bhn.FReportImage.AddRowString(hcm7th_SIM_Crosswalk.mPedCirculationAreaCode.ToString());
						this.bhn.FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(hcm7th_SIM_Crosswalk.mPedestrianDelay * 10f), MidpointRounding.AwayFromZero), 1);
						this.bhn.FReportImage.AddRowString(hcm7th_SIM_Crosswalk.mPedestrianComplianceCode.ToString());
						// The crosswalk score is scaled by 100 and passed with 2, like the bicycle
						// LOS score. For example, 2.104 becomes 210.4, which rounds to 210.
						this.bhn.FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(hcm7th_SIM_Crosswalk.mPedestrianCrosswalkScore * 100f), MidpointRounding.AwayFromZero), 2);
						this.bhn.FReportImage.AddRowString(hcm7th_SIM_Crosswalk.mPedestrianCrosswalkLOS.ToString());
						num2++;
					}
				}
				catch (Exception ex)
				{
					// Exceptions from the column loop are reported as critical, tagged with
					// "TReportWriter.DoCreateReportHCM7thPed".
					CommonExceptionsUnit.CommonExceptionsUnitUnit.PrepareAndRaiseException(ex.Message, "TReportWriter.DoCreateReportHCM7thPed", CommonExceptionsUnit.TExceptionLevel.elCritical, "Main");
				}
				// Rendering runs after the try block, as on the bicycle page.
				this.bhn.FReportImage.Render(this.bhn.FPrintContext, this.bhn.FReportInfo);
				sim_HCM7thPed = null;
			}
		}
	}
}
