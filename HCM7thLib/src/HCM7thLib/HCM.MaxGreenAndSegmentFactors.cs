/*
 * Computes per-timer maximum greens for one intersection, and link-level factors along an
 * arterial, all through the shared per-intersection and per-segment arrays of HCM.
 * ComputeEquivalentMaxGreen lays out each timer's start within the cycle around a reference point
 * and turns those starts into TimerMaxGreen values, using CycleModulo for every wrap.
 * ComputeFreeFlowSpeed fills SegFreeFlowSpeed for both directions of each segment, and
 * ComputeMidSegmentCapacity reads it to scale IntMidSegCapFactorN, so free-flow speed has to be
 * computed first. ComputeI_Factor returns volume-weighted saturation factors taken from the
 * intersections on either side of a given one.
 */
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System;
using static Microsoft.VisualBasic.Information;
namespace HCM7thLib;
public partial class HCM : GlobalConstants
{

	/// <summary>
	/// Fills TimerMaxGreen[intNo, 1..8]. Dummy holds each timer's start point in the cycle, and
	/// Dummy1 holds that start plus the TempMaxRef that getPhaseTimes returns for the timer. Timers
	/// 1–4 and 5–8 are laid out as two rings, each walked forward from a known start and backward
	/// for the timers before it.
	/// </summary>
	public void ComputeEquivalentMaxGreen(ref object intNo)
    {
		int IntNo;
		int Phase;
		int TimerNo;
		// Indexed by timer 1–8; slot 0 is cleared but never filled by the layout below.
		float[] Dummy = new float[9];
		float[] Dummy1 = new float[9];
		Phase = 0;
		do
		{
			Dummy[Phase] = 0f;
			Dummy1[Phase] = 0f;
			checked
			{
				Phase += 1;
			}
		}
		while (Phase <= 8);
		IntNo = Conversions.ToInteger(intNo);
		object l = IntNo;
		ref int reference = ref ReferencePhase[IntNo];
		object obj2 = reference;
		// getTimerNo takes its arguments by ref as objects, so both are boxed and written back
		// afterwards; TimerNo is the timer it returns for the reference phase.
		TimerNo = getTimerNo(ref l, ref obj2);
		reference = Conversions.ToInteger(obj2);
		IntNo = Conversions.ToInteger(l);

		float MaxRefPoint;
		float TempMaxRef = default;
		int MaxCumulTimer = default;
		float PhaseTime = default;
		// MaxRefPoint is the cycle position the layout starts from. With ReferencePoint 1 it is
		// the offset wrapped by the cycle length; otherwise the offset is moved back by the
		// reference phase's split less its timer's intergreen.
		if (ReferencePoint[IntNo] == 1)
		{
			object l2 = Offset[IntNo];
			object cycle = CycleLength[IntNo];
			float reference2 = Modulo(ref l2, ref cycle);
			CycleLength[IntNo] = Conversions.ToSingle(cycle);
			Offset[IntNo] = Conversions.ToSingle(l2);
			MaxRefPoint = reference2;
		}
		else
		{
			// Example: split 30 and intergreen 4 give 26; offset 10 in a 100 cycle then gives 10 −
			// 26 + 100 = 84 before CycleModulo.
			TempMaxRef = PhaseSplitsN[IntNo, ReferencePhase[IntNo]] - TimerIntergreen[IntNo, TimerNo];
			// Floored at zero so an intergreen longer than the split cannot move the reference
			// point past the offset.
			if (TempMaxRef < 0.0)
			{
				TempMaxRef = 0f;
			}
			// Adding a full cycle keeps the value non-negative before the wrap when TempMaxRef
			// exceeds the offset.
			object l2 = Offset[IntNo] - TempMaxRef + CycleLength[IntNo];
			float reference2 = CycleModulo(IntNo, l2);
			MaxRefPoint = reference2;
		}
		object obj;
		object obj3;
		// Reference phase 2 lays out ring 1–4 first and places ring 5–8 from it; any other
		// reference phase does the mirror image, with ring 5–8 first.
		if (ReferencePhase[IntNo] == 2)
		{
			// With timer 1 as the anchor, timers 1–3 are walked forward, each start being the
			// previous start plus that timer's phase time, and timer 4 is placed one phase time
			// before timer 1.
			if (TimerNo == 1)
			{
				Phase = 1;
				do
				{
					object l3 = IntNo;
					object l4 = Phase;
					obj = TempMaxRef;
					obj3 = PhaseTime;
					// getPhaseTimes sets PhaseTime and overwrites TempMaxRef through its by-ref
					// arguments; both are read back before use.
					getPhaseTimes(ref l3, ref l4, ref obj, ref obj3);
					PhaseTime = Conversions.ToSingle(obj3);
					TempMaxRef = Conversions.ToSingle(obj);
					Dummy[Phase] = MaxRefPoint;
					object l5 = MaxRefPoint + PhaseTime;
					float reference3 = CycleModulo(IntNo, l5);
					MaxRefPoint = reference3;
					Dummy1[Phase] = CycleModulo(IntNo, Dummy[Phase] + TempMaxRef);
					checked
					{
						Phase += 1;
					}
				}
				while (Phase <= 3);
				// Reset to the anchor so the backward step is measured from timer 1's start, not
				// from where the forward walk ended.
				MaxRefPoint = Dummy[TimerNo];
				Phase = 4;
				object l6 = IntNo;
				object l7 = Phase;
				obj = TempMaxRef;
				obj3 = PhaseTime;
				getPhaseTimes(ref l6, ref l7, ref obj, ref obj3);
				PhaseTime = Conversions.ToSingle(obj3);
				TempMaxRef = Conversions.ToSingle(obj);
				// Backward step: start minus phase time plus one cycle, then wrapped; e.g. start
				// 5, phase time 20, cycle 100 gives 85.
				object l8 = MaxRefPoint - PhaseTime + CycleLength[IntNo];
				float reference4 = CycleModulo(IntNo, l8);
				MaxRefPoint = reference4;
				Dummy[Phase] = MaxRefPoint;
				Dummy1[Phase] = CycleModulo(IntNo, Dummy[Phase] + TempMaxRef);
			}
			else
			{
				// Other anchors: forward from the anchor through timers 2 and 3, then backward
				// from Dummy[TimerNo] through timer 1 and from there timer 4.
				Phase = 2;
				do
				{
					object l9 = IntNo;
					object l10 = Phase;
					obj = TempMaxRef;
					obj3 = PhaseTime;
					getPhaseTimes(ref l9, ref l10, ref obj, ref obj3);
					PhaseTime = Conversions.ToSingle(obj3);
					TempMaxRef = Conversions.ToSingle(obj);
					Dummy[Phase] = MaxRefPoint;
					object l11 = MaxRefPoint + PhaseTime;
					float reference5 = CycleModulo(IntNo, l11);
					MaxRefPoint = reference5;
					Dummy1[Phase] = CycleModulo(IntNo, Dummy[Phase] + TempMaxRef);
					checked
					{
						Phase += 1;
					}
				}
				while (Phase <= 3);
				MaxRefPoint = Dummy[TimerNo];
				Phase = 1;
				do
				{
					object l12 = IntNo;
					object l13 = Phase;
					obj = TempMaxRef;
					obj3 = PhaseTime;
					getPhaseTimes(ref l12, ref l13, ref obj, ref obj3);
					PhaseTime = Conversions.ToSingle(obj3);
					TempMaxRef = Conversions.ToSingle(obj);
					object l14 = MaxRefPoint - PhaseTime + CycleLength[IntNo];
					float reference6 = CycleModulo(IntNo, l14);
					MaxRefPoint = reference6;
					Dummy[Phase] = MaxRefPoint;
					Dummy1[Phase] = CycleModulo(IntNo, Dummy[Phase] + TempMaxRef);
					checked
					{
						// Stepping by 3 visits only timers 1 and 4, so each backward step starts
						// from the timer placed just before.
						Phase += 3;
					}
				}
				while (Phase <= 4);
			}
			if (TimerNo == 1)
			{
				// Ring 5–8 starts where timer 1 starts: timers 5–7 go forward and timer 8 sits one
				// phase time before timer 5.
				MaxRefPoint = Dummy[TimerNo];
				Phase = 5;
				do
				{
					object l15 = IntNo;
					object l16 = Phase;
					obj = TempMaxRef;
					obj3 = PhaseTime;
					getPhaseTimes(ref l15, ref l16, ref obj, ref obj3);
					PhaseTime = Conversions.ToSingle(obj3);
					TempMaxRef = Conversions.ToSingle(obj);
					Dummy[Phase] = MaxRefPoint;
					object l17 = MaxRefPoint + PhaseTime;
					float reference7 = CycleModulo(IntNo, l17);
					MaxRefPoint = reference7;
					Dummy1[Phase] = CycleModulo(IntNo, Dummy[Phase] + TempMaxRef);
					checked
					{
						Phase += 1;
					}
				}
				while (Phase <= 7);
				MaxRefPoint = Dummy[TimerNo];
				Phase = 8;
				object l18 = IntNo;
				object l19 = Phase;
				obj = TempMaxRef;
				obj3 = PhaseTime;
				getPhaseTimes(ref l18, ref l19, ref obj, ref obj3);
				PhaseTime = Conversions.ToSingle(obj3);
				TempMaxRef = Conversions.ToSingle(obj);
				object l20 = MaxRefPoint - PhaseTime + CycleLength[IntNo];
				float reference8 = CycleModulo(IntNo, l20);
				MaxRefPoint = reference8;
				Dummy[Phase] = MaxRefPoint;
				Dummy1[Phase] = CycleModulo(IntNo, Dummy[Phase] + TempMaxRef);
			}
			else
			{
				// Ring 5–8 is anchored on timer 6: its start is the anchor start plus the
				// reference phase's split minus the split of TimerPhaseAssign[IntNo, 6, 0], so
				// both splits end together; e.g. anchor 10, splits 40 and 30, cycle 100 give 120,
				// which wraps to 20.
				MaxCumulTimer = TimerPhaseAssign[IntNo, 6, 0];
				object l21 = Dummy[TimerNo] + PhaseSplitsN[IntNo, ReferencePhase[IntNo]] - PhaseSplitsN[IntNo, MaxCumulTimer] + CycleLength[IntNo];
				float reference9 = CycleModulo(IntNo, l21);
				MaxRefPoint = reference9;
				Phase = 6;
				do
				{
					object l22 = IntNo;
					object l23 = Phase;
					obj = TempMaxRef;
					obj3 = PhaseTime;
					getPhaseTimes(ref l22, ref l23, ref obj, ref obj3);
					PhaseTime = Conversions.ToSingle(obj3);
					TempMaxRef = Conversions.ToSingle(obj);
					Dummy[Phase] = MaxRefPoint;
					object l24 = MaxRefPoint + PhaseTime;
					float reference10 = CycleModulo(IntNo, l24);
					MaxRefPoint = reference10;
					Dummy1[Phase] = CycleModulo(IntNo, Dummy[Phase] + TempMaxRef);
					checked
					{
						Phase += 1;
					}
				}
				while (Phase <= 7);
				// Backward walk from timer 6's start places timer 5, then timer 8 before it.
				MaxRefPoint = Dummy[6];
				Phase = 5;
				do
				{
					object l25 = IntNo;
					object l26 = Phase;
					obj = TempMaxRef;
					obj3 = PhaseTime;
					getPhaseTimes(ref l25, ref l26, ref obj, ref obj3);
					PhaseTime = Conversions.ToSingle(obj3);
					TempMaxRef = Conversions.ToSingle(obj);
					object l27 = MaxRefPoint - PhaseTime + CycleLength[IntNo];
					float reference11 = CycleModulo(IntNo, l27);
					MaxRefPoint = reference11;
					Dummy[Phase] = MaxRefPoint;
					Dummy1[Phase] = CycleModulo(IntNo, Dummy[Phase] + TempMaxRef);
					checked
					{
						Phase += 3;
					}
				}
				while (Phase <= 8);
			}
		}
		else
		{
			// Mirror of the reference-phase-2 case with the rings swapped: timer 5 is the special
			// anchor and ring 1–4 is aligned on timer 2.
			if (TimerNo == 5)
			{
				Phase = 5;
				do
				{
					object l28 = IntNo;
					object l29 = Phase;
					obj = TempMaxRef;
					obj3 = PhaseTime;
					getPhaseTimes(ref l28, ref l29, ref obj, ref obj3);
					PhaseTime = Conversions.ToSingle(obj3);
					TempMaxRef = Conversions.ToSingle(obj);
					Dummy[Phase] = MaxRefPoint;
					object l30 = MaxRefPoint + PhaseTime;
					float reference12 = CycleModulo(IntNo, l30);
					MaxRefPoint = reference12;
					Dummy1[Phase] = CycleModulo(IntNo, Dummy[Phase] + TempMaxRef);
					checked
					{
						Phase += 1;
					}
				}
				while (Phase <= 7);
				MaxRefPoint = Dummy[TimerNo];
				Phase = 8;
				object l31 = IntNo;
				object l32 = Phase;
				obj = TempMaxRef;
				obj3 = PhaseTime;
				getPhaseTimes(ref l31, ref l32, ref obj, ref obj3);
				PhaseTime = Conversions.ToSingle(obj3);
				TempMaxRef = Conversions.ToSingle(obj);
				object l33 = MaxRefPoint - PhaseTime + CycleLength[IntNo];
				float reference13 = CycleModulo(IntNo, l33);
				MaxRefPoint = reference13;
				Dummy[Phase] = MaxRefPoint;
				Dummy1[Phase] = CycleModulo(IntNo, Dummy[Phase] + TempMaxRef);
			}
			else
			{
				Phase = 6;
				do
				{
					object l34 = IntNo;
					object l35 = Phase;
					obj = TempMaxRef;
					obj3 = PhaseTime;
					getPhaseTimes(ref l34, ref l35, ref obj, ref obj3);
					PhaseTime = Conversions.ToSingle(obj3);
					TempMaxRef = Conversions.ToSingle(obj);
					Dummy[Phase] = MaxRefPoint;
					object l36 = MaxRefPoint + PhaseTime;
					float reference14 = CycleModulo(IntNo, l36);
					MaxRefPoint = reference14;
					Dummy1[Phase] = CycleModulo(IntNo, Dummy[Phase] + TempMaxRef);
					checked
					{
						Phase += 1;
					}
				}
				while (Phase <= 7);
				MaxRefPoint = Dummy[TimerNo];
				Phase = 5;
				do
				{
					object l37 = IntNo;
					object l38 = Phase;
					obj = TempMaxRef;
					obj3 = PhaseTime;
					getPhaseTimes(ref l37, ref l38, ref obj, ref obj3);
					PhaseTime = Conversions.ToSingle(obj3);
					TempMaxRef = Conversions.ToSingle(obj);
					object l39 = MaxRefPoint - PhaseTime + CycleLength[IntNo];
					float reference15 = CycleModulo(IntNo, l39);
					MaxRefPoint = reference15;
					Dummy[Phase] = MaxRefPoint;
					Dummy1[Phase] = CycleModulo(IntNo, Dummy[Phase] + TempMaxRef);
					checked
					{
						Phase += 3;
					}
				}
				while (Phase <= 8);
			}
			if (TimerNo == 5)
			{
				MaxRefPoint = Dummy[TimerNo];
				Phase = 1;
				do
				{
					object l40 = IntNo;
					object l41 = Phase;
					obj = TempMaxRef;
					obj3 = PhaseTime;
					getPhaseTimes(ref l40, ref l41, ref obj, ref obj3);
					PhaseTime = Conversions.ToSingle(obj3);
					TempMaxRef = Conversions.ToSingle(obj);
					Dummy[Phase] = MaxRefPoint;
					object l42 = MaxRefPoint + PhaseTime;
					float reference16 = CycleModulo(IntNo, l42);
					MaxRefPoint = reference16;
					Dummy1[Phase] = CycleModulo(IntNo, Dummy[Phase] + TempMaxRef);
					checked
					{
						Phase += 1;
					}
				}
				while (Phase <= 3);
				MaxRefPoint = Dummy[TimerNo];
				Phase = 4;
				object l43 = IntNo;
				object l44 = Phase;
				obj = TempMaxRef;
				obj3 = PhaseTime;
				getPhaseTimes(ref l43, ref l44, ref obj, ref obj3);
				PhaseTime = Conversions.ToSingle(obj3);
				TempMaxRef = Conversions.ToSingle(obj);
				object l45 = MaxRefPoint - PhaseTime + CycleLength[IntNo];
				float reference17 = CycleModulo(IntNo, l45);
				MaxRefPoint = reference17;
				Dummy[Phase] = MaxRefPoint;
				Dummy1[Phase] = CycleModulo(IntNo, Dummy[Phase] + TempMaxRef);
			}
			else
			{
				// Ring 1–4 is aligned so the split of the phase on timer 2 ends where the
				// reference phase's split ends.
				MaxCumulTimer = TimerPhaseAssign[IntNo, 2, 0];
				object l46 = Dummy[TimerNo] + PhaseSplitsN[IntNo, ReferencePhase[IntNo]] - PhaseSplitsN[IntNo, MaxCumulTimer] + CycleLength[IntNo];
				float reference18 = CycleModulo(IntNo, l46);
				MaxRefPoint = reference18;
				Phase = 2;
				do
				{
					object l47 = IntNo;
					object l48 = Phase;
					obj = TempMaxRef;
					obj3 = PhaseTime;
					getPhaseTimes(ref l47, ref l48, ref obj, ref obj3);
					PhaseTime = Conversions.ToSingle(obj3);
					TempMaxRef = Conversions.ToSingle(obj);
					Dummy[Phase] = MaxRefPoint;
					object l49 = MaxRefPoint + PhaseTime;
					float reference19 = CycleModulo(IntNo, l49);
					MaxRefPoint = reference19;
					Dummy1[Phase] = CycleModulo(IntNo, Dummy[Phase] + TempMaxRef);
					checked
					{
						Phase += 1;
					}
				}
				while (Phase <= 3);
				MaxRefPoint = Dummy[2];
				Phase = 1;
				do
				{
					object l50 = IntNo;
					object l51 = Phase;
					obj = TempMaxRef;
					obj3 = PhaseTime;
					getPhaseTimes(ref l50, ref l51, ref obj, ref obj3);
					PhaseTime = Conversions.ToSingle(obj3);
					TempMaxRef = Conversions.ToSingle(obj);
					object l52 = MaxRefPoint - PhaseTime + CycleLength[IntNo];
					float reference20 = CycleModulo(IntNo, l52);
					MaxRefPoint = reference20;
					Dummy[Phase] = MaxRefPoint;
					Dummy1[Phase] = CycleModulo(IntNo, Dummy[Phase] + TempMaxRef);
					checked
					{
						Phase += 3;
					}
				}
				while (Phase <= 4);
			}
		}
		// Turns the layout into maximum greens for all eight timers.
		Phase = 1;
		int j = default;
		do
		{
			MaxCumulTimer = TimerPhaseAssign[IntNo, Phase, 0];
			// j is the timer just before Phase in its ring (4 before 1, 8 before 5), whose
			// TimerEndTime is used below.
			if (Phase == 1)
			{
				j = 4;
			}
			if (Phase == 2)
			{
				j = 1;
			}
			if (Phase == 3)
			{
				j = 2;
			}
			if (Phase == 4)
			{
				j = 3;
			}
			if (Phase == 5)
			{
				j = 8;
			}
			if (Phase == 6)
			{
				j = 5;
			}
			if (Phase == 7)
			{
				j = 6;
			}
			if (Phase == 8)
			{
				j = 7;
			}
			// Timers assigned phase 2, 6 or none (0) keep whatever TimerMaxGreen already holds;
			// only the minimum-green floor below can change them.
			if (MaxCumulTimer != 2 && MaxCumulTimer != 6 && MaxCumulTimer != 0)
			{
				// ForceMode 1: max green is the wrapped distance from the previous timer's
				// TimerEndTime to this timer's Dummy1 point, e.g. Dummy1 15, end time 90, cycle
				// 100 give 25. Otherwise it is split minus intergreen.
				if (ForceMode[IntNo] == 1)
				{
					float[,] timerMaxGreen = TimerMaxGreen;
					int intNo2 = IntNo;
					int timerNo = Phase;
					object l53 = Dummy1[Phase] - TimerEndTime[IntNo, j] + CycleLength[IntNo];
					float reference21 = CycleModulo(IntNo, l53);
					timerMaxGreen[intNo2, timerNo] = reference21;
				}
				else
				{
					TimerMaxGreen[IntNo, Phase] = PhaseSplitsN[IntNo, MaxCumulTimer] - TimerIntergreen[IntNo, Phase];
				}
			}
			// Raised to the phase's minimum green only when the split is at least 1; a phase with
			// a smaller split keeps its computed value.
			if (TimerMaxGreen[IntNo, Phase] < PhaseMinGreenN[IntNo, MaxCumulTimer] && PhaseSplitsN[IntNo, MaxCumulTimer] >= 1.0)
			{
				TimerMaxGreen[IntNo, Phase] = PhaseMinGreenN[IntNo, MaxCumulTimer];
			}
			checked
			{
				Phase += 1;
			}
		}
		while (Phase <= 8);
	}

