/*
 * Loads a simulation file into the SimTraffic frame window, either keeping the current network
 * when a quick-replace test passes or clearing it and rebuilding it from the file. The scheduler
 * is stopped and marked not ready first. An optional trial load then decides compatibility, and
 * the real load goes into owner.FrameProject, where any failure clears the network. Next, the
 * network is either error-checked and updated in place, or rebuilt and then seeded, seeked or
 * played depending on the history state. Last, the saved zoom is restored, the map range is set,
 * the file is marked ready and the map is repainted.
 */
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


/// <summary>
/// Static properties give global access to the frame window and the recorder.
/// </summary>
public class SimMainFrmUnit
{
    public static TST7FrameWnd ST7FrameWnd { get; set; }
	
    public static TSimRecorder VR { get; set; }
}

public partial class TST7FrameWnd : ThemedWindow, ISimMainSubView
{
	/// <summary>
	/// Has the same signature as FileOpenContext.DoOpenFile, including the ref flag that reports
	/// whether playback was started.
	/// </summary>
	private delegate void OpenFile_DoOpenFile(string aFileName, bool aQuickReplace, ref bool aPlaying, string aFileNetworkID);

	// ---- Internal routines -------
	private sealed partial class FileOpenContext
	{
		internal void DoOpenFile(string aFileName, bool aQuickReplace, ref bool aPlayingDoOpenFile, string aFileNetworkID)
		{
			SynchroStudioCore.SimTraffic.SimProject lSimProject;
			SynchroStudioCore.Models.Interfaces.ISimSettings lSimSettings = null;
			RectInfo lXrect = new RectInfo();

			// mFileIsReady stays false for the whole reload and is set true again only at the end
			// of a non-fatal load.
			SimSchedulerModel.gScheduler.StopScheduler();
			SimSchedulerModel.gScheduler.mFileIsReady = false;

			bool lBCompatibleVersion = false;
			lBCompatibleVersion = false;

			Boolean lBFatalError = false;
			bool lBHistoryLoadFailed = false;
			// This path loads the file into a temporary SimProject only to decide whether the
			// current network can be kept, and that project is freed afterwards.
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
					// new Guid throws FormatException if the ID string is not a valid GUID.
					Guid netGuid = new Guid(aFileNetworkID);
					lSimProject.SetActiveNetwork(netGuid);
				}
				// The network counts as compatible only if the load succeeded and the current
				// network allows a quick swap to the loaded active network.
				lBCompatibleVersion = lLoadResult.Success && (owner.FrameSNet().AllowQuick(lSimProject.ActiveNetwork));
				if (lLoadResult.Success)
					lSimProject.ActiveNetwork.SetCheckSum((SynchroStudioCore.Common.Interfaces.ICheckSummable)SimSchedulerModel.gScheduler);
				if (lLoadResult.Success && owner.FrameSNet().GetCheckSum() == lSimProject.ActiveNetwork.GetCheckSum())
				{
					// The intersection equals {HIST_LINKINF} only when linked history is set
					// without repeat or playing. For example, {HIST_LINKINF} forces a full
					// rebuild, while {HIST_LINKINF, sPlayingHistory} keeps the network.
					if ((SimSchedulerModel.gScheduler.mHistoryManager.mHistoryManagerState * new SetOf<sHistStateEnum> { sHistStateEnum.HIST_LINKINF, sHistStateEnum.sRepeatHistory, sHistStateEnum.sPlayingHistory }) == new SetOf<sHistStateEnum> { sHistStateEnum.HIST_LINKINF })
					{
						lBCompatibleVersion = false;
					}
				}

				DelphiFunctions.FreeAndNil<SynchroStudioCore.SimTraffic.SimProject>(ref lSimProject);
			}

			// Any incompatible outcome, including a skipped quick-replace test, clears the list
			// before the full load.
			if (!lBCompatibleVersion)
			{
				owner.ClearList();
			}

