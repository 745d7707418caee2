/*
 * Accumulates one node's traffic counts interval by interval and turns them into a single set of
 * volumes: running totals, a peak hour for each day, and statistics across days. A caller opens
 * each interval with StartCount, fills movements with AddCount and closes it with DoneCount;
 * SetIntData then flushes the last day and writes the chosen result to the node. Four consecutive
 * 15-minute slots form a rolling hour, and the hour with the highest total becomes the day's peak,
 * along with its PHF data. When the date changes, the day's peak is folded into a maximum, a sum
 * and a sum of squares, kept separately for valid and questionable data.
 */
using System;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Common.AppValidation;
using SynchroStudioCore.Common.Constants;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Synchro.Models;
using SynchroStudioCore.Synchro.Structs;

namespace SynchroStudioCore.Synchro;

public class TIntCount
{
	/// <summary>
	/// The last four intervals, with index 0 the newest; StartCount shifts them when the next
	/// interval follows directly, so once nCounts reaches 4 the slots cover one hour.
	/// </summary>
	public TCount[] curCounts = new TCount[4];

	/// <summary>
	/// Running totals passed together to AddCountInfoMulti, weighted by the interval length in
	/// 15-minute units.
	/// </summary>
	public TCount[] sumAll = new TCount[2];

	/// <summary>
	/// This and the other two-element arrays are indexed by count status, valid then questionable;
	/// bad data never enters them.
	/// </summary>
	public TCount[] cntDayPeak = new TCount[2];

	public bool[] bDayPeak = new bool[2];

	public TCount[] cntMaxPeak = new TCount[2];

	public bool[] bMaxPeak = new bool[2];

	/// <summary>
	/// Sum of the daily peaks across days; SetIntData divides it by numPeak to get the average.
	/// </summary>
	public TCount[] cntPeak = new TCount[2];

	public int[] numPeak = new int[2];

	/// <summary>
	/// Sum of the squared daily peak totals, used with numPeak to get the standard deviation in
	/// SetIntData.
	/// </summary>
	public double[] sumPeakSquare = new double[2];

	public TCount[] cntDayPHF = new TCount[2];

	public bool[] bHavePHF = new bool[2];

	public TCount[] cntPHF = new TCount[2];

	public int[] numPHF = new int[2];

	/// <summary>
	/// Number of consecutive 15-minute intervals on the current date; it resets on a date change or
	/// a time gap.
	/// </summary>
	public int nCounts;

	public int curDuration;

	public int curTime;

	public long curDate;

	public TIntCount()
	{
		Clear();
	}

	/// <summary>
	/// Stores one movement's volume and status at index d of the newest slot and raises the slot
	/// status to the worst movement status, since statuses order valid, questionable, bad.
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

	/// <summary>
	/// Resets every slot, total and flag; curTime and curDate become -1 so the first real date
	/// counts as new.
	/// </summary>
	private void Clear()
	{
		eCntStat eCntStat = eCntStat.csValid;
		SynDataCoreModel.clearCountInfo(ref curCounts[0]);
		SynDataCoreModel.clearCountInfo(ref curCounts[1]);
		SynDataCoreModel.clearCountInfo(ref curCounts[2]);
		SynDataCoreModel.clearCountInfo(ref curCounts[3]);
		nCounts = 0;
		curDuration = 0;
		curTime = -1;
		curDate = -1L;
		eCntStat = eCntStat.csValid;
		while (eCntStat <= eCntStat.csQuestion)
		{
			SynDataCoreModel.clearCountInfo(ref sumAll[(int)eCntStat]);
			SynDataCoreModel.clearCountInfo(ref cntPeak[(int)eCntStat]);
			numPeak[(int)eCntStat] = 0;
			sumPeakSquare[(int)eCntStat] = 0.0;
			SynDataCoreModel.clearCountInfo(ref cntDayPeak[(int)eCntStat]);
			bDayPeak[(int)eCntStat] = false;
			SynDataCoreModel.clearCountInfo(ref cntMaxPeak[(int)eCntStat]);
			bMaxPeak[(int)eCntStat] = false;
			SynDataCoreModel.clearCountInfo(ref cntDayPHF[(int)eCntStat]);
			bHavePHF[(int)eCntStat] = false;
			SynDataCoreModel.clearCountInfo(ref cntPHF[(int)eCntStat]);
			numPHF[(int)eCntStat] = 0;
			eCntStat++;
		}
	}