	/// <summary>
	/// Passes value and the intersection's cycle length to Modulo, which takes both as by-ref
	/// objects, then copies the cycle length back so the array matches what Modulo left in it.
	/// </summary>
	private float CycleModulo(int IntNo, object value)
	{
		object cycle = CycleLength[IntNo];
		float result = Modulo(ref value, ref cycle);
		CycleLength[IntNo] = Conversions.ToSingle(cycle);
		return result;
	}

	/// <summary>
	/// For each segment and direction k (1, 2), computes a base free-flow speed from speed limit,
	/// median, access-point density, curb and parking, then applies a length-based factor.
	/// </summary>
	public void ComputeFreeFlowSpeed()
	{
		checked
		{
			int SegNo = default;
			int k = default;
			float PercentRestrictiveMedian = default;
			float AccessPointDensity = default;
			float BaseFreeFlowSpeed = default;
			float CapacityReductionFactor = default;
			var loopTo = NbrSegments;
			for (SegNo = 1; SegNo <= loopTo; SegNo++)
			{
				k = 1;
				do
				{
					// A direction with no through lanes, or a segment not longer than the
					// intersection width, gets zero adjusted length and zero free-flow speed; this
					// also keeps the divisions below away from zero.
					if (SegLength[SegNo] > SegWidthOfIntersection[SegNo, k] & SegThruLanes[SegNo, k] > 0.0)
					{
						SegAdjustedLength[SegNo, k] = SegLength[SegNo] - SegWidthOfIntersection[SegNo, k];
						PercentRestrictiveMedian = SegLenWithRestrictiveMedian[SegNo, k] / SegAdjustedLength[SegNo, k] * 100f;
						// Access points on both directions' right sides count toward each
						// direction; with lengths in feet, 5280 turns this into a density per
						// mile.
						AccessPointDensity = (SegNbrAcPtOnRight[SegNo, 1] + SegNbrAcPtOnRight[SegNo, 2]) / SegAdjustedLength[SegNo, k] * 5280f;
						// Example: speed limit 35 with no median, access points, curb or parking
						// gives 25.6 + 0.47·35 = 42.05.
						BaseFreeFlowSpeed = (float)(25.6 + 0.47 * SegSpeedLimit[SegNo, k] + 0.015 * PercentRestrictiveMedian - 0.078 * AccessPointDensity / SegThruLanes[SegNo, k] - 0.47 * SegPercentWithCurb[SegNo, k] / 100.0 - 0.037 * SegPercentWithCurb[SegNo, k] / 100.0 * PercentRestrictiveMedian - 3.0 * SegPercentWithPark[SegNo, k] / 100.0);
						SegBaseFreeFlowSpeed[SegNo, k] = BaseFreeFlowSpeed;
						float value = SegLength[SegNo];
						// Lengths under 400 are treated as 400, which limits how far the factor
						// can drop on short segments.
						if ((double)value < 400.0)
						{
							value = 400f;
						}
						// Continuing the example with length 1000: 1.02 − 4.7·22.55/1000 ≈ 0.914,
						// so free-flow speed ≈ 38.4. Capped at 1 so the factor never raises the
						// speed.
						CapacityReductionFactor = (float)(1.02 - 4.7 * (BaseFreeFlowSpeed - 19.5) / (double)value);
						if (CapacityReductionFactor > 1.0)
						{
							CapacityReductionFactor = 1f;
						}
						SegFreeFlowSpeed[SegNo, k] = BaseFreeFlowSpeed * CapacityReductionFactor;
						// The result is never left below the speed limit.
						if (SegFreeFlowSpeed[SegNo, k] < SegSpeedLimit[SegNo, k])
						{
							SegFreeFlowSpeed[SegNo, k] = SegSpeedLimit[SegNo, k];
						}
					}
					else
					{
						SegAdjustedLength[SegNo, k] = 0f;
						SegFreeFlowSpeed[SegNo, k] = 0f;
					}
					checked
					{
						k++;
					}
				}
				while (k <= 2);
			}
		}
	}

