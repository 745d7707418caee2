/*
 * Runs a delegate on a task while the calling UI thread keeps pumping messages, disabling the main
 * window and showing an overlay only if the work lasts past a countdown. A call goes StartWait,
 * task start, then StartMessagePump, which blocks in a nested dispatcher frame until the task
 * finishes. It then goes EndWait, then delivers the result or exception. One shared instance from
 * GetInstance is meant to be used, and FTaskRunning rejects a second call while one is active.
 */
using SynchroStudio.Common.SupportClasses;
using SynchroStudio.Synchro.Views;
using System;
using TProcedureOfObject = System.Action;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;

namespace SynchroStudio.Synchro
{
	public class TWaitLoader : IDisposable
	{
		public readonly static int AnimationCountdown = 1000; //how long to wait before showing the animation
		public readonly static int AnimationTimeout = 120000; //how long in milliseconds to wait before the wait animation shuts down


		internal DispatcherTimer countdownTimer;
		internal Window FMainForm;
		internal Window FParentForm;

		public Task FTask;
		public bool FTaskRunning;

		internal bool IsWaiting;
		public static TWaitLoader oWaitLoader { get; set; }

		private bool disposedValue;

		internal SynWaitLoaderOpaqueForm FrmOpaqueForm = new SynWaitLoaderOpaqueForm();

		/// <summary>
		/// Private, so instances come from GetInstance; the timer stays off until StartWait and
		/// fires once per wait because its tick disables it.
		/// </summary>
		private TWaitLoader()
		{
			countdownTimer = new DispatcherTimer();
			countdownTimer.IsEnabled = false;
			countdownTimer.Tick += countdownTimerTimer;
			countdownTimer.Interval = TimeSpan.FromMilliseconds(AnimationCountdown);
			FTaskRunning = false;
			FrmOpaqueForm = new SynWaitLoaderOpaqueForm();
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		private void countdownTimerTimer(object Sender, EventArgs e)
		{
			countdownTimer.IsEnabled = false;
			ShowWaitGraphic();
		}

		/// <summary>
		/// PushFrame runs a nested message loop, so timers, rendering and input keep working while
		/// this call blocks; the continuation ends the loop when the task completes, faulted or
		/// not, and finally restores the UI.
		/// </summary>
		private void StartMessagePump()
		{
			try
			{
				DispatcherFrame frame = new DispatcherFrame();
				FTask.ContinueWith(t => frame.Continue = false);
				Dispatcher.PushFrame(frame);
			}
			finally
			{
				EndWait();
			}
		}
		private void StartWait()
		{
			FMainForm.IsEnabled = false;
			countdownTimer.IsEnabled = true;
			FTaskRunning = true;
		}

		private void ShowWaitGraphic()
		{
			//place at center of parent, even if it is not main form
			if (FParentForm != FMainForm)
			{
				// Centres by size only: a parent of 800x600 and an overlay of 200x100 give Left
				// 300 and Top 600/2-100/2-50 = 200; ToEven rounding turns 300.5 into 300.
				FrmOpaqueForm.Left = Math.Round(Convert.ToDouble((FParentForm.Width / 2.0) - (FrmOpaqueForm.Width / 2.0)), MidpointRounding.ToEven);
				FrmOpaqueForm.Top = Math.Round(Convert.ToDouble((FParentForm.Height / 2.0) - (FrmOpaqueForm.Height / 2.0) - 50), MidpointRounding.ToEven);
			}

			FrmOpaqueForm.Show();
		}

		private void EndWait()
		{
			countdownTimer.IsEnabled = false;

			FrmOpaqueForm.Hide();

			FMainForm.IsEnabled = true;
			FTaskRunning = false;


		}

		protected virtual void Dispose(bool disposing)
		{
			if (!disposedValue)
			{
				if (disposing)
				{
					countdownTimer.Stop();
					countdownTimer = null;

					FrmOpaqueForm = null;
				}
				disposedValue = true;
			}
		}

		public static TWaitLoader GetInstance()
		{
			TWaitLoader temp = new TWaitLoader();
			if (oWaitLoader == null)
			{
				oWaitLoader = new TWaitLoader();
			}
			return oWaitLoader;
		}

		/// <summary>
		/// Displays the wait dialog and starts a Task for waiting
		/// </summary>
		public void WaitForProcedure(
			TProcedureOfObject aProc,
			Window aParentForm,
			Window aMainForm,
			string aExceptionModule)
		{
			Exception instanceException = new Exception();
			try
			{
				FParentForm = aParentForm;
				FMainForm = aMainForm;

				// Guards against re-entry, which the nested message loop makes possible from a UI
				// event during a wait.
				if (FTaskRunning == true)
				{
					throw new Exception("Cannot have multiple instances of TWaitLoader");
				}

				StartWait();

				FTask = new Task(
					() =>
					{
						try
						{
							aProc();
							FTaskRunning = false;
						}
						catch (Exception e)
						{
							// The rethrow inside Invoke surfaces on the task thread, so the task
							// ends faulted and the error reaches the caller through GetResult.
							FMainForm.Dispatcher.Invoke(() =>
							{
								EndWait();
								throw e;
							});
						}
					}
				);
				FTask.Start();

				StartMessagePump();
				FTask.GetAwaiter().GetResult();
			}
			catch (Exception e)
			{
				EndWait();
				throw e;
			}
		}


		/// <summary>
		/// Displays the wait dialog and starts a Task for waiting
		/// </summary>
		public T WaitForFunction<T>(Func<T> Func, Window aParentForm, Window aMainForm, T aDefaultReturnValue, string aExceptionModule)
		{
			Exception instanceException = new Exception();
			try
			{
				FParentForm = aParentForm;
				FMainForm = aMainForm;

				if (FTaskRunning == true)
				{
					throw new Exception("Cannot have multiple instances of TWaitLoader");
				}

				StartWait();

				var task = new Task<T>(() =>
				{
					try
					{
						T RT = aDefaultReturnValue;
						RT = Func();
						FTaskRunning = false;
						return RT;
					}
					catch (Exception e)
					{
						FMainForm.Dispatcher.Invoke(() =>
						{
							EndWait();
							throw e;
						});
					}
					return default(T);
				});
				FTask = task;
				task.Start();

				StartMessagePump();
				// Result wraps a task failure in AggregateException, whereas GetResult in
				// WaitForProcedure rethrows the original exception.
				return task.Result;
			}
			catch (Exception e)
			{
				EndWait();
				throw e;
			}
		}
	}
}
