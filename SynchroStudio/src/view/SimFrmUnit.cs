namespace SynchroStudio.SimTraffic.Views;

using System;
using System.Windows;

using DevExpress.Xpf.Core;

using SynchroStudioCore.Common.Constants;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;

using SynchroStudio.Common.SupportClasses;
using SynchroStudio.Graphics;
using SynchroStudio.SimTraffic.Helpers;
using SynchroStudio.SimTraffic.Interfaces;
using SynchroStudio.SimTraffic.Models;


public class SimMainFrmUnit
{
    public static TST7FrameWnd ST7FrameWnd { get; set; }
	
    public static TSimRecorder VR { get; set; }
}

public partial class TST7FrameWnd : ThemedWindow, ISimMainSubView
{
	private delegate void OpenFile_DoOpenFile(string aFileName, bool aQuickReplace, ref bool aPlaying, string aFileNetworkID);

	// ---- Internal routines -------
	private sealed partial class ft
	{
		internal void DoOpenFile(string aFileName, bool aQuickReplace, ref bool aPlayingDoOpenFile, string aFileNetworkID)
		{
			SynchroStudioCore.SimTraffic.SimProject lSimProject;
			SynchroStudioCore.Models.Interfaces.ISimSettings lSimSettings = null;
			RectInfo lXrect = new RectInfo();

			SimSchedulerModel.gScheduler.StopScheduler();
			SimSchedulerModel.gScheduler.mFileIsReady = false;

			bool lBCompatibleVersion = false;
			lBCompatibleVersion = false;

			Boolean lBFatalError = false;
			bool lBHistoryLoadFailed = false;
			if (bQuickReplace)
			{
				lSimProject = new SynchroStudioCore.SimTraffic.SimProject(SynchroDesktopSession.ProjectModel);
				Result<int> lLoadResult = lSimProject.LoadFile(aFileName);
				if (!lLoadResult.Success && lLoadResult.Error != null)
				{
					MessageBox.Show(lLoadResult.Error, "File Load Error", MessageBoxButton.OK, MessageBoxImage.Error);
				}
				if (lLoadResult.Success && aFileNetworkID != String.Empty)
				{
					Guid netGuid = new Guid(aFileNetworkID);
					lSimProject.SetActiveNetwork(netGuid);
				}
				lBCompatibleVersion = lLoadResult.Success && (atd.FrameSNet().AllowQuick(lSimProject.ActiveNetwork));
				if (lLoadResult.Success)
					lSimProject.ActiveNetwork.SetCheckSum((SynchroStudioCore.Common.Interfaces.ICheckSummable)SimSchedulerModel.gScheduler);
				if (lLoadResult.Success && atd.FrameSNet().GetCheckSum() == lSimProject.ActiveNetwork.GetCheckSum())
				{
					if ((SimSchedulerModel.gScheduler.mHistoryManager.mHistoryManagerState * new SetOf<sHistStateEnum> { sHistStateEnum.HIST_LINKINF, sHistStateEnum.sRepeatHistory, sHistStateEnum.sPlayingHistory }) == new SetOf<sHistStateEnum> { sHistStateEnum.HIST_LINKINF })
					{
						lBCompatibleVersion = false;
					}
				}

				DelphiFunctions.FreeAndNil<SynchroStudioCore.SimTraffic.SimProject>(ref lSimProject);
			}

			if (!lBCompatibleVersion)
			{
				atd.ClearList();
			}

			SimSchedulerModel.gScheduler.clearSeedReason();
			try
			{
				if (fle != String.Empty)
				{
					Result lLoadResult = ((SynchroStudioCore.SimTraffic.SimProject)atd.FrameProject).Load(fle);
					if (lLoadResult.Success)
					{
						NetManagerHelper.gNetManager.LoadMapSettingsFromINI(false);
						((SynchroStudioCore.SimTraffic.SimNetwork)atd.FrameProject.ActiveNetwork).InitializeActiveNetwork();
					}
					else
					{
						if (!string.IsNullOrEmpty(lLoadResult.Error))
						{
							MessageBox.Show(lLoadResult.Error, "File Load Error", MessageBoxButton.OK, MessageBoxImage.Error);
						}
						lBFatalError = true;

					}
				}
				else
				{
					lBFatalError = true;
				}
			}
			catch (Exception ex1)
			{
				atd._log.Error("File Load Errorin OpenFile:", ex1);
				SynchroDesktopSession.ProjectModel.ErrorLog.AddError("OpenFile", ex1.Message);
				lBFatalError = true;
			}
			if (lBFatalError)
			{
				atd.FrameSNet().project.FileName = string.Empty;
				atd.ClearNet(atd.FrameSNet());
				lBCompatibleVersion = false;
			}
			else if (aFileNetworkID != String.Empty)
			{
				Guid netGuid = new Guid(aFileNetworkID);
				atd.FrameSNet().project.SetActiveNetwork(netGuid);
				NetManagerHelper.gNetManager.LoadMapSettingsFromINI(false);
			}
			atd.NetManager().SetupVehicleConsts();

			atd.UpdateCaption();
			atd.bDisablePaint = true;
			SimErrorMemoWnd lErrorWnd = SimErrorMemoWnd.InitErrorCheckWindow(atd, "SimTraffic: Errors and Warnings", "To sort and review errors, use 'Check For Errors' in 'Animate' menu", false);

			if (lBCompatibleVersion)
			{
				if (!lErrorWnd.ErrorCheck.CheckSimtrafficForErrors(atd.FrameSNet(), 0, "%any%"))
				{
					SimSchedulerModel.gScheduler.SetForNoFile();
					atd.FrameSNet().project.FileName = string.Empty;
					atd.ClearNet(atd.FrameSNet());
					lBFatalError = true;
				}
				else
				{
					SimSchedulerModel.gScheduler.UpdateNetwork();
					atd.FillBack();
				}
			}
			else
			{
				try
				{
					{
						SimSchedulerModel.gScheduler.MakeNetwork();
						atd.miSSAMExport.IsChecked = SimSchedulerModel.gScheduler.mWriteVehTrajectoryFile;
					}
				}
				catch (SimHistoryLoadException)
				{
					if (!string.IsNullOrWhiteSpace(aFileName))
					{
						atd._log.Info($"{aFileName} - {CommonConstants.MSG_TYPE_WARNING}: {CommonConstants.MSG_SIM_HST_FILE_NOT_VALID}");
						SynchroDesktopSession.ProjectModel.ErrorLog.AddError(CommonConstants.MSG_TYPE_WARNING, CommonConstants.MSG_SIM_HST_FILE_NOT_VALID);
					}

					SimSchedulerModel.gScheduler.CloseHistoryFile(false);
					lBHistoryLoadFailed = true;
				}
				catch (Exception ex)
				{
					SynchroDesktopSession.ProjectModel.ErrorLog.AddError(CommonConstants.MSG_TYPE_WARNING, ex.Message);
					SimSchedulerModel.gScheduler.SetForNoFile();
					atd.FrameSNet().project.FileName = string.Empty;
					atd.ClearNet(atd.FrameSNet());
					lBFatalError = true;
				}

				SimSchedulerModel.gScheduler.clearSeedReason();
				if (!lBFatalError && !SimSchedulerModel.gScheduler.DataAvailable() && !lErrorWnd.ErrorCheck.CheckSimtrafficForErrors(atd.FrameSNet(), 0, "%any%"))
				{
					atd.FrameSNet().project.FileName = string.Empty;
					atd.ClearNet(atd.FrameSNet());
					lBFatalError = true;
				}
				//// must come after CheckNet
				if (!lBFatalError && !lBHistoryLoadFailed)
				{
					if (!SimSchedulerModel.gScheduler.mHistoryManager.mHistoryManagerState.Contains(sHistStateEnum.HIST_LINKINF))
					{
						SimSchedulerModel.gScheduler.SeedReason(new SetOf<sSeedReasonsEnum> { sSeedReasonsEnum.srNoFile });
						SimSchedulerModel.gScheduler.SeedNetwork();

						atd.CopySimFile();
					}
					else if (!SimSchedulerModel.gScheduler.DataAvailable())
					{
						SimSchedulerModel.gScheduler.SeedReason(new SetOf<sSeedReasonsEnum> { sSeedReasonsEnum.srFileChanged });
						SimSchedulerModel.gScheduler.SeekSchedulerTime(SIM_TimeOffsetEnum.SIM_TIME_OFFSET_ABSOLUTE, 0);
					}
					else
					{
						if (SimstatusFrmUnit.frmSimStatusWnd != null)
						{
							SimstatusFrmUnit.frmSimStatusWnd.Close();
							SimstatusFrmUnit.frmSimStatusWnd = null;
						}

						SimSchedulerModel.gScheduler.SeekSchedulerTime(SIM_TimeOffsetEnum.SIM_TIME_OFFSET_ABSOLUTE, 0);
						SimSchedulerModel.gScheduler.StartPlayMode(SimSchedulerModel.gScheduler.mTicksPerPlayDecaSecond);
						aPlayingDoOpenFile = true;
					}
				}

				atd.mTerrainScene = null;
			}

			atd.mSchedulerScene = null;
			atd.mSchedulerScene = SimSchedulerModel.gScheduler.MakeSchedulerScene();

			if (!lBFatalError)
			{
				atd.FillRunCombo();

				atd.mFrameScaleFactor = atd.FrameSNet().mFeetPer4Points * 10;
				atd.ptScreen10.x = atd.FrameSNet().mNetworkScreenPoint.x * 10;
				atd.ptScreen10.y = atd.FrameSNet().mNetworkScreenPoint.y * 10;
				{
					lSimSettings = atd.FrameProject.CreateNetIniFileObject();
					if (lSimSettings.ReadInteger("ST Zoom", "X0", 0) == atd.FrameSNet().mNetworkScreenPoint.x &&
						lSimSettings.ReadInteger("ST Zoom", "Y0", 0) == atd.FrameSNet().mNetworkScreenPoint.y &&
						lSimSettings.ReadInteger("ST Zoom", "SCALE0", 0) == atd.FrameSNet().mFeetPer4Points)
					{
						atd.ptScreen10.x = lSimSettings.ReadInteger("ST Zoom", "X", atd.ptScreen10.x);
						atd.ptScreen10.y = lSimSettings.ReadInteger("ST Zoom", "Y", atd.ptScreen10.y);
						atd.mFrameScaleFactor = lSimSettings.ReadInteger("ST Zoom", "SCALE", atd.mFrameScaleFactor);
					}
					((IDisposable)lSimSettings).Dispose();
				}

				atd.FrameSNet().FindExts();
				atd.MapPanel1.SetPos(atd.ptScreen10, atd.mFrameScaleFactor);
				lXrect.L = atd.FrameSNet().mNetMinX * 10;
				lXrect.r = atd.FrameSNet().mNetMaxX * 10;
				lXrect.t = atd.FrameSNet().mNetMaxY * 10;
				lXrect.b = atd.FrameSNet().mNetMinY * 10;
				atd.MapPanel1.SetRange(lXrect);
				SimSchedulerModel.gScheduler.mFileIsReady = true;

				if (SimSchedulerModel.gScheduler.mHistoryManager.mHistoryManagerState.Contains(sHistStateEnum.HIST_LINKINF))
				{
					// PaintDynamic
					atd.PaintDynamic(100, true);
					SimSchedulerModel.gScheduler.SetInitialPlayTicks();
				}
			}

			atd.bDisablePaint = false;

			// Needs to work with a blank network - handled in ClearNet
			atd.FillBack();
			atd.PaintMap();

			atd.MapPanel1.FinishDraw();
			atd.UpdateScenarioDropdown();
		}
	}
}
