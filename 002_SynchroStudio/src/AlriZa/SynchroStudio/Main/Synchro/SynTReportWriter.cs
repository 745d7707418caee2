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
			internal void acd(CoreIntersection node)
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
				abo.FReportImage.clear();
				if (node is CoreSignal)
				{
					signal = (CoreSignal)(object)node;
				}
				else
				{
					return;
				}
				pedModel = new HCM2010_SignalPed();
				if (!pedModel.CalculateHCMPed(signal))
				{
					return;
				}
				abo.FPrintContext.SetTitle2(node.GetIntNameEx(true));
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
				abo.FReportImage.title = string.Empty;
				abo.FPrintContext.SetTitle("HCM 2010 Signals-Pedestrians");
				abo.FReportImage.AddRowString("Approach");
				abo.FReportImage.AddRowString("Crosswalk Length " + lengthUnit);
				abo.FReportImage.AddRowString("Crosswalk Width " + lengthUnit);
				abo.FReportImage.AddRowString("Total Number of Lanes Crossed");
				abo.FReportImage.AddRowString("Number of Right-Turn Islands");
				abo.FReportImage.AddRowString("Type of Control");
				abo.FReportImage.AddRowString("Corresponding Signal Phase");
				abo.FReportImage.AddRowString("Effective Walk Time (s)");
				abo.FReportImage.AddRowString("Right Corner Size A " + lengthUnit);
				abo.FReportImage.AddRowString("Right Corner Size B " + lengthUnit);
				abo.FReportImage.AddRowString("Right Corner Curb Radius " + lengthUnit);
				abo.FReportImage.AddRowString("Right Corner Total Area " + areaUnit);
				abo.FReportImage.AddRowString("Ped. Left-Right Flow Rate (p/h)");
				abo.FReportImage.AddRowString("Ped. Right-Left Flow Rate (p/h)");
				abo.FReportImage.AddRowString("Ped. R. Sidewalk Flow Rate (p/h)");
				abo.FReportImage.AddRowString("Veh. Perm. L. Flow in Walk (v/h)");
				abo.FReportImage.AddRowString("Veh. Perm. R. Flow in Walk (v/h)");
				abo.FReportImage.AddRowString("Veh. RTOR Flow in Walk (v/h)");
				abo.FReportImage.AddRowString("85th percentile speed " + speedUnit);
				abo.FReportImage.AddRowString("Right Corner Area per Ped " + areaUnit);
				abo.FReportImage.AddRowString("Right Corner Quality of Service");
				abo.FReportImage.AddRowString("Ped. Circulation Area " + areaUnit);
				abo.FReportImage.AddRowString("Crosswalk Circulation Code");
				abo.FReportImage.AddRowString("Pedestrian Delay (s/p)");
				abo.FReportImage.AddRowString("Pedestrian Compliance Code");
				abo.FReportImage.AddRowString("Pedestrian Crosswalk Score");
				abo.FReportImage.AddRowString("Pedestrian Crosswalk LOS");
				abo.FReportImage.SetSectionBottom();
				abo.FReportImage.FinishFirstColumn();
				abo.FReportImage.AddTabs6();
				abo.DoReportSetupColumns(TReportType.rptHCM2010SignalizedPedestrians, default(SetOf<TReportOptionsEnum>), node);
				try
				{
					colIndex = 0;
					for (; colIndex <= abo.FReportImage.mReportImageColNum - 1; colIndex++)
					{
						abo.FReportImage.StartColumn();
						abo.FReportImage.SetCurFirstRow();
						approachId = abo.FReportImage.mReportColumnAppId[colIndex];
						crosswalk = pedModel.mCrosswalks[approachId];
						abo.FReportImage.AddRowString(GrapHelpUnitUnit.APPROACH_WORLD_POINT_LABELS[approachId - 1]);
						abo.FReportImage.AddRowInteger(GrapHelpUnitUnit.OverridableToInt(crosswalk.mCrosswalkLength), decimals);
						abo.FReportImage.AddRowInteger(crosswalk.mCrosswalkWidth, decimals);
						abo.FReportImage.AddRowInteger(GrapHelpUnitUnit.OverridableToInt(crosswalk.mCrossVehLanesNumber), 0);
						abo.FReportImage.AddRowInteger(crosswalk.mRTIslandsNumber, 0);
						abo.FReportImage.AddRowString(HCM_CommonConstantsBase.HCM_PED_CONTROL_STRINGS[crosswalk.mCrosswalkControlType]);
						abo.FReportImage.AddRowInteger(crosswalk.mCrosswalkPhase, 0);
						abo.FReportImage.AddRowInteger(crosswalk.mEffectiveWalkTime, 1);
						corner = (HCM2010_Signal_Corner)crosswalk.mRightCorner;
						abo.FReportImage.AddRowInteger(corner.mCornerSizeA, decimals);
						abo.FReportImage.AddRowInteger(corner.mCornerSizeB, decimals);
						abo.FReportImage.AddRowInteger(corner.mCornerRadius, decimals);
						abo.FReportImage.AddRowInteger(GrapHelpUnitUnit.OverridableToInt(corner.mCornerArea), 2);
						waitingArea = crosswalk.mWaitingAreas[0];
						abo.FReportImage.AddRowInteger(waitingArea.mLeavingPedFlow, 0);
						waitingArea = crosswalk.mWaitingAreas[1];
						corner = (HCM2010_Signal_Corner)crosswalk.mRightCorner;
						abo.FReportImage.AddRowInteger(waitingArea.mLeavingPedFlow, 0);
						abo.FReportImage.AddRowInteger(corner.mSidewalkPedFlow, 0);
						abo.FReportImage.AddRowInteger(crosswalk.mWalkExitPermLTurnVehFlow, 0);
						abo.FReportImage.AddRowInteger(crosswalk.mWalkExitPermRTurnVehFlow, 0);
						abo.FReportImage.AddRowInteger(crosswalk.mWalkEnterRTORVehFlow, 0);
						abo.FReportImage.AddRowInteger(GrapHelpUnitUnit.OverridableToInt(crosswalk.mVeh85thPercentileSpeed), 0);
						abo.FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(corner.mCornerCirculationAreaPerPed * 10.0f), MidpointRounding.AwayFromZero), 1);
						abo.FReportImage.AddRowString(corner.mCornerQualityOfService.ToString());
						abo.FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(crosswalk.mPedCirculationArea * 10.0f), MidpointRounding.AwayFromZero), 1);
						abo.FReportImage.AddRowString(crosswalk.mPedCirculationAreaCode.ToString());
						abo.FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(crosswalk.mPedestrianDelay * 10.0f), MidpointRounding.AwayFromZero), 1);
						abo.FReportImage.AddRowString(crosswalk.mPedestrianComplianceCode.ToString());
						abo.FReportImage.AddRowInteger((int)Math.Round(Convert.ToDouble(crosswalk.mPedestrianCrosswalkScore * 100f), MidpointRounding.AwayFromZero), 2);
						abo.FReportImage.AddRowString(crosswalk.mPedestrianCrosswalkLOS.ToString());
					}
				}
				catch (Exception ex)
				{
					CommonExceptions.PrepareAndRaiseException(SynchroDesktopSession.ProjectModel, ex.Message, "SynTReportWriter.DoCreateReportHCM2010Ped", TExceptionLevel.elError, "Main");
				}
				abo.FReportImage.Render(abo.FPrintContext, abo.FReportInfo);
				pedModel = null;
			}
		}
	}
}