	/// <summary>
	/// Returns, through I_EBNB and I_WBSB, factors from the intersections before and after intNo;
	/// each stays 1.0 when there are no segments or no neighbour on that side.
	/// </summary>
	public void ComputeI_Factor(ref object intNo, ref object I_EBNB, ref object I_WBSB)
	{
		I_EBNB = 1.0;
		I_WBSB = 1.0;
		int IntNo;
		int TimerNo = default;
		if (NbrSegments != 0)
		{
			// Upstream side: uses intersection intNo − 1 and indices 2, 7 and 18 of IntVolumeN and
			// IntCapacityN.
			if (Operators.ConditionalCompareObjectGreater(intNo, 1, TextCompare: false))
			{
				checked
				{
					IntNo = Conversions.ToInteger(Operators.SubtractObject(intNo, 1));
					float WeightedDegSat = default;
					float TotalVolume = default;
					int Phase = 1;
					float DegSat = default;
					do
					{
						if (Phase == 1)
						{
							TimerNo = 2;
						}
						if (Phase == 2)
						{
							TimerNo = 7;
						}
						if (Phase == 3)
						{
							TimerNo = 18;
						}
						// Zero capacity counts as saturation 0, so that volume still enters the
						// total and lowers the average.
						if (IntCapacityN[IntNo, TimerNo] > 0.0)
						{
							DegSat = IntVolumeN[IntNo, TimerNo] / IntCapacityN[IntNo, TimerNo];
						}
						else
						{
							DegSat = 0f;
						}
						WeightedDegSat += IntVolumeN[IntNo, TimerNo] * DegSat;
						TotalVolume += IntVolumeN[IntNo, TimerNo];
						Phase++;
					}
					while (Phase <= 3);
					float TempValue;
					if (TotalVolume > 0f)
					{
						// Volume-weighted average of v/c, Σv·(v/c)/Σv, then capped at 1.
						TempValue = WeightedDegSat / TotalVolume;
					}
					else
					{
						TempValue = 0f;
					}
					if ((double)TempValue > 1.0)
					{
						TempValue = 1f;
					}
					// Example: an average of 0.5 gives 1 − 0.91·0.5^2.68 ≈ 0.858; a capped value
					// of 1 gives 0.09.
					I_EBNB = 1.0 - 0.91 * Math.Pow(TempValue, 2.68);
				}
			}
			// The last intersection has no downstream neighbour, so I_WBSB stays 1.0.
			if (!Operators.ConditionalCompareObjectLess(intNo, NbrIntersections, TextCompare: false))
			{
				return;
			}
			// Downstream side mirrors the upstream one, using intersection intNo + 1 and indices
			// 3, 6 and 14.
			checked
			{
				IntNo = Conversions.ToInteger(Operators.AddObject(intNo, 1));
				float WeightedDegSat = default;
				float TotalVolume = default;
				int Phase = 1;
				float DegSat = default;
				do
				{
					if (Phase == 1)
					{
						TimerNo = 3;
					}
					if (Phase == 2)
					{
						TimerNo = 6;
					}
					if (Phase == 3)
					{
						TimerNo = 14;
					}
					if (IntCapacityN[IntNo, TimerNo] > 0.0)
					{
						DegSat = IntVolumeN[IntNo, TimerNo] / IntCapacityN[IntNo, TimerNo];
					}
					else
					{
						DegSat = 0f;
					}
					WeightedDegSat += IntVolumeN[IntNo, TimerNo] * DegSat;
					TotalVolume += IntVolumeN[IntNo, TimerNo];
					Phase++;
				}
				while (Phase <= 3);
				float TempValue;
				if (TotalVolume > 0f)
				{
					TempValue = WeightedDegSat / TotalVolume;
				}
				else
				{
					TempValue = 0f;
				}
				if ((double)TempValue > 1.0)
				{
					TempValue = 1f;
				}
				I_WBSB = 1.0 - 0.91 * Math.Pow(TempValue, 2.68);
			}
		}
	}

