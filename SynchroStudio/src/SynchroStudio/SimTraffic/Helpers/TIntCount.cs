/*
 * Collects per-direction interval counts for one intersection and reduces them to volumes: a
 * running total, each day's busiest hour with its peak-hour factor, and, across days, the sum, sum
 * of squares and maximum of those daily peaks. Callers repeat StartCount, then AddCount for each
 * movement, then DoneCount for every interval. StartCount also closes the previous day whenever
 * the date changes. SetIntData ends the run by flushing the last day and writing one chosen volume
 * set, and optionally the PHF, to the node. Per-status arrays use slot 0 for FULL_COUNT and slot 1
 * for MANUAL_COUNT.
 */
using System;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Common.Structs;
using SynchroStudioCore.Common.AppValidation;
using SynchroStudioCore.Common.Constants;
using SynchroStudioCore.Models.V12.Core;

namespace SynchroStudio.SimTraffic.Helpers;

public class TIntCount
{
	/// <summary>
	/// Slot 0 is the interval being filled. When intervals arrive back to back, StartCount shifts
	/// older ones into slots 1 to 3, so the four slots together form the latest hour of 15-unit
	/// counts.
	/// </summary>
	public TCount[] curCounts = new TCount[4];
	public TCount[] sumAll = new TCount[2];
	/// <summary>
	/// Number of consecutive 15-unit intervals closed since the back-to-back run last broke; a
	/// rolling hour is checked only once this reaches 4.
	/// </summary>
	public int nCounts;
	public int curDuration;
	public int curTime;
	public long curDate;
	/// <summary>
	/// Busiest hour of the current day for each status; bDayPeak marks whether one was found.
	/// </summary>
	public TCount[] cntDayPeak = new TCount[2];
	public bool[] bDayPeak = new bool[2];
	/// <summary>
	/// Largest daily peak over all days, per status.
	/// </summary>
	public TCount[] cntMaxPeak = new TCount[2];
	public bool[] bMaxPeak = new bool[2];
	/// <summary>
	/// cntPeak, numPeak and sumPeakSquare hold the sum, count and sum of squared totals of daily
	/// peaks, which SetIntData turns into a mean and standard deviation.
	/// </summary>
	public TCount[] cntPeak = new TCount[2];
	public int[] numPeak = new int[2];
	public double[] sumPeakSquare = new double[2];
	/// <summary>
	/// PHF for the current day's peak and its across-day sum and count; these are filled only for
	/// peaks built from four 15-unit intervals.
	/// </summary>
	public TCount[] cntDayPHF = new TCount[2];
	public bool[] bHavePHF = new bool[2];
	public TCount[] cntPHF = new TCount[2];
	public int[] numPHF = new int[2];

	public TIntCount()
	{
		Clear();
	}

	/// <summary>
	/// Stores one movement's volume in the current interval. The interval status becomes the
	/// highest status passed so far, so the interval carries the highest status of any of its
	/// movements.
	/// </summary>
	public void AddCount(int d, DirectionEnum lg, int vol, eCntStat cs)
	{
		curCounts[0].LGVols[d, (int)lg] = vol;
		curCounts[0].LGStats[d, (int)lg] = cs;
		if (curCounts[0].Stat < cs)
		{
			curCounts[0].Stat = cs;
		}
	}

