/*
 * Builds two HCM 6th Edition signalized-intersection reports for one node: a bicycle report and a
 * pedestrian report. Each method clears the shared FReportImage and looks the node up in
 * gNetManager. It stops unless the node is a TSignalized and the HCM calculation succeeds. It then
 * writes a first column of row labels and lets DoReportSetupColumns choose the approach columns.
 * Next it fills one column per approach, in exactly the same row order as the labels, and renders
 * the image to FPrintContext. Adding, removing or reordering a label row therefore needs the same
 * change in the fill loop.
 */
using System;
using System.Windows;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.Windows.Controls;
using Syrolio.Utilities.PageBreaks;
using DevExpress.Xpf.DocumentViewer;
using DevExpress.XtraPrinting.Drawing;
using AdditionalClasses;
using CommonExceptionsUnit;
using GrapHelpUnit;
using AdditionalFuncsUnit;
using NetManagerUnit;
using ManyCovExtendedUnit;
using MultiCovExtControlsUnit;
using ManyCovUnit;
using CoreUnit;
using CompUnitsRelClasses;
using NetElementUnit;
using NodeUnit;
using SignalUnit;
using UnsignalUnit;
using TWLCSUnit;
using LaneMarkingsUnit;
using MovementUnit;
using ApproachUnit;
using PedsUnit;
using PedsFuncsUnit;
using TrafficDiagramUnit;
using NodeFuncsUnit;
using NetOptionsConsts;
using BasicsUnits;
using MultiCovUnit;
using FMDUnit;
using NEMAUnits;
using PatternUnit;
using NEMAUnit;
using PhaseUnit;
using InterchangeUnit;
using NewSphasingUnit;
using GeneralFuncs;
using ZedGraphControlUnit;
using FormReportFrameUnit;
using FormNetworkBasePropertiesUnit;
using WorkingTableUnit;
using BasicXMLReadWriteUnit;
using NetDataInterfaceUnit;
using NetManagerExchangeUnit;
using LinkFuncsUnit;
using ScreenlineUnit;
using TMMTO_Unit;
using SynchroStudio.Models.V12.Core;


namespace SynReportUnit
{
	public partial class TReportWriter : IDisposable
	{
				