	/// <summary>
	/// Scales IntMidSegCapFactorN at both ends of each segment by how the segment's own through
	/// capacity compares with the intersection capacity; reads SegFreeFlowSpeed, so
	/// ComputeFreeFlowSpeed must run first.
	/// </summary>
	public void ComputeMidSegmentCapacity()
	{
		checked
		{
			int SegNo = default;
			int timerNo = default;
			var loopTo = NbrSegments;
			for (int k = 1; k <= loopTo; k++)
			{
				int i = 1;
				do
				{
					float ThruLanes = SegThruLanes[k, i];
					// Free-flow speed times 52.8 gives a per-lane flow, capped at ThruSatFlowRate
					// before multiplying by lanes; e.g. 30 × 52.8 = 1584, and two lanes give 3168
					// if that rate is below the saturation rate.
					float value = (float)((double)SegFreeFlowSpeed[k, i] * 52.8);
					float MidSegCapacity;
					if (value < ThruSatFlowRate)
					{
						MidSegCapacity = ThruLanes * value;
					}
					else
					{
						MidSegCapacity = ThruLanes * ThruSatFlowRate;
					}
					int Movement = 1;
					do
					{
						// Direction 1 adjusts intersection k at indices 7, 2 and 18; direction 2
						// adjusts intersection k + 1 at indices 3, 6 and 14.
						if (i == 1)
						{
							SegNo = k;
							if (Movement == 1)
							{
								timerNo = 7;
							}
							if (Movement == 2)
							{
								timerNo = 2;
							}
							if (Movement == 3)
							{
								timerNo = 18;
							}
						}
						else
						{
							SegNo = k + 1;
							if (Movement == 1)
							{
								timerNo = 3;
							}
							if (Movement == 2)
							{
								timerNo = 6;
							}
							if (Movement == 3)
							{
								timerNo = 14;
							}
						}
						// Scaling applies when the segment capacity is the smaller one or the
						// factor is already reduced, the intersection has capacity, and the
						// spillback factor is still essentially 1; otherwise the factor resets to
						// 1.
						if ((MidSegCapacity < IntCapacityN[SegNo, timerNo] | (double)IntMidSegCapFactorN[SegNo, timerNo] < 0.9999) && IntCapacityN[SegNo, timerNo] > 0.0 && (double)IntSpillbackFactorN[SegNo, timerNo] > 99999E-5)
						{
							// Multiplies the stored factor, so a factor already below 0.9999 is
							// reduced again on each call; e.g. 3168 against a capacity of 3500
							// gives 0.905. Floored at 0.1.
							IntMidSegCapFactorN[SegNo, timerNo] *= MidSegCapacity / IntCapacityN[SegNo, timerNo];
							if ((double)IntMidSegCapFactorN[SegNo, timerNo] < 0.1)
							{
								IntMidSegCapFactorN[SegNo, timerNo] = 0.1f;
							}
						}
						else
						{
							IntMidSegCapFactorN[SegNo, timerNo] = 1f;
						}
						Movement++;
					}
					while (Movement <= 3);
					i++;
				}
				while (i <= 2);
			}
		}
	}
}