	public void DoneCount()
	{
		int i = 0;
		eCntStat eCntStat = eCntStat.csValid;
		SynDataCoreModel.SumCountInfo(ref curCounts[0]);
		// An hourly count is itself a candidate peak hour and weighs 4 in the totals; it sets no
		// PHF because it has no quarter-hour parts.
		if (curDuration == 60)
		{
			eCntStat = curCounts[0].Stat;
			if (eCntStat != eCntStat.csBad && curCounts[0].Sum > cntDayPeak[(int)eCntStat].Sum)
			{
				cntDayPeak[(int)eCntStat] = curCounts[0];
				bDayPeak[(int)eCntStat] = true;
			}
			SynDataCoreModel.AddCountInfoMulti(ref sumAll[0], ref sumAll[1], ref curCounts[0], 4);
			return;
		}
		if (curDuration == 15)
		{
			nCounts++;
			// The window is usable only after four consecutive intervals, e.g. starts at 0, 15, 30
			// and 45 give nCounts 4 on the fourth, and the slots then hold that hour.
			if (nCounts >= 4)
			{
				i = curCounts[0].Sum + curCounts[1].Sum + curCounts[2].Sum + curCounts[3].Sum;
				// The hour takes the worst status of its four parts, so one questionable quarter
				// makes it questionable and one bad quarter excludes it.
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
				if (eCntStat != eCntStat.csBad && i > cntDayPeak[(int)eCntStat].Sum)
				{
					// The day peak is rebuilt as the sum of the four slots, and the PHF is then
					// derived from that peak and its quarters.
					SynDataCoreModel.clearCountInfo(ref cntDayPeak[(int)eCntStat]);
					for (int j = 0; j <= 3; j++)
					{
						SynDataCoreModel.AddCountInfo(ref cntDayPeak[(int)eCntStat], ref curCounts[j]);
					}
					SynDataCoreModel.CalcPHF(ref cntDayPHF[(int)eCntStat], ref cntDayPeak[(int)eCntStat], ref curCounts);
					bDayPeak[(int)eCntStat] = true;
					bHavePHF[(int)eCntStat] = true;
				}
			}
			SynDataCoreModel.AddCountInfoMulti(ref sumAll[0], ref sumAll[1], ref curCounts[0], 1);
			return;
		}
		// Other multiples of 15 only add to the totals, weighted by their number of quarters (30
		// minutes gives 2); zero or a length that is not a multiple of 15 adds nothing.
		if (curDuration > 0 && curDuration % 15 == 0)
		{
			SynDataCoreModel.AddCountInfoMulti(ref sumAll[0], ref sumAll[1], ref curCounts[0], curDuration / 15);
		}
	}

