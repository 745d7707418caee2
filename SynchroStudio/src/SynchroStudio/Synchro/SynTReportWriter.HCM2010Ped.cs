/*
 * Builds the HCM 2010 signalized pedestrian report for one intersection. It runs only when the
 * node is a signal and the pedestrian model calculates successfully. It first writes a fixed
 * column of row labels. It then adds one column per approach chosen by DoReportSetupColumns,
 * filling that column's rows in label order from the approach's crosswalk, its right corner and
 * its two waiting areas. Unit labels and the decimals used for length values depend on whether the
 * network is metric. The filled image is then rendered with the writer's print context and report
 * info.
 */
using System;
using SynchroStudio.Common.SupportClasses;
using SynchroStudio.Graphics;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro.Models.HCM;
using SynchroStudioCore.Synchro.Models.HCM.HCM2010;
using SynchroStudioCore.Synchro.Models.HCM.HCM2010.Structs;

namespace SynchroStudio.Synchro
{
	public partial class SynTReportWriter
	{
		private sealed partial class ReportBuilder
		{
			internal void DoCreateReportHCM2010Ped(CoreIntersection node)
			{
				CoreSignal signal;
				int approachId = 0;
				int colIndex = 0;
				string lengthUnit = string.Empty;
				string areaUnit = string.Empty;
				string speedUnit = string.Empty;
				int decimals = 0;
				HCM2010_SignalPed pedModel;
				HCM2010_Signal_Crosswalk crosswalk = default(HCM2010_Signal_Crosswalk);
				HCM2010_Signal_CrosswalkWaitingArea waitingArea = default(HCM2010_Signal_CrosswalkWaitingArea);
				HCM2010_Signal_Corner corner = default(HCM2010_Signal_Corner);
				// Clearing happens before the checks below, so a non-signal node or a failed
				// calculation leaves an empty image and renders nothing.
				writer.FReportImage.clear();
				if (node is CoreSignal)
				{
					signal = (CoreSignal)(object)node;
				}
				else
				{
					return;
				}
				pedModel = new HCM2010_SignalPed();
				// A fresh model is calculated for this signal; if the calculation reports failure,
				// no titles are set and nothing is rendered.
				if (!pedModel.CalculateHCMPed(signal))
				{
					return;
				}
				writer.FPrintContext.SetTitle2(node.GetIntNameEx(true));
				// Metric lengths are passed with 2 decimals and imperial ones with 1; the same
				// value is reused for every length row below.
				if (NetManagerHelper.gNetManager.NetIsMetric())
				{
					lengthUnit = "(m)";
					areaUnit = "(sq.m)";
					speedUnit = "(km/h)";
					decimals = 2;
				}
				else
				{
					lengthUnit = "(ft)";
					areaUnit = "(sq.ft)";
					speedUnit = "(mph)";
					decimals = 1;
				}
				writer.FReportImage.title = string.Empty;
				writer.FPrintContext.SetTitle("HCM 2010 Signals-Pedestrians");
				// These 27 labels form the first column, and each approach column below adds
				// exactly 27 rows in the same order. Adding, removing or reordering a row means
				// changing both lists together, or values will sit beside the wrong labels.
				writer.FReportImage.AddRowString("Approach");
				writer.FReportImage.AddRowString("Crosswalk Length " + lengthUnit);
				writer.FReportImage.AddRowString("Crosswalk Width " + lengthUnit);
				writer.FReportImage.AddRowString("Total Number of Lanes Crossed");
				writer.FReportImage.AddRowString("Number of Right-Turn Islands");
				writer.FReportImage.AddRowString("Type of Control");
				writer.FReportImage.AddRowString("Corresponding Signal Phase");
				writer.FReportImage.AddRowString("Effective Walk Time (s)");
				writer.FReportImage.AddRowString("Right Corner Size A " + lengthUnit);
				writer.FReportImage.AddRowString("Right Corner Size B " + lengthUnit);
				writer.FReportImage.AddRowString("Right Corner Curb Radius " + lengthUnit);
				writer.FReportImage.AddRowString("Right Corner Total Area " + areaUnit);
				writer.FReportImage.AddRowString("Ped. Left-Right Flow Rate (p/h)");
				writer.FReportImage.AddRowString("Ped. Right-Left Flow Rate (p/h)");
				writer.FReportImage.AddRowString("Ped. R. Sidewalk Flow Rate (p/h)");
				writer.FReportImage.AddRowString("Veh. Perm. L. Flow in Walk (v/h)");
				writer.FReportImage.AddRowString("Veh. Perm. R. Flow in Walk (v/h)");
				writer.FReportImage.AddRowString("Veh. RTOR Flow in Walk (v/h)");
				writer.FReportImage.AddRowString("85th percentile speed " + speedUnit);
				writer.FReportImage.AddRowString("Right Corner Area per Ped " + areaUnit);
				writer.FReportImage.AddRowString("Right Corner Quality of Service");
				writer.FReportImage.AddRowString("Ped. Circulation Area " + areaUnit);
				writer.FReportImage.AddRowString("Crosswalk Circulation Code");
				writer.FReportImage.AddRowString("Pedestrian Delay (s/p)");
				writer.FReportImage.AddRowString("Pedestrian Compliance Code");
				writer.FReportImage.AddRowString("Pedestrian Crosswalk Score");
				writer.FReportImage.AddRowString("Pedestrian Crosswalk LOS");
				writer.FReportImage.SetSectionBottom();
				writer.FReportImage.FinishFirstColumn();
				writer.FReportImage.AddTabs6();
				// Column setup fills mReportImageColNum and mReportColumnAppId, which drive the
				// loop below, so it must run after the label column is finished.
				writer.DoReportSetupColumns(TReportType.rptHCM2010SignalizedPedestrians, default(SetOf<TReportOptionsEnum>), node);
				try
				{
					colIndex = 0;
					for (; colIndex <= writer.FReportImage.mReportImageColNum - 1; colIndex++)
					{
						writer.FReportImage.StartColumn();
						// Each column restarts at the first row so its values line up with the
						// labels.
						writer.FReportImage.SetCurFirstRow();
						// Approach ids are used directly as indexes into mCrosswalks but shifted
						// down by one for the label array, so the first approach id is 1.
						approachId = writer.FReportImage.mReportColumnAppId[colIndex];
						crosswalk = pedModel.mCrosswalks[approachId];
						writer.FReportImage.AddRowString(GrapHelpUnitUnit.APPROACH_WORLD_POINT_LABELS[approachId - 1]);
						writer.FReportImage.AddRowInteger(GrapHelpUnitUnit.OverridableToInt(crosswalk.mCrosswalkLength), decimals);
						writer.FReportImage.AddRowInteger(crosswalk.mCrosswalkWidth, decimals);
						writer.FReportImage.AddRowInteger(GrapHelpUnitUnit.OverridableToInt(crosswalk.mCrossVehLanesNumber), 0);
						writer.FReportImage.AddRowInteger(crosswalk.mRTIslandsNumber, 0);
						writer.FReportImage.AddRowString(HCM_CommonConstantsBase.HCM_PED_CONTROL_STRINGS[crosswalk.mCrosswalkControlType]);
						writer.FReportImage.AddRowInteger(crosswalk.mCrosswalkPhase, 0);
						writer.FReportImage.AddRowInteger(crosswalk.mEffectiveWalkTime, 1);
						// Corner values come from the crosswalk's right corner, matching the
						// "Right Corner" labels.
						corner = (HCM2010_Signal_Corner)crosswalk.mRightCorner;
						writer.FReportImage.AddRowInteger(corner.mCornerSizeA, decimals);
						writer.FReportImage.AddRowInteger(corner.mCornerSizeB, decimals);
						writer.FReportImage.AddRowInteger(corner.mCornerRadius, decimals);
						writer.FReportImage.AddRowInteger(GrapHelpUnitUnit.OverridableToInt(corner.mCornerArea), 2);
						// Waiting area 0 supplies the left-to-right pedestrian flow and waiting
						// area 1 the right-to-left flow, in that row order.
						waitingArea = crosswalk.mWaitingAreas[0];
						writer.FReportImage.AddRowInteger(waitingArea.mLeavingPedFlow, 0);
						waitingArea = crosswalk.mWaitingAreas[1];
						corner = (HCM2010_Signal_Corner)crosswalk.mRightCorner;
						writer.FReportImage.AddRowInteger(waitingArea.mLeavingPedFlow, 0);
						writer.FReportImage.AddRowInteger(corner.mSidewalkPedFlow, 0);
						writer.FReportImage.AddRowInteger(crosswalk.mWalkExitPermLTurnVehFlow, 0);
						writer.FReportImage.AddRowInteger(crosswalk.mWalkExitPermRTurnVehFlow, 0);
						writer.FReportImage.AddRowInteger(crosswalk.mWalkEnterRTORVehFlow, 0);
						writer.FReportImage.AddRowInteger(GrapHelpUnitUnit.OverridableToInt(crosswalk.mVeh85thPercentileSpeed), 0);
						// The float is multiplied by 10 and rounded away from zero, and then shown
						// with 1 decimal. For example, 12.35 becomes 123.5, which rounds to 124.
						writer.FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(corner.mCornerCirculationAreaPerPed * 10.0f), MidpointRounding.AwayFromZero), 1);
						writer.FReportImage.AddRowString(corner.mCornerQualityOfService.ToString());
						writer.FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(crosswalk.mPedCirculationArea * 10.0f), MidpointRounding.AwayFromZero), 1);
						writer.FReportImage.AddRowString(crosswalk.mPedCirculationAreaCode.ToString());
						writer.FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(crosswalk.mPedestrianDelay * 10.0f), MidpointRounding.AwayFromZero), 1);
						writer.FReportImage.AddRowString(crosswalk.mPedestrianComplianceCode.ToString());
						// The score keeps two places. For example, 2.345 becomes 234.5, which
						// rounds away from zero to 235, passed with 2 decimals.
						writer.FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(crosswalk.mPedestrianCrosswalkScore * 100f), MidpointRounding.AwayFromZero), 2);
						writer.FReportImage.AddRowString(crosswalk.mPedestrianCrosswalkLOS.ToString());
					}
				}
				catch (Exception ex)
				{
					// Any exception while filling a column stops the remaining columns; its
					// message is passed on with this method's name at error level.
					CommonExceptions.PrepareAndRaiseException(SynchroDesktopSession.ProjectModel, ex.Message, "SynTReportWriter.DoCreateReportHCM2010Ped", TExceptionLevel.elError, "Main");
				}
				// Rendering uses the titles set earlier, the intersection name and the report
				// title, together with the columns built so far.
				writer.FReportImage.Render(writer.FPrintContext, writer.FReportInfo);
				pedModel = null;
			}
		}
	}
}