	public void DoneCount()
	{
		eCntStat eCntStat = eCntStat.FULL_COUNT;
		SimDatacoreHelper.SumCountInfo(ref curCounts[0]);
		switch (curDuration)
		{
			// A 60-unit interval is already an hour, so it competes directly for its status's day
			// peak; NO_COUNT is never stored as a peak.
			case 60: {
				eCntStat = curCounts[0].Stat;
				if (eCntStat != eCntStat.NO_COUNT && curCounts[0].Sum > cntDayPeak[(int)eCntStat].Sum)
				{
					cntDayPeak[(int)eCntStat] = curCounts[0];
					bDayPeak[(int)eCntStat] = true;
				}
				// The last argument is the interval length in 15-unit blocks: 4 here, 1 for 15,
				// and duration/15 for other multiples.
				SimDatacoreHelper.AddCountInfoMulti(ref sumAll[0], ref sumAll[1], ref curCounts[0], 4);
				break;
			}
			case 15: {
				nCounts++;
				if (nCounts >= 4)
				{
					// Example: back-to-back totals 100, 120, 90 and 110 give an hour of 420. That
					// hour takes the highest status of the four slots and replaces that status's
					// day peak if it is larger.
					int num = curCounts[0].Sum + curCounts[1].Sum + curCounts[2].Sum + curCounts[3].Sum;
					eCntStat = curCounts[0].Stat;
					if (curCounts[1].Stat > eCntStat)
					{
						eCntStat = curCounts[1].Stat;
					}
					if (curCounts[2].Stat > eCntStat)
					{
						eCntStat = curCounts[2].Stat;
					}
					if (curCounts[3].Stat > eCntStat)
					{
						eCntStat = curCounts[3].Stat;
					}
					if (eCntStat != eCntStat.NO_COUNT && num > cntDayPeak[(int)eCntStat].Sum)
					{
						// The peak is rebuilt as the sum of the four slots, and the PHF is derived
						// from that hour together with its four parts.
						SimDatacoreHelper.clearCountInfo(ref cntDayPeak[(int)eCntStat]);
						for (int i = 0; i <= 3; i++)
						{
							SimDatacoreHelper.AddCountInfo(ref cntDayPeak[(int)eCntStat], ref curCounts[i]);
						}
						SimDatacoreHelper.CalcPHF(ref cntDayPHF[(int)eCntStat], ref cntDayPeak[(int)eCntStat], ref curCounts);
						bDayPeak[(int)eCntStat] = true;
						bHavePHF[(int)eCntStat] = true;
					}
				}
				SimDatacoreHelper.AddCountInfoMulti(ref sumAll[0], ref sumAll[1], ref curCounts[0], 1);
				break;
			}
			default:
				// Durations that are not a positive multiple of 15 add nothing to sumAll.
				if (curDuration > 0 && curDuration % 15 == 0)
				{
					SimDatacoreHelper.AddCountInfoMulti(ref sumAll[0], ref sumAll[1], ref curCounts[0], curDuration / 15);
				}

				break;
		}
	}

	/// <summary>
	/// On a new date, each status's day peak is folded into the across-day statistics and the day
	/// is cleared. On the same date, the rolling window is kept only if time is exactly curTime +
	/// 15; otherwise the consecutive count restarts.
	/// </summary>
	public void StartCount(long date, int time, int duration)
	{
		eCntStat eCntStat = eCntStat.FULL_COUNT;
		if (date == curDate)
		{
			if (time == curTime + 15)
			{
				// Copying from the top down moves each slot before it is overwritten, and slot 3
				// drops out.
				for (int num = 3; num >= 1; num--)
				{
					curCounts[num] = curCounts[num - 1];
				}
			}
			else
			{
				nCounts = 0;
			}
		}
		else
		{
			nCounts = 0;
			for (eCntStat = eCntStat.FULL_COUNT; eCntStat <= eCntStat.MANUAL_COUNT; eCntStat++)
			{
				if (bDayPeak[(int)eCntStat])
				{
					if (cntDayPeak[(int)eCntStat].Sum > cntMaxPeak[(int)eCntStat].Sum)
					{
						cntMaxPeak[(int)eCntStat] = cntDayPeak[(int)eCntStat];
						bMaxPeak[(int)eCntStat] = true;
					}
					SimDatacoreHelper.AddCountInfo(ref cntPeak[(int)eCntStat], ref cntDayPeak[(int)eCntStat]);
					// The product is taken in double so that squaring a large total cannot
					// overflow int.
					sumPeakSquare[(int)eCntStat] = sumPeakSquare[(int)eCntStat] + (double)cntDayPeak[(int)eCntStat].Sum * 1.0 * (double)cntDayPeak[(int)eCntStat].Sum;
					numPeak[(int)eCntStat]++;
					if (bHavePHF[(int)eCntStat])
					{
						SimDatacoreHelper.AddCountInfo(ref cntPHF[(int)eCntStat], ref cntDayPHF[(int)eCntStat]);
						numPHF[(int)eCntStat]++;
					}
				}
				SimDatacoreHelper.clearCountInfo(ref cntDayPeak[(int)eCntStat]);
				bDayPeak[(int)eCntStat] = false;
				bHavePHF[(int)eCntStat] = false;
			}
		}
		// Slot 0 is cleared after the shift, so it always starts empty while slots 1 to 3 keep the
		// earlier intervals.
		SimDatacoreHelper.clearCountInfo(ref curCounts[0]);
		curDate = date;
		curTime = time;
		curDuration = duration;
	}

