/*
 * Drives simulation playback from a toolbar of buttons, a speed combo box and a time slider, and
 * sends each action to the shared SimSchedulerModel.gScheduler. Seeks and playback are refused
 * while the scheduler is seeding or recording. The slider works in units five times coarser than
 * scheduler time: DisplayPlayTime divides scheduler times by 5 to place the slider, and
 * TimeCtlChange multiplies slider values by 5 to seek. Two guard flags, TimeCtlUpdating and
 * _speedComboUpdating, stop values written from code from being replayed as user input. SetSpeed
 * and Pause1Click start, reverse or stop the scheduler, then call SetPlayPause to update IsPlaying
 * and the button icon together.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using log4net;
using SynchroStudio.Common.SupportClasses;
using SynchroStudio.Common.UI.Controls;
using SynchroStudio.Models;
using SynchroStudio.SimTraffic.Models;
using Synchro.BingMaps.Com;
using SynchroStudioCore.Common.AppValidation;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12;
using SynchroStudioCore.Models.V12.Core;
namespace SynchroStudio.SimTraffic.Views
{
	public partial class PlayBackPanel : UserControl
	{
#region Properties

		/// <summary>
		/// Re-entrancy guard for SetSpeed: while it is true, SetSpeed returns at once, so setting
		/// cboSpeed.SelectedIndex inside SetSpeed cannot start a second speed change.
		/// </summary>
		private bool _speedComboUpdating = false;

		// called by the viewport to resume playback when run/pause button is clicked,
		// or play is triggered by dragging the time slider.
		public event Action ResumePlay;
		/// <summary>
		/// Set by SetPlayPause along with the icon; dxbPlayPauseClick reads it to decide whether a
		/// click pauses or plays.
		/// </summary>
		public bool IsPlaying { get; set; }
		public bool TimeCtlUpdating { get; set; }

		#endregion Properties

		#region Constructors

		public PlayBackPanel()
		{
			this.InitializeComponent();
		}

		#endregion Constructors

		#region Public Methods

		public void TimeCtlChange(object Sender,System.Windows.RoutedPropertyChangedEventArgs<double> e)
		{
			// Returns while DisplayPlayTime or this method is writing the slider, so a value set
			// from code is not turned back into a scheduler seek; it also returns before the
			// control is loaded.
			if (this.TimeCtlUpdating || !this.IsLoaded)
			{
				return;
			}

			if (SimSchedulerModel.gScheduler.IsSeedingOrRecording())
			{
				return;
			}

			this.TimeCtlUpdating = true;// avoid event storm

			// The offset is measured from the slider minimum, so it counts from the start of the
			// history. The int cast applies before the multiplication: minimum 0 and new value
			// 20.7 give (int)20.7 * 5 = 100.
			SimSchedulerModel.gScheduler.SeekSchedulerTime(SIM_TimeOffsetEnum.SIM_TIME_OFFSET_ABSOLUTE, 
				(int) (e.NewValue - this.TimeCtl.Minimum) * 5);
			this.TimeCtlUpdating = false;
		}

		public void cboSpeedChange(object Sender,RoutedEventArgs e)
		{
			this.SetSpeed((this.cboSpeed).SelectedIndex);
		}

		public void RewindClick(object Sender,RoutedEventArgs e)
		{
            if (SimSchedulerModel.gScheduler.IsSeedingOrRecording())
            {
                return;
            }

            // Absolute offset 0 is the start of the history, the same origin that FFClick and
            // TimeCtlChange use.
            SimSchedulerModel.gScheduler.SeekSchedulerTime(SIM_TimeOffsetEnum.SIM_TIME_OFFSET_ABSOLUTE,0);
		}
		public void FrameBackClick(object Sender,RoutedEventArgs e)
		{
            if (SimSchedulerModel.gScheduler.IsSeedingOrRecording())
            {
                return;
            }

            SimSchedulerModel.gScheduler.SeekSchedulerTime(SIM_TimeOffsetEnum.SIM_TIME_OFFSET_RELATIVE,5* -1);

			// Records when a frame-step button was pressed, as FrameAdvClick also does, in state
			// shared through SimCommonVariablesModel.
			SimCommonVariablesModel.pressedTime = CommonSystemUnit.GetTickCount64();
			SimCommonVariablesModel.IsPlaybackButtonPressed = true;
		}
		public void FrameAdvClick(object Sender,RoutedEventArgs e)
		{
            if (SimSchedulerModel.gScheduler.IsSeedingOrRecording())
            {
                return;
            }

            SimCommonVariablesModel.pressedTime = CommonSystemUnit.GetTickCount64();
			SimCommonVariablesModel.IsPlaybackButtonPressed = true;
            SimSchedulerModel.gScheduler.SeekSchedulerTime(SIM_TimeOffsetEnum.SIM_TIME_OFFSET_RELATIVE, 5);
		}
		public void FFClick(object Sender,RoutedEventArgs e)
		{
            if (SimSchedulerModel.gScheduler.IsSeedingOrRecording())
            {
                return;
            }

            // Absolute offsets count from the start time, so end minus start lands on the last
            // recorded time; for example, start 3000 and end 9000 seek to offset 6000.
            SimSchedulerModel.gScheduler.SeekSchedulerTime(SIM_TimeOffsetEnum.SIM_TIME_OFFSET_ABSOLUTE,SimSchedulerModel.gScheduler.GetEndHistTime() - SimSchedulerModel.gScheduler.GetStartHistTime());
		}

		public void dxbPlayPauseClick(object Sender,RoutedEventArgs e)
		{
			if (this.IsPlaying)
			{
				this.Pause1Click();
			}
			else
			{
				this.PlayClick();
            }
		}

		/// <summary>
		/// spd is a combo index compared with SC_SPEED_PAUSE. An equal index stops the scheduler, a
		/// lower one starts reverse play and a higher one starts forward play, both at the rate
		/// speedValues[spd]. An index outside the eleven-entry table throws, and CommonExceptions
		/// reports the error instead of letting it propagate. While seeding or recording, the
		/// method returns before touching the combo or the scheduler.
		/// </summary>
		public void SetSpeed(int spd)
		{
			if (this._speedComboUpdating)
			{
				return;
			}

			try
			{
				this._speedComboUpdating = true;

				int[] speedValues = {12,25,50,100,200,100,200,100,50,25,12};
                if (SimSchedulerModel.gScheduler.IsSeedingOrRecording())
                {
                    return;
                }

                this.cboSpeed.SelectedIndex = spd;// shouldn't trigger events if updating flag is set
				if (spd == ((int)SynchroStudio.SimTraffic.Models.SimSchedulerModel.ScSpeed.SC_SPEED_PAUSE))
				{
					SimSchedulerModel.gScheduler.StopScheduler();

                    this.SetPlayPause(false);

				}
				else if (spd < ((int) SynchroStudio.SimTraffic.Models.SimSchedulerModel.ScSpeed.SC_SPEED_PAUSE))
				{
					SimSchedulerModel.gScheduler.StartReversePlayMode(speedValues[spd]);

					this.SetPlayPause(true);
				}
				else
				{
					//canot play if seeding or recording
					if (SimSchedulerModel.gScheduler.IsSeedingOrRecording())
					{
                    return;
                    }

					SimSchedulerModel.gScheduler.StartPlayMode(speedValues[spd]);

					this.SetPlayPause(true);
				}
			}
			catch (Exception e)
			{
				CommonExceptions.PrepareAndRaiseException(SynchroDesktopSession.ProjectModel,e.Message,"PlayBackPanel.SetSpeed",TExceptionLevel.elError,"Main");
			}

			finally
			{
				// Cleared here so that the early returns inside the try also release the guard.
				this._speedComboUpdating = false;
			}
		}

		/// <summary>
		/// Stops the scheduler directly rather than through SetSpeed, then moves the combo to the
		/// pause entry to match.
		/// </summary>
		public void Pause1Click()
		{
			SimSchedulerModel.gScheduler.StopScheduler();

			this.SetPauseComboIndex();

			this.SetPlayPause(false);
		}

		public void SetPauseComboIndex()
		{
			this.cboSpeed.SelectedIndex = (int) (SynchroStudio.SimTraffic.Models.SimSchedulerModel.ScSpeed.SC_SPEED_PAUSE);
		}

		/// <summary>
		/// Updates IsPlaying and the glyph together; 3.png is used while playing and 2.png while
		/// paused.
		/// </summary>
		public void SetPlayPause(bool aPlay)
		{
            this.dxbPlayPause.Glyph = null;// Prevents intermittent invisibility of button

            if (aPlay)
			{
				this.IsPlaying = true;
				this.dxbPlayPause.Glyph = new BitmapImage(new Uri("pack://application:,,,/SimTraffic/Images/ImageList26/3.png"));

            }
			else
			{
				this.IsPlaying = false;
				this.dxbPlayPause.Glyph = new BitmapImage(new Uri("pack://application:,,,/SimTraffic/Images/ImageList26/2.png"));

            }
			this.dxbPlayPause.InvalidateVisual();
		}

		/// <summary>
		/// Raises ResumePlay before SetSpeed, so listeners act before the scheduler starts at
		/// normal speed. SetSpeed still refuses to start while seeding or recording.
		/// </summary>
		public void PlayClick()
		{
			if (this.ResumePlay != null)
			{
				this.ResumePlay();
			}

            this.SetSpeed((int) SimSchedulerModel.ScSpeed.SC_SPEED_NORMAL);
		}

		public void DisplaySpeed()
		{
			// The value from GetSpd is used directly as a combo index, so it must fall within the
			// combo's item range.
			this.cboSpeed.SelectedIndex = SimSchedulerModel.gScheduler.GetSpd();
		}

		/// <summary>
		/// tCur, the start time and the scheduled finish time are all in scheduler units. The
		/// slider holds them divided by 5 with integer division, so a span of 0 to 9000 gives a
		/// slider range of 0 to 1800.
		/// </summary>
		public void DisplayPlayTime(int tCur)
		{
			int minTime = 0;
			int maxTime = 0;

            maxTime = SimSchedulerModel.gScheduler.ScheduledFinishTime();
            minTime = SimSchedulerModel.gScheduler.GetStartHistTime();

			// Set before the slider is written, so that if these writes raise TimeCtlChange it
			// returns without seeking.
			this.TimeCtlUpdating = true;

			if (this.TimeCtl.Name == "TimeCtl")
			{
				this.TimeCtl.Minimum = minTime / 5;
				this.TimeCtl.Maximum = maxTime / 5;
				this.TimeCtl.Value = tCur / 5;

                // This sets the tick frequency based on the simulation time which gives a balance of speed and compactness
                if (maxTime - minTime <= 1200)
                {
                        TimeCtl.TickFrequency = 4 * 5;
                }
                else if (maxTime - minTime <= 3000)
                {
                        // For example, a span of 2400 falls in this band and gets 12 * 5 = 60
                        // slider units between ticks.
                        TimeCtl.TickFrequency = 12 * 5;
                }
                else if (maxTime - minTime <= 6000)
                {
                        TimeCtl.TickFrequency = 24 * 5;
                }
                else if (maxTime - minTime <= 18000)
                {
                    TimeCtl.TickFrequency = 48 * 5;
                }
                else if (maxTime - minTime <= 36000)
                {
                    TimeCtl.TickFrequency = 120 * 5;
                }
                else
                {
                    TimeCtl.TickFrequency = 240 * 5;
                }

                if (this.MinTime.Name == "MinTime")
                {
                    // FromOADate takes days, so dividing by 24 * 3600 * 10 reads the time as
                    // tenths of a second. A value of 36000 becomes 0.041667 days, shown as 1:00
                    // AM.
                    this.MinTime.Content = DateTime.FromOADate(
                    minTime / (24.0 * 3600.0 * 10)).ToString("h:mm tt");
                }
                if (this.MaxTime.Name == "MaxTime")
                {
                    this.MaxTime.Content = DateTime.FromOADate(
                    maxTime / (24.0 * 3600.0 * 10)).ToString("h:mm tt");
                }

                if (this.TimeDisplay.Name == "TimeDisplay")
                {
                    this.TimeDisplay.Content = DateTime.FromOADate(
                        tCur / (24.0 * 3600.0 * 10)).ToString("h:mm:ss tt");
                }
                if (this.MinTime.Name == "MinTime")
                {
                    this.MinTime.Content = DateTime.FromOADate(minTime / (24.0 * 3600.0 * 10)).ToString("h:mm tt");
                }
                if (this.MaxTime.Name == "MaxTime")
                {
                    this.MaxTime.Content = DateTime.FromOADate(maxTime / (24.0 * 3600.0 * 10)).ToString("h:mm tt");
                }
                if (this.TimeDisplay.Name == "TimeDisplay")
                {
                    this.TimeDisplay.Content = DateTime.FromOADate(tCur / (24.0 * 3600.0 * 10)).ToString("h:mm:ss tt");
                }

                this.TimeCtlUpdating = false;
            }
		}
        #endregion Public Methods

        /// <summary>
        /// Moves keyboard focus to the slider on any mouse press in the grid; as a preview event,
        /// this runs before child controls handle the press.
        /// </summary>
        private void GridPreviewMouseDown(object sender , System.Windows.Input.MouseButtonEventArgs e)
        {
            System.Windows.Input.Keyboard.Focus(TimeCtl);
        }
    }
}