	public void StartCount(long date, int time, int duration)
	{
		eCntStat eCntStat = eCntStat.csValid;
		if (date == curDate)
		{
			// Slots shift only when the new interval starts exactly 15 minutes after the last one.
			// Any gap resets nCounts; the stale slots do no harm because three more shifts are
			// needed before nCounts reaches 4 again.
			if (time == curTime + 15)
			{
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
			// A new date closes the previous day: its peak, if any, updates the maximum and adds
			// to the sum, the square sum and the count, and its PHF adds to the PHF totals; then
			// the day state is cleared.
			nCounts = 0;
			eCntStat = eCntStat.csValid;
			while (eCntStat <= eCntStat.csQuestion)
			{
				if (bDayPeak[(int)eCntStat])
				{
					if (cntDayPeak[(int)eCntStat].Sum > cntMaxPeak[(int)eCntStat].Sum)
					{
						cntMaxPeak[(int)eCntStat] = cntDayPeak[(int)eCntStat];
						bMaxPeak[(int)eCntStat] = true;
					}
					SynDataCoreModel.AddCountInfo(ref cntPeak[(int)eCntStat], ref cntDayPeak[(int)eCntStat]);
					sumPeakSquare[(int)eCntStat] += (double)cntDayPeak[(int)eCntStat].Sum * 1.0 * (double)cntDayPeak[(int)eCntStat].Sum;
					numPeak[(int)eCntStat]++;
					if (bHavePHF[(int)eCntStat])
					{
						SynDataCoreModel.AddCountInfo(ref cntPHF[(int)eCntStat], ref cntDayPHF[(int)eCntStat]);
						numPHF[(int)eCntStat]++;
					}
				}
				SynDataCoreModel.clearCountInfo(ref cntDayPeak[(int)eCntStat]);
				bDayPeak[(int)eCntStat] = false;
				bHavePHF[(int)eCntStat] = false;
				eCntStat++;
			}
		}
		// Cleared after the shift, so slot 0 starts empty for AddCount.
		SynDataCoreModel.clearCountInfo(ref curCounts[0]);
		curDate = date;
		curTime = time;
		curDuration = duration;
	}

	public void SetIntData(TCNode @int, int perc, bool bPHF, AppValidationHandler el)
	{
		eCntStat eCntStat = eCntStat.csValid;
		int mNodeId = @int.mNodeId;
		// The dummy date -2 forces the new-date branch, so the last day's peak is flushed into the
		// totals before they are read.
		StartCount(-2L, -2, 0);
		// perc picks the result: 0 all counts, 1 the average daily peak, 2 the highest daily peak,
		// 3 and 4 the average peak raised by a multiple of the standard deviation.
		switch (perc)
		{
		case 0:
			SynDataCoreModel.SetVolsMulti(@int, ref sumAll[0], ref sumAll[1], el);
			break;
		case 1:
			// Valid peaks are preferred; questionable peaks are used only when no valid day
			// exists.
			if (numPeak[0] > 0)
			{
				eCntStat = eCntStat.csValid;
			}
			else if (numPeak[1] > 0)
			{
				eCntStat = eCntStat.csQuestion;
			}
			else
			{
				eCntStat = eCntStat.csBad;
			}
			if (eCntStat != eCntStat.csBad)
			{
				// Passes 1 and the number of peaks as multiplier and divisor, bringing the summed
				// peaks to a per-peak figure.
				SynDataCoreModel.MulDivCountInfo(ref cntPeak[(int)eCntStat], 1, numPeak[(int)eCntStat]);
				SynDataCoreModel.SetVols(@int, ref cntPeak[(int)eCntStat], false);
				if (eCntStat == eCntStat.csValid)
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
				eCntStat = eCntStat.csValid;
			}
			else if (bMaxPeak[1])
			{
				eCntStat = eCntStat.csQuestion;
			}
			else
			{
				eCntStat = eCntStat.csBad;
			}
			if (eCntStat != eCntStat.csBad)
			{
				SynDataCoreModel.SetVols(@int, ref cntMaxPeak[(int)eCntStat], false);
				if (eCntStat == eCntStat.csValid)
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
		{
			if (numPeak[0] >= 1)
			{
				eCntStat = eCntStat.csValid;
			}
			else if (numPeak[1] >= 1)
			{
				eCntStat = eCntStat.csQuestion;
			}
			else
			{
				eCntStat = eCntStat.csBad;
			}
			if (eCntStat == eCntStat.csBad)
			{
				el.AddError(CommonConstants.SIM_READ_VOLUMES_LOG, 0, "No peak hours", mNodeId);
				break;
			}
			SynDataCoreModel.MulDivCountInfo(ref cntPeak[(int)eCntStat], 1, numPeak[(int)eCntStat]);
			int num;
			// Standard deviation as the square root of the mean square minus the squared mean,
			// clamped at zero. It relies on cntPeak.Sum now being the average. E.g. peaks of 900
			// and 1100 give 2020000/2 − 1000² = 10000, so the deviation is 100.
			int num2 = (int)Math.Round(Math.Sqrt(Math.Max(0.0, sumPeakSquare[(int)eCntStat] / (double)numPeak[(int)eCntStat] - (double)(cntPeak[(int)eCntStat].Sum * cntPeak[(int)eCntStat].Sum))), MidpointRounding.ToEven);
			// perc 3 adds 1.64 deviations and perc 4 adds 0.67; in the example that gives 1164 or
			// 1067.
			num = ((perc != 3) ? ((int)Math.Round(Convert.ToDouble((double)cntPeak[(int)eCntStat].Sum + (double)num2 * 0.67))) : ((int)Math.Round(Convert.ToDouble((double)cntPeak[(int)eCntStat].Sum + (double)num2 * 1.64))));
			// Passes the target num and the current total as multiplier and divisor, so the
			// movements are scaled toward num.
			SynDataCoreModel.MulDivCountInfo(ref cntPeak[(int)eCntStat], num, cntPeak[(int)eCntStat].Sum);
			SynDataCoreModel.SetVols(@int, ref cntPeak[(int)eCntStat], false);
			if (eCntStat == eCntStat.csValid)
			{
				el.AddError(CommonConstants.SIM_READ_VOLUMES_LOG, 0, GrapHelpUnitUnit.dStr(numPeak[(int)eCntStat]) + " peak hours analyzed", mNodeId);
			}
			else
			{
				el.AddError(CommonConstants.SIM_READ_VOLUMES_LOG, 0, GrapHelpUnitUnit.dStr(numPeak[(int)eCntStat]) + " questionable peak hours analyzed", mNodeId);
			}
			break;
		}
		}
		// PHF is written only when requested, as a separate SetVols call with the flag set, after
		// the volumes above.
		if (!bPHF)
		{
			return;
		}
		if (numPHF[0] >= 1)
		{
			eCntStat = eCntStat.csValid;
		}
		else if (numPHF[1] >= 1)
		{
			eCntStat = eCntStat.csQuestion;
		}
		else
		{
			eCntStat = eCntStat.csBad;
		}
		if (eCntStat != eCntStat.csBad)
		{
			SynDataCoreModel.MulDivCountInfo(ref cntPHF[(int)eCntStat], 1, numPHF[(int)eCntStat]);
			SynDataCoreModel.SetVols(@int, ref cntPHF[(int)eCntStat], bPHF);
			if (eCntStat == eCntStat.csValid)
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
