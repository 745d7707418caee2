/*
 * Collects actuated-controller statistics per simulation interval, keyed by the scheduler's
 * mCurSimulationInterval, plus a running total and per-run copies for multi-run averaging.
 * BeginInterval creates or clears the current slot, the Add and Hit calls record into it, and
 * EndInterval finalizes it and folds it into mActStatTot. Read loads either this object or a run
 * copy, and AverageRuns rebuilds the intervals and total as the mean of runStats[1..nRuns].
 */
using SynchroStudio.Graphics;
using SynchroStudio.SimTraffic.Models;
using SynchroStudioCore.Common.SupportClasses;
using System;
using System.IO;
using System.Runtime.InteropServices;

#pragma warning disable CS0168, CS0219, IDE1006, IDE0060
namespace SynchroStudio.Common.SupportClasses
{
	public class TActStatistics : IDisposable
	{
		public SIM_ActStatisticsIntvl[] stats = new SIM_ActStatisticsIntvl[StatsInterval.MAX_INTERVAL_ID + 1];

		public SIM_ActStatisticsIntvl mActStatTot = new SIM_ActStatisticsIntvl();

		public int nIntervals;

		public TActStatistics[] runStats = new TActStatistics[StatsInterval.MAX_MULTI_RUN_INDEX + 1];


		public void AddCycle(TActuatedController act, int t, int redDwell)
		{
			stats[SimSchedulerModel.gScheduler.mCurSimulationInterval].AddCycle(act, t, redDwell);
		}

		/// <summary>
		/// Phase numbers arrive 1-based and are passed on 0-based; the current slot must already
		/// exist, since BeginInterval or EndInterval is what creates it.
		/// </summary>
		public void AddPhase(int p, int grn, sActTermCodeEnum tc)
		{
			stats[SimSchedulerModel.gScheduler.mCurSimulationInterval].AddPhase(p - 1, grn, tc);
		}

		public void AddPhaseInfo(int p, int max, int min, SIM_RecallTypeEnum rec)
		{
			stats[SimSchedulerModel.gScheduler.mCurSimulationInterval].AddPhaseInfo(p - 1, max, min, rec);
		}

		public void AverageRuns(int nRuns)
		{
			int i = 0, j = 0;
			for (i = 0; i <= StatsInterval.MAX_INTERVAL_ID; i++)
			{
				if (stats[i] == null)
				{
					stats[i] = new SIM_ActStatisticsIntvl();
				}
				stats[i].Clear();
			}
			mActStatTot.Clear();
			// Runs are indexed from 1, each runStats[j] up to nRuns must be loaded, and the second
			// argument to AddIntvl is true only for the first run.
			for (j = 1; j <= nRuns; j++)
			{
				for (i = 0; i <= nIntervals; i++)
				{
					if (runStats[j].stats[i] != null)
					{
						stats[i].AddIntvl(runStats[j].stats[i], j == 1);
					}
				}
				mActStatTot.AddIntvl(runStats[j].mActStatTot, j == 1);
			}
			// With no runs, every slot and the total stay cleared and nothing is divided.
			if (nRuns == 0) return;
			for (i = 0; i <= StatsInterval.MAX_INTERVAL_ID; i++)
			{
				stats[i].divide(nRuns);
			}
			mActStatTot.divide(nRuns);
		}

		public void BeginInterval()
		{
			int curIntv = SimSchedulerModel.gScheduler.mCurSimulationInterval;
			nIntervals = System.Math.Max(nIntervals, curIntv);
			if (stats[curIntv] == null)
			{
				stats[curIntv] = new SIM_ActStatisticsIntvl();
			}
			else
			{
				stats[curIntv].Clear();
			}
		}

		public void EndInterval()
		{
			int curIntv = SimSchedulerModel.gScheduler.mCurSimulationInterval;
			if (stats[curIntv] == null)
			{
				stats[curIntv] = new SIM_ActStatisticsIntvl();
			}
			stats[curIntv].EndInterval();
			// The second argument is true only when the current interval equals nSeedIntvls().
			mActStatTot.AddIntvl(stats[curIntv], SimSchedulerModel.gScheduler.mCurSimulationInterval == SimSchedulerModel.gScheduler.nSeedIntvls());
		}

		public void HitPhase(int p)
		{
			stats[SimSchedulerModel.gScheduler.mCurSimulationInterval].HitPhase(p - 1);
		}

		public void Read(FileStream bf, int run)
		{
			int j = 0;
			if (run > 0)
			{
				if (runStats[run] == null)
				{
					runStats[run] = new TActStatistics();
				}
				runStats[run].Read(bf, 0);
				return;
			}
			var c = new byte[4];
			// Reads a 4-byte int count in the platform's byte order, then nIntervals + 1 interval
			// blocks (0 through nIntervals), then the total.
			bf.Read(c, 0, Marshal.SizeOf<int>(nIntervals));
			nIntervals = BitConverter.ToInt32(c, 0);
			for (j = 0; j <= nIntervals; j++)
			{
				if (stats[j] == null)
				{
					stats[j] = new SIM_ActStatisticsIntvl();
				}
				stats[j].Read(bf);
			}
			mActStatTot.Read(bf);
		}

		public TActStatistics()
		{
			int ss = 0;
			nIntervals = 0;
			for (ss = 0; ss <= StatsInterval.MAX_INTERVAL_ID; ss++)
			{
				stats[ss] = null;
			}
			mActStatTot = new SIM_ActStatisticsIntvl();
		}

		#region IDisposable Support
		private bool disposedValue = false;

		protected virtual void Dispose(bool disposing)
		{
			if (!disposedValue)
			{
				if (disposing)
				{
					int ss = 0;
					nIntervals = 0;
					for (ss = 0; ss <= StatsInterval.MAX_INTERVAL_ID; ss++)
					{
						stats[ss] = null;
					}
					for (ss = 1; ss <= StatsInterval.MAX_MULTI_RUN_INDEX; ss++)
					{
						DelphiFunctions.FreeAndNil<TActStatistics>(ref runStats[ss]);
					}
					mActStatTot = null;
				}
				disposedValue = true;
			}
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
		#endregion

		/// <summary>
		/// A negative iv returns the total; otherwise the slot is returned, which is null for an
		/// interval never begun or read.
		/// </summary>
		public SIM_ActStatisticsIntvl GetInterval(int iv)
		{
			var ret = new SIM_ActStatisticsIntvl();
			if (iv >= 0)
			{
				ret = stats[iv];
			}
			else
			{
				ret = mActStatTot;
			}
			return ret;
		}

		/// <summary>
		/// Keeps the interval objects but clears them, and frees every run copy.
		/// </summary>
		public void Clear()
		{
			int i = 0, j = 0;
			nIntervals = 0;
			for (i = 0; i <= StatsInterval.MAX_INTERVAL_ID; i++)
			{
				if (stats[i] != null)
				{
					stats[i].Clear();
				}
			}
			for (j = 1; j <= StatsInterval.MAX_MULTI_RUN_INDEX; j++)
			{
				DelphiFunctions.FreeAndNil<TActStatistics>(ref runStats[j]);
			}
			mActStatTot.Clear();
		}
	}
}
#pragma warning restore CS0168, CS0219, IDE1006, IDE0060