			SimSchedulerModel.gScheduler.clearSeedReason();
			try
			{
				// An empty fileName counts as fatal, so the network is cleared below instead of
				// loaded.
				if (fileName != String.Empty)
				{
					Result lLoadResult = ((SynchroStudioCore.SimTraffic.SimProject)owner.FrameProject).Load(fileName);
					if (lLoadResult.Success)
					{
						NetManagerHelper.gNetManager.LoadMapSettingsFromINI(false);
						((SynchroStudioCore.SimTraffic.SimNetwork)owner.FrameProject.ActiveNetwork).InitializeActiveNetwork();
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
				// Load exceptions are logged and recorded in the project error log rather than
				// rethrown, then handled like a failed load.
				owner._log.Error("File Load Errorin OpenFile:", ex1);
				SynchroDesktopSession.ProjectModel.ErrorLog.AddError("OpenFile", ex1.Message);
				lBFatalError = true;
			}
			if (lBFatalError)
			{
				owner.FrameSNet().project.FileName = string.Empty;
				owner.ClearNet(owner.FrameSNet());
				lBCompatibleVersion = false;
			}
			else if (aFileNetworkID != String.Empty)
			{
				// After a good load, the requested network is made active and its map settings are
				// reloaded.
				Guid netGuid = new Guid(aFileNetworkID);
				owner.FrameSNet().project.SetActiveNetwork(netGuid);
				NetManagerHelper.gNetManager.LoadMapSettingsFromINI(false);
			}
			owner.NetManager().SetupVehicleConsts();

			owner.UpdateCaption();
			// Painting stays suppressed until the rebuild below finishes and bDisablePaint is
			// reset.
			owner.bDisablePaint = true;
			SimErrorMemoWnd lErrorWnd = SimErrorMemoWnd.InitErrorCheckWindow(owner, "SimTraffic: Errors and Warnings", "To sort and review errors, use 'Check For Errors' in 'Animate' menu", false);

			if (lBCompatibleVersion)
			{
				// On the compatible path the existing network is reused, and a failed error check
				// drops it and puts the scheduler into the no-file state.
				if (!lErrorWnd.ErrorCheck.CheckSimtrafficForErrors(owner.FrameSNet(), 0, "%any%"))
				{
					SimSchedulerModel.gScheduler.SetForNoFile();
					owner.FrameSNet().project.FileName = string.Empty;
					owner.ClearNet(owner.FrameSNet());
					lBFatalError = true;
				}
				else
				{
					SimSchedulerModel.gScheduler.UpdateNetwork();
					owner.FillBack();
				}
			}
			else
			{
				try
				{
					{
						SimSchedulerModel.gScheduler.MakeNetwork();
						owner.miSSAMExport.IsChecked = SimSchedulerModel.gScheduler.mWriteVehTrajectoryFile;
					}
				}
				catch (SimHistoryLoadException)
				{
					// An invalid history file is only a warning: the history is closed and
					// lBHistoryLoadFailed skips the seeding and playback below, but the network
					// stays loaded.
					if (!string.IsNullOrWhiteSpace(aFileName))
					{
						owner._log.Info($"{aFileName} - {CommonConstants.MSG_TYPE_WARNING}: {CommonConstants.MSG_SIM_HST_FILE_NOT_VALID}");
						SynchroDesktopSession.ProjectModel.ErrorLog.AddError(CommonConstants.MSG_TYPE_WARNING, CommonConstants.MSG_SIM_HST_FILE_NOT_VALID);
					}

					SimSchedulerModel.gScheduler.CloseHistoryFile(false);
					lBHistoryLoadFailed = true;
				}
				catch (Exception ex)
				{
					// Any other exception while building the network is fatal and clears it.
					SynchroDesktopSession.ProjectModel.ErrorLog.AddError(CommonConstants.MSG_TYPE_WARNING, ex.Message);
					SimSchedulerModel.gScheduler.SetForNoFile();
					owner.FrameSNet().project.FileName = string.Empty;
					owner.ClearNet(owner.FrameSNet());
					lBFatalError = true;
				}

				SimSchedulerModel.gScheduler.clearSeedReason();
				// The error check runs only when nothing is fatal yet and the scheduler has no
				// data.
				if (!lBFatalError && !SimSchedulerModel.gScheduler.DataAvailable() && !lErrorWnd.ErrorCheck.CheckSimtrafficForErrors(owner.FrameSNet(), 0, "%any%"))
				{
					owner.FrameSNet().project.FileName = string.Empty;
					owner.ClearNet(owner.FrameSNet());
					lBFatalError = true;
				}
				//// must come after CheckNet
				if (!lBFatalError && !lBHistoryLoadFailed)
				{
					// Without linked history the network is seeded fresh and the sim file copied.
					// With linked history but no data, the seed reason is set to file changed and
					// the scheduler seeks to time 0. Otherwise the status window is closed, the
					// scheduler seeks to 0 and playback starts.
					if (!SimSchedulerModel.gScheduler.mHistoryManager.mHistoryManagerState.Contains(sHistStateEnum.HIST_LINKINF))
					{
						SimSchedulerModel.gScheduler.SeedReason(new SetOf<sSeedReasonsEnum> { sSeedReasonsEnum.srNoFile });
						SimSchedulerModel.gScheduler.SeedNetwork();

						owner.CopySimFile();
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
						// The caller learns through this ref flag that playback is now running.
						aPlayingDoOpenFile = true;
					}
				}

				owner.mTerrainScene = null;
			}

			owner.mSchedulerScene = null;
			// The scheduler scene is rebuilt on every path, even after a fatal error.
			owner.mSchedulerScene = SimSchedulerModel.gScheduler.MakeSchedulerScene();

			if (!lBFatalError)
			{
				owner.FillRunCombo();

				// View values are kept in tenths. For example, mFeetPer4Points 5 gives a scale
				// factor of 50, and a screen point of (12, 7) gives ptScreen10 (120, 70).
				owner.mFrameScaleFactor = owner.FrameSNet().mFeetPer4Points * 10;
				owner.ptScreen10.x = owner.FrameSNet().mNetworkScreenPoint.x * 10;
				owner.ptScreen10.y = owner.FrameSNet().mNetworkScreenPoint.y * 10;
				{
					lSimSettings = owner.FrameProject.CreateNetIniFileObject();
					// The saved zoom is applied only if its stored base point and scale match the
					// current network, so a stale zoom from a changed network is ignored. Missing
					// keys read as 0.
					if (lSimSettings.ReadInteger("ST Zoom", "X0", 0) == owner.FrameSNet().mNetworkScreenPoint.x &&
						lSimSettings.ReadInteger("ST Zoom", "Y0", 0) == owner.FrameSNet().mNetworkScreenPoint.y &&
						lSimSettings.ReadInteger("ST Zoom", "SCALE0", 0) == owner.FrameSNet().mFeetPer4Points)
					{
						owner.ptScreen10.x = lSimSettings.ReadInteger("ST Zoom", "X", owner.ptScreen10.x);
						owner.ptScreen10.y = lSimSettings.ReadInteger("ST Zoom", "Y", owner.ptScreen10.y);
						owner.mFrameScaleFactor = lSimSettings.ReadInteger("ST Zoom", "SCALE", owner.mFrameScaleFactor);
					}
					((IDisposable)lSimSettings).Dispose();
				}

				owner.FrameSNet().FindExts();
				owner.MapPanel1.SetPos(owner.ptScreen10, owner.mFrameScaleFactor);
				// The range is in tenths too, with top taken from the largest Y, so Y grows
				// upward.
				lXrect.L = owner.FrameSNet().mNetMinX * 10;
				lXrect.r = owner.FrameSNet().mNetMaxX * 10;
				lXrect.t = owner.FrameSNet().mNetMaxY * 10;
				lXrect.b = owner.FrameSNet().mNetMinY * 10;
				owner.MapPanel1.SetRange(lXrect);
				SimSchedulerModel.gScheduler.mFileIsReady = true;

				// With linked history, the first frame is painted and the initial play ticks are
				// set.
				if (SimSchedulerModel.gScheduler.mHistoryManager.mHistoryManagerState.Contains(sHistStateEnum.HIST_LINKINF))
				{
					// PaintDynamic
					owner.PaintDynamic(100, true);
					SimSchedulerModel.gScheduler.SetInitialPlayTicks();
				}
			}

			// This runs even after a fatal error, so the map is repainted for a blank network too.
			owner.bDisablePaint = false;

			// Needs to work with a blank network - handled in ClearNet
			owner.FillBack();
			owner.PaintMap();

			owner.MapPanel1.FinishDraw();
			owner.UpdateScenarioDropdown();
		}
	}
}