	/// <summary>
	/// The constructor calls this, so every array is cleared before the first StartCount.
	/// </summary>
	public void Clear()
	{
		eCntStat eCntStat = eCntStat.FULL_COUNT;
		SimDatacoreHelper.clearCountInfo(ref curCounts[0]);
		SimDatacoreHelper.clearCountInfo(ref curCounts[1]);
		SimDatacoreHelper.clearCountInfo(ref curCounts[2]);
		SimDatacoreHelper.clearCountInfo(ref curCounts[3]);
		nCounts = 0;
		curDuration = 0;
		// These -1 sentinels make the first StartCount treat its date as new.
		curTime = -1;
		curDate = -1L;
		for (eCntStat = eCntStat.FULL_COUNT; eCntStat <= eCntStat.MANUAL_COUNT; eCntStat++)
		{
			SimDatacoreHelper.clearCountInfo(ref sumAll[(int)eCntStat]);
			SimDatacoreHelper.clearCountInfo(ref cntPeak[(int)eCntStat]);
			numPeak[(int)eCntStat] = 0;
			sumPeakSquare[(int)eCntStat] = 0.0;
			SimDatacoreHelper.clearCountInfo(ref cntDayPeak[(int)eCntStat]);
			bDayPeak[(int)eCntStat] = false;
			SimDatacoreHelper.clearCountInfo(ref cntMaxPeak[(int)eCntStat]);
			bMaxPeak[(int)eCntStat] = false;
			SimDatacoreHelper.clearCountInfo(ref cntDayPHF[(int)eCntStat]);
			bHavePHF[(int)eCntStat] = false;
			SimDatacoreHelper.clearCountInfo(ref cntPHF[(int)eCntStat]);
			numPHF[(int)eCntStat] = 0;
		}
	}