		/// <summary>
		/// Bicycle report: reads the bike parameters, runs the calculation, then fills one column
		/// of lane results per reported approach.
		/// </summary>
		private void DoCreateReportHCM6thBicycle(TCNode oCNode, TCIntersection node)
		{
			TSignalized oSignalized;
			int k;
			int i;
			string s;
			int prec1;
			HCM6thBicycle.HCM6th_SIM_BicycleLane oLane;
			var oHCM6thBicycle = new HCM6thBicycle.SIM_HCM6thBicycle();
			oLane = default(HCM6thBicycle.HCM6th_SIM_BicycleLane);

			// Clearing comes before every early return, so when the report is abandoned the image
			// is left empty rather than holding the previous report.
			this.FReportImage.clear();
			
			// Only signalized nodes have HCM 6th bicycle results; any other node type ends the
			// method with nothing rendered.
			if (NetManagerUnitUnit.gNetManager.mNodes[node.mNodeId] is TSignalized oSignalized0) 
				oSignalized = oSignalized0;
			else
				return;
			
			oHCM6thBicycle = new HCM6thBicycle.SIM_HCM6thBicycle();
			
			// Parameters must be read before the calculation runs; if either step returns false
			// the method returns before any title or row is written.
			if (!oHCM6thBicycle.ReadBikeParameters(oSignalized))
				return;
			
			if (!oHCM6thBicycle.CalculateHCM6thBicycle(oSignalized))
				return;
			
			this.FPrintContext.SetTitle2(oCNode.GetIntNameEx(true));
			
			// The unit suffix is appended to the length labels. prec1 is the precision passed with
			// every length value: 2 for metric, 1 for imperial.
			if (NetManagerUnitUnit.gNetManager.NetIsMetric())
			{
				s = " (m)";
				prec1 = 2;
			}
			else
			{
				s = " (ft)";
				prec1 = 1;
			}

			// approaches
			this.FReportImage.title = string.Empty;
			// Each label added here becomes one row; the trailing numbers note the precision the
			// fill loop passes for that row.
			this.FPrintContext.SetTitle("HCM 6th Signals-Bicycles");
			this.FReportImage.AddRowString("Approach");
			this.FReportImage.AddRowString("Bicycle Flow Rate (bike/h)"); // 0
			this.FReportImage.AddRowString("Total Flow Rate (veh/h)"); // 0
			this.FReportImage.AddRowString("Effct. Green for Bike (s)"); // 1
			this.FReportImage.AddRowString("Cross Street Width" + s); // 2
			this.FReportImage.AddRowString("Through Lanes Number"); // 0
			this.FReportImage.AddRowString("Through Lane Width" + s); // 2
			this.FReportImage.AddRowString("Bicycle Lane Width" + s); // 2
			this.FReportImage.AddRowString("Striped Parking Lane Width" + s); // 2
			this.FReportImage.AddRowString("Paved Shoulder Width" + s); // 2
			this.FReportImage.AddRowString("Curb Is Present?");
			this.FReportImage.AddRowString("On Street Parking?");
			this.FReportImage.AddRowString("Bicycle Lane Capacity (bike/h)"); // 0
			this.FReportImage.AddRowString("Bicycle Delay (s/bike)"); // 1
			this.FReportImage.AddRowString("Bicycle Compliance");
			this.FReportImage.AddRowString("Bicycle LOS Score"); // 2
			this.FReportImage.AddRowString("Bicycle LOS");
			this.FReportImage.SetSectionBottom();
			this.FReportImage.FinishFirstColumn();
			this.FReportImage.AddTabs6();

			// The loop below reads mReportImageColNum and mReportColumnAppId after this call, so
			// the column setup must come after the label column is finished and before filling.
			this.DoReportSetupColumns(TReportType.rptHCM6thSignalizedBicycles, default(SetOf<TReportOptionsEnum>), node);
			
			// fill columns

			try
			{
				// k walks the report columns; i is the approach id stored for that column.
				for (k=0; k<=this.FReportImage.mReportImageColNum - 1; k++)
				{
					this.FReportImage.StartColumn();
					this.FReportImage.SetCurFirstRow();
					i = this.FReportImage.mReportColumnAppId[k];
					oLane = oHCM6thBicycle.mBicycleLanes[i];

					// The approach id indexes mBicycleLanes directly but the label table with i -
					// 1: approach 1 reads mBicycleLanes[1] and label entry 0.
					this.FReportImage.AddRowString(GrapHelpUnitUnit.APPROACH_WORLD_POINT_LABELS[i - 1]);
					this.FReportImage.AddRowInteger(oLane.mBicycleFlowRate, 0);
					this.FReportImage.AddRowInteger(oLane.mVehTotalFlowRate, 0);
					this.FReportImage.AddRowInteger(oLane.mBicycleEffGreenTime, 1);

					// for some reasons mCrossStreetWidth could be an Overridable
					this.FReportImage.AddRowInteger(GrapHelpUnitUnit.OverridableToInt(oLane.mCrossStreetWidth), prec1);
					this.FReportImage.AddRowInteger(oLane.mThroughLanesNumber, 0);
					this.FReportImage.AddRowInteger(oLane.mThroughLaneWidth, prec1);
					this.FReportImage.AddRowInteger(oLane.mBicycleLaneWidth, prec1);
					this.FReportImage.AddRowInteger(oLane.mStripedParkingWidth, prec1);
					this.FReportImage.AddRowInteger(oLane.mPavedShoulderWidth, prec1);
					// Boolean lane properties are shown as Yes/No text rows rather than numbers.
					if (oLane.mCurbIsPresent)
						this.FReportImage.AddRowString("Yes");
					else
						this.FReportImage.AddRowString("No");
					if (oLane.mOnStreetParking)
						this.FReportImage.AddRowString("Yes");
					else
						this.FReportImage.AddRowString("No");
					this.FReportImage.AddRowInteger(oLane.mBicycleLaneCapacity, 0);
					// Delay is scaled by 10 and rounded half away from zero to match precision 1:
					// 12.34 s becomes 123.4, rounded to 123.
					this.FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(oLane.mBicycleDelay * 10f), MidpointRounding.AwayFromZero), 1);
					this.FReportImage.AddRowString(oLane.mBicycleCompliance);
					// LOS score is scaled by 100 to match precision 2: 2.456 becomes 245.6,
					// rounded to 246.
					this.FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(oLane.mBicycleLOSScore * 100f), MidpointRounding.AwayFromZero), 2);
					this.FReportImage.AddRowString(oLane.mBicycleLOS);
				}
			}
			catch (Exception E)
			{
				// Any exception while filling columns is handed on as a critical exception; Render
				// below is reached only if that call returns.
				CommonExceptionsUnitUnit.PrepareAndRaiseException(E.Message, "TReportWriter.DoCreateReportHCM6thBicycle", TExceptionLevel.elCritical, "Main");
			}
			// Renders whatever columns were filled to the print context, using the report info.
			this.FReportImage.Render(this.FPrintContext, this.FReportInfo);
			// The calculator is released once the image has been rendered.
			oHCM6thBicycle = null;
		}

		/// <summary>
		/// Pedestrian report: one calculation call, then one column per reported approach built
		/// from that approach's crosswalk, its right corner and its two waiting areas.
		/// </summary>
		private void DoCreateReportHCM6thPed(TCNode oCNode, TCIntersection node)
		{
			TSignalized oSignalized;
			int k;
			int i;
			string s1;
			string s2;
			string s3;
			int prec1;
			HCM6thPed.HCM6th_SIM_Crosswalk oCrosswalk;
			HCM6thPed.HCM6th_SIM_CrosswalkWaitingArea oWaitingArea;
			HCM6thPed.HCM6th_SIM_Corner oCorner;
			var oHCM6thPed = new HCM6thPed.SIM_HCM6thPed();
			oCrosswalk = default(HCM6thPed.HCM6th_SIM_Crosswalk);
			oWaitingArea = default(HCM6thPed.HCM6th_SIM_CrosswalkWaitingArea);
			oCorner = default(HCM6thPed.HCM6th_SIM_Corner);

			this.FReportImage.clear();
			if (NetManagerUnitUnit.gNetManager.mNodes[node.mNodeId] is TSignalized oSignalized0)
				oSignalized = oSignalized0;
			else
				return;
			
			// Unlike the bicycle report there is no separate parameter-reading step; a false
			// result leaves the cleared image unrendered.
			if (!oHCM6thPed.CalculateHCM6thPed(oSignalized))
				return;
			
			this.FPrintContext.SetTitle2(oCNode.GetIntNameEx(true));
			
			// s1, s2 and s3 label lengths, areas and speeds; prec1 again sets the precision used
			// for lengths.
			if (NetManagerUnitUnit.gNetManager.NetIsMetric())
			{
				s1 = "(m)";
				s2 = "(sq.m)";
				s3 = "(km/h)";
				prec1 = 2;
			}
			else
			{
				s1 = "(ft)";
				s2 = "(sq.ft)";
				s3 = "(mph)";
				prec1 = 1;
			}
			
			// approaches
			this.FReportImage.title = string.Empty;
			this.FPrintContext.SetTitle("HCM 6th Signals-Pedestrians");
			// Label order here is the order the loop must write values; the loop adds exactly one
			// row per label.
			this.FReportImage.AddRowString("Approach");
			this.FReportImage.AddRowString("Crosswalk Length " + s1); // 2
			this.FReportImage.AddRowString("Crosswalk Width " + s1); // 2
			this.FReportImage.AddRowString("Total Number of Lanes Crossed"); // 0
			this.FReportImage.AddRowString("Number of Right-Turn Islands"); // 0
			this.FReportImage.AddRowString("Type of Control");
			this.FReportImage.AddRowString("Corresponding Signal Phase"); // 0
			this.FReportImage.AddRowString("Effective Walk Time (s)"); // 1
			this.FReportImage.AddRowString("Right Corner Size A " + s1); // 2
			this.FReportImage.AddRowString("Right Corner Size B " + s1); // 2
			this.FReportImage.AddRowString("Right Corner Curb Radius " + s1); // 2
			this.FReportImage.AddRowString("Right Corner Total Area " + s2); // 2
			this.FReportImage.AddRowString("Ped. Left-Right Flow Rate (p/h)"); // 0
			this.FReportImage.AddRowString("Ped. Right-Left Flow Rate (p/h)"); // 0
			this.FReportImage.AddRowString("Ped. R. Sidewalk Flow Rate (p/h)"); // 0
			this.FReportImage.AddRowString("Veh. Perm. L. Flow in Walk (v/h)"); // 0
			this.FReportImage.AddRowString("Veh. Perm. R. Flow in Walk (v/h)"); // 0
			this.FReportImage.AddRowString("Veh. RTOR Flow in Walk (v/h)"); // 0
			this.FReportImage.AddRowString("85th percentile speed " + s3); // 0
			this.FReportImage.AddRowString("Right Corner Area per Ped " + s2); //1
			this.FReportImage.AddRowString("Right Corner Quality of Service");
			this.FReportImage.AddRowString("Ped. Circulation Area " + s2); // 1
			this.FReportImage.AddRowString("Crosswalk Circulation Code");
			this.FReportImage.AddRowString("Pedestrian Delay (s/p)"); // 1
			this.FReportImage.AddRowString("Pedestrian Compliance Code");
			this.FReportImage.AddRowString("Pedestrian Crosswalk Score"); // 2
			this.FReportImage.AddRowString("Pedestrian Crosswalk LOS");
			this.FReportImage.SetSectionBottom();
			this.FReportImage.FinishFirstColumn();
			this.FReportImage.AddTabs6();

			this.DoReportSetupColumns(TReportType.rptHCM6thSignalizedPedestrians, default(SetOf<TReportOptionsEnum>), node);

			// fill columns

			try
			{
				for (k=0; k<=this.FReportImage.mReportImageColNum - 1; k++)
				{
					this.FReportImage.StartColumn();
					this.FReportImage.SetCurFirstRow();
					i = this.FReportImage.mReportColumnAppId[k];
					// Crosswalks are indexed by approach id like the bicycle lanes, while labels
					// use i - 1.
					oCrosswalk = oHCM6thPed.mCrosswalks[i];
					this.FReportImage.AddRowString(GrapHelpUnitUnit.APPROACH_WORLD_POINT_LABELS[i - 1]);
					// Crosswalk length and crossed-lane count pass through OverridableToInt before
					// being added as integers.
					this.FReportImage.AddRowInteger(GrapHelpUnitUnit.OverridableToInt(oCrosswalk.mCrosswalkLength), prec1);
					this.FReportImage.AddRowInteger(oCrosswalk.mCrosswalkWidth, prec1);
					this.FReportImage.AddRowInteger(GrapHelpUnitUnit.OverridableToInt(oCrosswalk.mCrossVehLanesNumber), 0);
					this.FReportImage.AddRowInteger(oCrosswalk.mRTIslandsNumber, 0);
					// The control type is used as an index into HCM6th_PED_CONTROL_STRINGS, so it
					// must fall within that table's bounds.
					this.FReportImage.AddRowString(HCM6thPed.HCM6thPedUnit.HCM6th_PED_CONTROL_STRINGS[oCrosswalk.mCrosswalkControlType]);
					this.FReportImage.AddRowInteger(oCrosswalk.mCrosswalkPhase, 0);
					this.FReportImage.AddRowInteger(oCrosswalk.mEffectiveWalkTime, 1);

					// The cast throws InvalidCastException if mRightCorner holds another type; the
					// catch below turns that into a critical exception.
					oCorner = (HCM6thPed.HCM6th_SIM_Corner)oCrosswalk.mRightCorner;
					this.FReportImage.AddRowInteger(oCorner.mCornerSizeA, prec1);
					this.FReportImage.AddRowInteger(oCorner.mCornerSizeB, prec1);
					this.FReportImage.AddRowInteger(oCorner.mCornerRadius, prec1);
					// Corner area always uses precision 2, whatever the unit system, unlike the
					// corner sizes that use prec1.
					this.FReportImage.AddRowInteger(GrapHelpUnitUnit.OverridableToInt(oCorner.mCornerArea), 2);

					// Waiting area 0 supplies the left-to-right flow row and waiting area 1 the
					// right-to-left row, so each crosswalk needs at least two waiting areas.
					oWaitingArea = oCrosswalk.mWaitingAreas[0];
					this.FReportImage.AddRowInteger(oWaitingArea.mLeavingPedFlow, 0);

					oWaitingArea = oCrosswalk.mWaitingAreas[1];
					oCorner = (HCM6thPed.HCM6th_SIM_Corner)oCrosswalk.mRightCorner;
					this.FReportImage.AddRowInteger(oWaitingArea.mLeavingPedFlow, 0);
					// Sidewalk flow comes from the right corner, not from a waiting area.
					this.FReportImage.AddRowInteger(oCorner.mSidewalkPedFlow, 0);
					this.FReportImage.AddRowInteger(oCrosswalk.mWalkExitPermLTurnVehFlow, 0);
					this.FReportImage.AddRowInteger(oCrosswalk.mWalkExitPermRTurnVehFlow, 0);
					this.FReportImage.AddRowInteger(oCrosswalk.mWalkEnterRTORVehFlow, 0);
					// The 85th-percentile speed is written with precision 0, so no scaling is
					// applied before it is added.
					this.FReportImage.AddRowInteger(GrapHelpUnitUnit.OverridableToInt(oCrosswalk.mVeh85thPercentileSpeed), 0);
					// Area per pedestrian is scaled by 10 for precision 1: 3.26 becomes 32.6,
					// rounded to 33.
					this.FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(oCorner.mCornerCirculationAreaPerPed * 10f), MidpointRounding.AwayFromZero), 1);
					// Quality-of-service, circulation, compliance and LOS values are written as
					// text through ToString rather than as numbers.
					this.FReportImage.AddRowString(oCorner.mCornerQualityOfService.ToString());
					this.FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(oCrosswalk.mPedCirculationArea * 10f), MidpointRounding.AwayFromZero), 1);
					this.FReportImage.AddRowString(oCrosswalk.mPedCirculationAreaCode.ToString());
					this.FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(oCrosswalk.mPedestrianDelay * 10f), MidpointRounding.AwayFromZero), 1);
					this.FReportImage.AddRowString(oCrosswalk.mPedestrianComplianceCode.ToString());
					// Crosswalk score is scaled by 100 for precision 2: 1.875 becomes 187.5,
					// rounded half away from zero to 188.
					this.FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(oCrosswalk.mPedestrianCrosswalkScore * 100f), MidpointRounding.AwayFromZero), 2);
					this.FReportImage.AddRowString(oCrosswalk.mPedestrianCrosswalkLOS.ToString());
				}
			}
			catch (Exception E)
			{
				// Same handling as the bicycle report: a fill failure is passed on as critical
				// under this method's name.
				CommonExceptionsUnitUnit.PrepareAndRaiseException(E.Message, "TReportWriter.DoCreateReportHCM6thPed", TExceptionLevel.elCritical, "Main");
			}

			// Renders whatever columns were filled before the calculator is released on the next
			// line.
			this.FReportImage.Render(this.FPrintContext, this.FReportInfo);
			oHCM6thPed = null;
		}

	}
}