	/// <summary>
	/// Writes volumes to the node according to perc: 0 writes the accumulated totals, 1 the mean
	/// daily peak, 2 the largest daily peak, and 3 or 4 the mean peak raised by 1.64 or 0.67
	/// standard deviations; other values write none. Full-count data is preferred over manual,
	/// whose log messages say questionable. Averaging divides cntPeak and cntPHF in place.
	/// </summary>
	public void SetIntData(CoreNode @int, int perc, bool bPHF, AppValidationHandler el)
	{
		eCntStat eCntStat = eCntStat.FULL_COUNT;
		int mNodeId = @int.mNodeId;
		// Unless curDate is already -2, this date change folds the final day's peaks into the
		// across-day totals before they are read.
		StartCount(-2L, -2, 0);
		switch (perc)
		{
			case 0:
				SimDatacoreHelper.SetVolsMulti(@int, ref sumAll[0], ref sumAll[1], el);
				break;
			case 1:
				if (numPeak[0] > 0)
				{
					eCntStat = eCntStat.FULL_COUNT;
				}
				else if (numPeak[1] > 0)
				{
					eCntStat = eCntStat.MANUAL_COUNT;
				}
				else
				{
					eCntStat = eCntStat.NO_COUNT;
				}

				if (eCntStat != eCntStat.NO_COUNT)
				{
					SimDatacoreHelper.MulDivCountInfo(ref cntPeak[(int)eCntStat], 1, numPeak[(int)eCntStat]);
					SimDatacoreHelper.SetVols(@int, ref cntPeak[(int)eCntStat], bPHF: false);
					if (eCntStat == eCntStat.FULL_COUNT)
					{
						el.AddError(CommonConstants.SIM_READ_VOLUMES_LOG, 0, GrapHelpUnitUnit.dStr(numPeak[(int)eCntStat]) + " peak hours analyzed", mNodeId);
					}
					else
					{
						el.AddError(CommonConstants.SIM_READ_VOLUMES_LOG, 0, GrapHelpUnitUnit.dStr(numPeak[(int)eCntStat]) + " questionable peak hours analyzed", mNodeId);
					}
				}
				else
				{
					el.AddError(CommonConstants.SIM_READ_VOLUMES_LOG, 0, "No peak hours", mNodeId);
				}

				break;
			case 2:
				if (bMaxPeak[0])
				{
					eCntStat = eCntStat.FULL_COUNT;
				}
				else if (bMaxPeak[1])
				{
					eCntStat = eCntStat.MANUAL_COUNT;
				}
				else
				{
					eCntStat = eCntStat.NO_COUNT;
				}

				if (eCntStat != eCntStat.NO_COUNT)
				{
					SimDatacoreHelper.SetVols(@int, ref cntMaxPeak[(int)eCntStat], bPHF: false);
					if (eCntStat == eCntStat.FULL_COUNT)
					{
						el.AddError(CommonConstants.SIM_READ_VOLUMES_LOG, 0, "Peak hour read", mNodeId);
					}
					else
					{
						el.AddError(CommonConstants.SIM_READ_VOLUMES_LOG, 0, "Questionable peak hour read", mNodeId);
					}
				}
				else
				{
					el.AddError(CommonConstants.SIM_READ_VOLUMES_LOG, 0, "No peak hours", mNodeId);
				}

				break;
			case 3:
			case 4:
				if (numPeak[0] >= 1)
				{
					eCntStat = eCntStat.FULL_COUNT;
				}
				else if (numPeak[1] >= 1)
				{
					eCntStat = eCntStat.MANUAL_COUNT;
				}
				else
				{
					eCntStat = eCntStat.NO_COUNT;
				}

				if (eCntStat != eCntStat.NO_COUNT)
				{
					SimDatacoreHelper.MulDivCountInfo(ref cntPeak[(int)eCntStat], 1, numPeak[(int)eCntStat]);
					// Standard deviation is computed as the square root of the mean of squares
					// minus the square of the mean. Example: peaks 400, 420, 440 and 460 give a
					// mean of 430, a mean square of 185400, a variance of 500 and a sigma of about
					// 22.
					int num = (int)Math.Round(Math.Sqrt(sumPeakSquare[(int)eCntStat] / (double)numPeak[(int)eCntStat] - (double)cntPeak[(int)eCntStat].Sum * (double)cntPeak[(int)eCntStat].Sum), MidpointRounding.ToEven);
					// With the numbers above, perc 3 targets 430 + 22 × 1.64 = 466.08, rounded to
					// 466; perc 4 targets 430 + 22 × 0.67 = 444.74, rounded to 445.
					int num2 = ((perc != 3) ? ((int)Math.Round((double)cntPeak[(int)eCntStat].Sum + (double)num * 0.67, MidpointRounding.ToEven)) : ((int)Math.Round((double)cntPeak[(int)eCntStat].Sum + (double)num * 1.64, MidpointRounding.ToEven)));
					// Scales the averaged peak by num2 over its total, so movement volumes keep
					// their proportions while reaching the target hour.
					SimDatacoreHelper.MulDivCountInfo(ref cntPeak[(int)eCntStat], num2, cntPeak[(int)eCntStat].Sum);
					SimDatacoreHelper.SetVols(@int, ref cntPeak[(int)eCntStat], bPHF: false);
					if (eCntStat == eCntStat.FULL_COUNT)
					{
						el.AddError(CommonConstants.SIM_READ_VOLUMES_LOG, 0, GrapHelpUnitUnit.dStr(numPeak[(int)eCntStat]) + " peak hours analyzed", mNodeId);
					}
					else
					{
						el.AddError(CommonConstants.SIM_READ_VOLUMES_LOG, 0, GrapHelpUnitUnit.dStr(numPeak[(int)eCntStat]) + " questionable peak hours analyzed", mNodeId);
					}
				}
				else
				{
					el.AddError(CommonConstants.SIM_READ_VOLUMES_LOG, 0, "No peak hours", mNodeId);
				}

				break;
		}
		// The PHF is set only when requested, after the volumes, and full-count PHF data is
		// preferred in the same way.
		if (!bPHF)
		{
			return;
		}

		if (numPHF[0] >= 1)
		{
			eCntStat = eCntStat.FULL_COUNT;
		}
		else if (numPHF[1] >= 1)
		{
			eCntStat = eCntStat.MANUAL_COUNT;
		}
		else
		{
			eCntStat = eCntStat.NO_COUNT;
		}

		if (eCntStat != eCntStat.NO_COUNT)
		{
			SimDatacoreHelper.MulDivCountInfo(ref cntPHF[(int)eCntStat], 1, numPHF[(int)eCntStat]);
			SimDatacoreHelper.SetVols(@int, ref cntPHF[(int)eCntStat], bPHF: true);
			if (eCntStat == eCntStat.FULL_COUNT)
			{
				el.AddError(CommonConstants.SIM_READ_VOLUMES_LOG, 0, "PHF set", mNodeId);
			}
			else
			{
				el.AddError(CommonConstants.SIM_READ_VOLUMES_LOG, 0, "Questionable PHF set", mNodeId);
			}
		}
		else
		{
			el.AddError(CommonConstants.SIM_READ_VOLUMES_LOG, 0, "No PHF data", mNodeId);
		}
	}
}
