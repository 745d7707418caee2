/*
 * Computes lane-by-lane saturation flows and volume assignments for an approach where left turns,
 * and in some cases right turns, share lanes with through traffic, and writes the results into the
 * instance's Timer arrays at index [I, J]. CaseNbr picks one of three formula families: 7/8 use
 * only the permitted green grn_p, 11/12 use the whole effective green with a fixed left-turn
 * equivalency, and 13/14 add a protected interval to the permitted one. Within each pair, the odd
 * case serves right turns from their own lanes, and the even case spreads right-turn volume into
 * the outside through lane. The usual path is as follows: clamp the permitted timing values, get
 * the permitted left flow from PermittedSatFlow, get the interval term from ComputeFlowInGdiff,
 * get the lane shares from ComputeSharedLaneDistribution or from volume proportions, and then fill
 * the movement and lane-group arrays. grn_p and effGrn are passed by reference, so the caller sees
 * the clamped or combined green values.
 */
using System;
using Microsoft.VisualBasic.CompilerServices;
using Microsoft.VisualBasic;

namespace HCM7thLib
{
	public partial class HCM : GlobalConstants
	{
		/// <summary>
		/// Every argument is a boxed object so it can be handed on to the other late-bound helpers.
		/// I, J and the m* values are only ever converted to int and used as array indices. A
		/// CaseNbr outside 7, 8, 11, 12, 13 and 14 matches no branch and leaves every array
		/// untouched.
		/// </summary>
		public void PortionTurnsInSharedLTRlane(ref object I, ref object J, ref object mLeft, ref object mThru, ref object mRight, ref object grn_p, ref object effGrn, ref object oppVolume, ref object TotalOppVolume, ref object CaseNbr)
		{
			float firstBlkTime, maxALT;
			// This count of through lanes decides whether lane shares come from
			// ComputeSharedLaneDistribution (more than one lane) or straight from volume
			// proportions (one lane).
			int numThruLanes = IntLanesN[Convert.ToInt32(I), Convert.ToInt32(mThru)];
			float freqRT, rtPortion, ltPortion, Fd, qLeftPed = 0f, AdjLeftPed;
			// This is the per-lane through capacity basis that almost every later saturation flow
			// is multiplied by. It is the base flow scaled by the spillback factor and the
			// mid-segment capacity factor of the through movement.
			float mThruLaneCap = (float)(IntSatFlowN[Convert.ToInt32(I), Convert.ToInt32(mThru)] * IntSpillbackFactorN[Convert.ToInt32(I), Convert.ToInt32(mThru)] * IntMidSegCapFactorN[Convert.ToInt32(I), Convert.ToInt32(mThru)]);
			// Right-lane capacity is built from the right movement's own factors: parking/bus,
			// ped/bike and lane use. Only the odd cases (7, 11, 13) use it, where the right turn
			// keeps separate lanes.
			float mRightLaneCap = (float)(IntSatFlowN[Convert.ToInt32(I), Convert.ToInt32(mRight)] * IntParkBusSatFlowAdjN[Convert.ToInt32(I), Convert.ToInt32(mRight)] * IntPedBikeSatFlowAdjN[Convert.ToInt32(I), Convert.ToInt32(mRight)] * IntLaneUseFactorN[Convert.ToInt32(I), Convert.ToInt32(mRight)]);
			// leftSplit, rightSplit and the gdiff values start at zero because they are boxed and
			// passed by reference before the helpers overwrite them. If a branch never calls the
			// helper, the zero stands as the share.
			float permLT_BikeAdj, rtLaneFactor, leftSplit = 0f, rightSplit = 0f, mThruLaneHourCap, gdiffSatFlow = 0f, gdiff = 0f, thruUtilFactor, gdiffTerm = 0f, dualLTadj;
			int gtZeroLT, gtZeroRT;
			float permLT, thruPermLTeqv, twoLTadj = 0f, freqThru, midBlkFrSpace, protGrn;
			// CompareObjectEqual with late binding lets CaseNbr arrive as any boxed numeric type.
			if (Convert.ToBoolean(Operators.OrObject(Operators.CompareObjectEqual(CaseNbr, 7, false), Operators.CompareObjectEqual(CaseNbr, 8, false))))
			{
				//left, thru and shared right
				if (Operators.ConditionalCompareObjectLess(grn_p, 0, false))
				{
					grn_p = 0.0;
				}

				// When there is left volume, the effective green is forced to equal the permitted
				// green. Otherwise the permitted green takes the effective green's value, so both
				// refs always leave this block equal.
				if (IntVolumeN[Convert.ToInt32(I), Convert.ToInt32(mLeft)] > 0f)
				{
					effGrn = grn_p;
				}
				else
				{
					grn_p = effGrn;
				}

				// The next three steps trim two timing values so that firstBlkTime alone, and
				// firstBlkTime plus maxALT together, never exceed grn_p. For example, with grn_p
				// 30, a stored serve time of 40 and a first-block time of 12: maxALT becomes 30,
				// firstBlkTime stays 12, and since 12 > 30 − 30, maxALT drops to 18.
				maxALT = TimerPermServeTime[Convert.ToInt32(I), Convert.ToInt32(J)];
				if (Operators.ConditionalCompareObjectGreater(maxALT, grn_p, false))
				{
					//maxALT is less than green time for inside lane
					maxALT = Convert.ToSingle(grn_p);
				}

				firstBlkTime = TimerTimeToFirstBlk[Convert.ToInt32(I), Convert.ToInt32(J)];
				if (Operators.ConditionalCompareObjectGreater(firstBlkTime, grn_p, false))
				{
					//split time is less than green time for inside lane
					firstBlkTime = Convert.ToSingle(grn_p);
				}

				// This third clamp must run after both single-value clamps, because it depends on
				// the already-capped firstBlkTime.
				if (Operators.ConditionalCompareObjectGreater(firstBlkTime, Operators.SubtractObject(grn_p, maxALT), false))
				{
					//maxALT is greater than green less left phase split minus clearance
					maxALT = Convert.ToSingle(Operators.SubtractObject(grn_p, firstBlkTime));
				}

				// The permitted-left terms below are computed only when there is left volume.
				// Without it, neutral values (Fd 0, utilisation 1, AdjLeftPed 1) make the left
				// adjustments drop out of every later formula.
				if (IntVolumeN[Convert.ToInt32(I), Convert.ToInt32(mLeft)] > 0f)
				{
					// Fd is read from the share that an earlier pass stored in
					// TimerPortionLeftsInsideLane, and it is handed to ComputeFlowInGdiff. This
					// call writes that array again further down, so the value read here depends on
					// the previous run.
					Fd = TimerPortionLeftsInsideLane[Convert.ToInt32(I), Convert.ToInt32(J)];
					object tmp5 = oppVolume;
					object tmp6 = qLeftPed;
					// PermittedSatFlow takes the opposing volume and returns a permitted left flow
					// through its second ref argument. Only that second argument is read back.
					PermittedSatFlow(ref tmp5, ref tmp6);
					qLeftPed = Convert.ToSingle(tmp6);
					// The stored permitted saturation flow is the returned flow scaled by the left
					// movement's ped/bike, spillback and mid-segment factors.
					TimerPermSatFlow[Convert.ToInt32(I), Convert.ToInt32(J)] = qLeftPed * IntPedBikeSatFlowAdjN[Convert.ToInt32(I), Convert.ToInt32(mLeft)] * IntSpillbackFactorN[Convert.ToInt32(I), Convert.ToInt32(mLeft)] * IntMidSegCapFactorN[Convert.ToInt32(I), Convert.ToInt32(mLeft)];
					// This lane-utilisation factor for the extra through lanes applies only when
					// left turns exist. It is replaced by 1 in the no-left branch.
					thruUtilFactor = 0.91f;
					// AdjLeftPed acts as a through-car equivalent for a permitted left: the ratio
					// of the base saturation flow to the adjusted permitted flow. For example, a
					// permitted flow at half the base rate gives 2. A zero or very small permitted
					// flow makes this ratio very large.
					AdjLeftPed = SatFlowRate / (qLeftPed * IntPedBikeSatFlowAdjN[Convert.ToInt32(I), Convert.ToInt32(mLeft)]);
					// The ratio is floored at 1, so a permitted left is never treated as faster
					// than a through vehicle.
					if (AdjLeftPed < 1.0f)
					{
						AdjLeftPed = 1.0f;
					}
					// Dividing by the spillback and mid-segment factors raises the equivalent when
					// those factors are below 1.
					AdjLeftPed = AdjLeftPed / (IntSpillbackFactorN[Convert.ToInt32(I), Convert.ToInt32(mLeft)] * IntMidSegCapFactorN[Convert.ToInt32(I), Convert.ToInt32(mLeft)]);
				}
				else
				{
					Fd = 0f;
					// With no left volume, the permitted saturation flow is stored as zero for
					// this [I, J].
					TimerPermSatFlow[Convert.ToInt32(I), Convert.ToInt32(J)] = 0f;
					thruUtilFactor = 1.0f;
					AdjLeftPed = 1.0f;
				}

				// Copies into temporaries are needed because ref object arguments must be
				// variables. Only gdiff, gdiffSatFlow and gdiffTerm are read back afterward, so
				// changes the helper makes to the other temporaries do not reach I, J or the other
				// parameters.
				object tmp7 = I;
				object tmp8 = J;
				object tmp9 = mLeft;
				object tmp10 = mThru;
				object tmp11 = mRight;
				object tmp12 = mThruLaneCap;
				object tmp13 = Fd;
				object tmp14 = grn_p;
				object tmp15 = maxALT;
				object tmp16 = firstBlkTime;
				object tmp17 = gdiff;
				object tmp18 = gdiffSatFlow;
				object tmp19 = gdiffTerm;
				ComputeFlowInGdiff(ref tmp7, ref tmp8, ref tmp9, ref tmp10, ref tmp11, ref tmp12, ref tmp13, ref tmp14, ref tmp15, ref tmp16, ref tmp17, ref tmp18, ref tmp19);
				gdiffTerm = Convert.ToSingle(tmp19);
				gdiffSatFlow = Convert.ToSingle(tmp18);
				gdiff = Convert.ToSingle(tmp17);
				if (Operators.ConditionalCompareObjectEqual(CaseNbr, 7, false))
				{
					// freqRT holds the total of left and through volume here. It is later reused
					// as the lane group volume in single-lane cases.
					freqRT = IntVolumeN[Convert.ToInt32(I), Convert.ToInt32(mLeft)] + IntVolumeN[Convert.ToInt32(I), Convert.ToInt32(mThru)];
					// Adding 0.0001 keeps the division finite when both volumes are zero. That
					// case yields a share of 0, while, for example, 100 left and 400 through give
					// about 0.2.
					ltPortion = (float)(IntVolumeN[Convert.ToInt32(I), Convert.ToInt32(mLeft)] / (freqRT + 0.0001));
					// gtZeroLT becomes a 0/1 count of lanes that must carry left turns. It is
					// subtracted from the through-lane count handed to the distribution helper.
					if (ltPortion > 0.0)
					{
						gtZeroLT = 1;
					}
					else
					{
						gtZeroLT = 0;
					}

					// Lane shares are only distributed with more than one through lane. A single
					// lane carries all left and through volume, so its left share is just the
					// volume proportion.
					if (numThruLanes > 1)
					{
						object tmp20 = I;
						object tmp21 = mLeft;
						object tmp22 = mThru;
						object tmp23 = mRight;
						object tmp24 = 0;
						object tmp25 = gtZeroLT;
						object tmp26 = numThruLanes - gtZeroLT;
						object tmp27 = 0;
						object tmp28 = IntLanesN[Convert.ToInt32(I), Convert.ToInt32(mRight)];
						object tmp29 = 0.0;
						object tmp30 = effGrn;
						object tmp31 = firstBlkTime;
						object tmp32 = AdjLeftPed;
						object tmp33 = gdiffTerm;
						object tmp34 = Sneakers;
						object tmp35 = leftSplit;
						object tmp36 = rightSplit;
						// The argument order matters. The first 0.0 sits where cases 13/14 pass
						// protGrn, effGrn sits where they pass grn_p, and maxALT and CaseNbr go by
						// value. Only the left and right shares are read back.
						ComputeSharedLaneDistribution(ref tmp20, ref tmp21, ref tmp22, ref tmp23, ref tmp24, ref tmp25, ref tmp26, ref tmp27, ref tmp28, ref tmp29, ref tmp30, ref tmp31, maxALT, ref tmp32, ref tmp33, ref tmp34, ref tmp35, ref tmp36, CaseNbr);
						leftSplit = Convert.ToSingle(tmp35);
						rightSplit = Convert.ToSingle(tmp36);
					}
					else
					{
						leftSplit = ltPortion;
					}
					// The computed left share is stored so the next pass can read it back as Fd
					// before calling ComputeFlowInGdiff.
					TimerPortionLeftsInsideLane[Convert.ToInt32(I), Convert.ToInt32(J)] = leftSplit;
					// midBlkFrSpace is the inverse of the mixed-lane equivalent 1 +
					// leftSplit·(AdjLeftPed − 1). For example, a share of 0.2 with an equivalent
					// of 3 gives 1/1.4 ≈ 0.714.
					midBlkFrSpace = 1.0f / (1.0f + (leftSplit * (AdjLeftPed - 1.0f)));
					// freqThru expresses the gdiff-interval flow as a fraction of the through lane
					// capacity.
					freqThru = gdiffSatFlow / mThruLaneCap;
					// mThruLaneHourCap is a time-weighted factor for the shared inside lane. The
					// full first-block interval counts at 1, the remaining permitted time counts
					// at midBlkFrSpace, and the gdiff interval counts at freqThru, all divided by
					// effGrn. Using the numbers above with gdiff 0 and effGrn 30: (12 +
					// 18·0.714)/30 ≈ 0.83.
					mThruLaneHourCap = Convert.ToSingle(Operators.DivideObject(firstBlkTime + maxALT * midBlkFrSpace + gdiff * freqThru, effGrn));
					permLT_BikeAdj = mThruLaneHourCap;
					// The left movement gets no share of the first-block interval (the 0.0f
					// coefficient) and a leftSplit share of the other two terms.
					TimerMvmtSatFlow[Convert.ToInt32(I), Convert.ToInt32(J), 1] = Convert.ToSingle(Operators.MultiplyObject(Operators.DivideObject(0.0f * firstBlkTime + leftSplit * maxALT * midBlkFrSpace + leftSplit * gdiff * freqThru, effGrn), mThruLaneCap));
					// The through movement takes the whole first-block interval plus the remaining
					// (1 − leftSplit) shares, so the shared-lane parts of movements 1 and 2 add up
					// to mThruLaneHourCap·mThruLaneCap. Each additional through lane adds a full
					// lane scaled by the utilisation and lane-use factors.
					TimerMvmtSatFlow[Convert.ToInt32(I), Convert.ToInt32(J), 2] = Convert.ToSingle(Operators.AddObject(Operators.MultiplyObject(Operators.DivideObject(1.0f * firstBlkTime + (1.0f - leftSplit) * maxALT * midBlkFrSpace + (1.0f - leftSplit) * gdiff * freqThru, effGrn), mThruLaneCap), (float)(numThruLanes - 1) * thruUtilFactor * IntLaneUseFactorN[Convert.ToInt32(I), Convert.ToInt32(mThru)] * mThruLaneCap));
					// permLT here is the right-turn equivalency corrected for right-lane spillback
					// and mid-segment capacity. Despite its name, it is used as a right-turn
					// factor in every branch.
					permLT = RightTurnEquivalency / (IntSpillbackFactorN[Convert.ToInt32(I), Convert.ToInt32(mRight)] * IntMidSegCapFactorN[Convert.ToInt32(I), Convert.ToInt32(mRight)]);
					// In case 7 the right movement's flow is its own lane capacity divided by that
					// equivalency, multiplied by its lane count.
					TimerMvmtSatFlow[Convert.ToInt32(I), Convert.ToInt32(J), 3] = mRightLaneCap / permLT * (float)(IntLanesN[Convert.ToInt32(I), Convert.ToInt32(mRight)]);
					if (numThruLanes > 1)
					{
						// Group index 1 is written only when the inside lane carries left turns.
						// Otherwise all left/through volume goes to group 2 and group 1 keeps
						// whatever value it had before.
						if (leftSplit > 0.0)
						{
							TimerGroupSatFlow[Convert.ToInt32(I), Convert.ToInt32(J), 1] = mThruLaneHourCap * mThruLaneCap;
							TimerGroupSatFlow[Convert.ToInt32(I), Convert.ToInt32(J), 2] = mThruLaneCap * thruUtilFactor * IntLaneUseFactorN[Convert.ToInt32(I), Convert.ToInt32(mThru)];
							TimerGroupVolume[Convert.ToInt32(I), Convert.ToInt32(J), 1] = IntVolumeN[Convert.ToInt32(I), Convert.ToInt32(mLeft)] / leftSplit;
							TimerGroupVolume[Convert.ToInt32(I), Convert.ToInt32(J), 2] = freqRT - IntVolumeN[Convert.ToInt32(I), Convert.ToInt32(mLeft)] / leftSplit;
							// These per-interval flows are stored only when there is a shared left
							// lane, which keeps them consistent with the group 1 flow.
							TimerGdiffSatFlow[Convert.ToInt32(I), Convert.ToInt32(J)] = mThruLaneCap * freqThru;
							TimerSharedSatFlowS_in[Convert.ToInt32(I), Convert.ToInt32(J)] = mThruLaneCap * midBlkFrSpace;
						}
						else
						{
							// Without left turns, the through lanes are treated as a single group
							// with the lane-use factor but no utilisation reduction.
							TimerGroupSatFlow[Convert.ToInt32(I), Convert.ToInt32(J), 2] = mThruLaneCap * IntLaneUseFactorN[Convert.ToInt32(I), Convert.ToInt32(mThru)];
							TimerGroupVolume[Convert.ToInt32(I), Convert.ToInt32(J), 2] = freqRT;
						}
					}
					else if (leftSplit > 0.0)
					{
						// With one lane that carries left turns, the whole left/through volume
						// belongs to the shared group 1.
						TimerGroupSatFlow[Convert.ToInt32(I), Convert.ToInt32(J), 1] = mThruLaneHourCap * mThruLaneCap;
						TimerGroupVolume[Convert.ToInt32(I), Convert.ToInt32(J), 1] = freqRT;
						TimerGdiffSatFlow[Convert.ToInt32(I), Convert.ToInt32(J)] = mThruLaneCap * freqThru;
						TimerSharedSatFlowS_in[Convert.ToInt32(I), Convert.ToInt32(J)] = mThruLaneCap * midBlkFrSpace;
					}
					else
					{
						TimerGroupSatFlow[Convert.ToInt32(I), Convert.ToInt32(J), 2] = mThruLaneCap;
						TimerGroupVolume[Convert.ToInt32(I), Convert.ToInt32(J), 2] = freqRT;
					}
					TimerGroupSatFlow[Convert.ToInt32(I), Convert.ToInt32(J), 3] = mRightLaneCap / permLT;
					TimerGroupVolume[Convert.ToInt32(I), Convert.ToInt32(J), 3] = IntVolumeN[Convert.ToInt32(I), Convert.ToInt32(mRight)];
				}
				else if (Operators.ConditionalCompareObjectEqual(CaseNbr, 8, false))
				{
					//left, thru and exclusive right
					freqRT = IntVolumeN[Convert.ToInt32(I), Convert.ToInt32(mLeft)] + IntVolumeN[Convert.ToInt32(I), Convert.ToInt32(mThru)] + IntVolumeN[Convert.ToInt32(I), Convert.ToInt32(mRight)];
					// In case 8, right volume joins freqRT, because right turns here are spread
					// into the through lanes rather than served from separate lanes.
					rtPortion = (float)(IntVolumeN[Convert.ToInt32(I), Convert.ToInt32(mRight)] / (freqRT + 0.0001));
					if (rtPortion > 0.0)
					{
						gtZeroRT = 1;
					}
					else
					{
						gtZeroRT = 0;
					}

					// The left share is computed against the same three-movement total, so with
					// one lane ltPortion and rtPortion together never exceed 1.
					ltPortion = (float)(IntVolumeN[Convert.ToInt32(I), Convert.ToInt32(mLeft)] / (freqRT + 0.0001));
					if (ltPortion > 0.0)
					{
						gtZeroLT = 1;
					}
					else
					{
						gtZeroLT = 0;
					}

					// The right-turn equivalency is raised by dividing it by the right movement's
					// ped/bike, spillback and mid-segment factors. This covers right turns
					// crossing pedestrians in a shared lane.
					permLT = RightTurnEquivalency / IntPedBikeSatFlowAdjN[Convert.ToInt32(I), Convert.ToInt32(mRight)] / IntSpillbackFactorN[Convert.ToInt32(I), Convert.ToInt32(mRight)] / IntMidSegCapFactorN[Convert.ToInt32(I), Convert.ToInt32(mRight)];
					if (numThruLanes > 1)
					{
						object tmp37 = I;
						object tmp38 = mLeft;
						object tmp39 = mThru;
						object tmp40 = mRight;
						object tmp41 = 0;
						object tmp42 = gtZeroLT;
						// The lanes left for pure through traffic exclude one inside lane if there
						// are left turns and one outside lane if there are right turns.
						object tmp43 = numThruLanes - gtZeroLT - gtZeroRT;
						object tmp44 = gtZeroRT;
						object tmp45 = 0;
						object tmp46 = 0.0;
						object tmp47 = effGrn;
						object tmp48 = firstBlkTime;
						object tmp49 = AdjLeftPed;
						object tmp50 = gdiffTerm;
						object tmp51 = Sneakers;
						object tmp52 = leftSplit;
						object tmp53 = rightSplit;
						ComputeSharedLaneDistribution(ref tmp37, ref tmp38, ref tmp39, ref tmp40, ref tmp41, ref tmp42, ref tmp43, ref tmp44, ref tmp45, ref tmp46, ref tmp47, ref tmp48, maxALT, ref tmp49, ref tmp50, ref tmp51, ref tmp52, ref tmp53, CaseNbr);
						rightSplit = Convert.ToSingle(tmp53);
						leftSplit = Convert.ToSingle(tmp52);
						// These three factors repeat case 7's formulas with the left and right
						// shares from the helper. The inside lane sees only left-turn effects.
						midBlkFrSpace = 1.0f / (1.0f + (leftSplit * (AdjLeftPed - 1.0f)));
						freqThru = gdiffSatFlow / mThruLaneCap;
						mThruLaneHourCap = Convert.ToSingle(Operators.DivideObject(firstBlkTime + maxALT * midBlkFrSpace + gdiff * freqThru, effGrn));
						permLT_BikeAdj = mThruLaneHourCap;
						// The outside shared lane's factor is the utilisation factor divided by
						// the right-turn mixed-lane equivalent 1 + rightSplit·(permLT − 1), scaled
						// by the right movement's parking/bus adjustment.
						rtLaneFactor = thruUtilFactor / (1.0f + (rightSplit * (permLT - 1.0f))) * IntParkBusSatFlowAdjN[Convert.ToInt32(I), Convert.ToInt32(mRight)];
						TimerMvmtSatFlow[Convert.ToInt32(I), Convert.ToInt32(J), 1] = Convert.ToSingle(Operators.MultiplyObject(Operators.DivideObject(0.0f * firstBlkTime + leftSplit * maxALT * midBlkFrSpace + leftSplit * gdiff * freqThru, effGrn), mThruLaneCap));
						// Through flow is the sum of three parts: the through share of the inside
						// shared lane, the (1 − rightSplit) share of the outside shared lane, and
						// numThruLanes − 2 pure through lanes. With exactly two lanes, the last
						// part is zero.
						TimerMvmtSatFlow[Convert.ToInt32(I), Convert.ToInt32(J), 2] = Convert.ToSingle(Operators.AddObject(Operators.AddObject(Operators.MultiplyObject(Operators.DivideObject(1.0f * firstBlkTime + (1.0f - leftSplit) * maxALT * midBlkFrSpace + (1.0f - leftSplit) * gdiff * freqThru, effGrn), mThruLaneCap), (1.0f - rightSplit) * rtLaneFactor * mThruLaneCap * IntParkBusSatFlowAdjN[Convert.ToInt32(I), Convert.ToInt32(mThru)]), (float)(numThruLanes - 2) * thruUtilFactor * mThruLaneCap * IntLaneUseFactorN[Convert.ToInt32(I), Convert.ToInt32(mThru)] * IntParkBusSatFlowAdjN[Convert.ToInt32(I), Convert.ToInt32(mThru)]));
						// Right-turn flow is just its share of the outside shared lane.
						TimerMvmtSatFlow[Convert.ToInt32(I), Convert.ToInt32(J), 3] = rightSplit * rtLaneFactor * mThruLaneCap;
					}
					else
					{
						// With a single lane, left, through and right all use that lane, so the
						// volume proportions serve directly as the shares.
						leftSplit = ltPortion;
						rightSplit = rtPortion;
						// twoLTadj weights the first-block interval by the right-turn effect only,
						// since left turns do not move in that interval. For example, a right
						// share of 0.1 and an equivalency of 1.2 give 1/1.02 ≈ 0.98, before the
						// parking/bus factors are applied.
						twoLTadj = 1.0f / (1.0f + (rightSplit * (permLT - 1.0f))) * IntParkBusSatFlowAdjN[Convert.ToInt32(I), Convert.ToInt32(mThru)] * IntParkBusSatFlowAdjN[Convert.ToInt32(I), Convert.ToInt32(mRight)];
						// In the single lane, the permitted-interval factor combines both turn
						// equivalents in one denominator, because left and right turns share the
						// one lane.
						midBlkFrSpace = 1.0f / (1.0f + (leftSplit * (AdjLeftPed - 1.0f)) + (rightSplit * (permLT - 1.0f))) * IntParkBusSatFlowAdjN[Convert.ToInt32(I), Convert.ToInt32(mThru)] * IntParkBusSatFlowAdjN[Convert.ToInt32(I), Convert.ToInt32(mRight)];
						freqThru = gdiffSatFlow / mThruLaneCap * IntParkBusSatFlowAdjN[Convert.ToInt32(I), Convert.ToInt32(mThru)] * IntParkBusSatFlowAdjN[Convert.ToInt32(I), Convert.ToInt32(mRight)];
						mThruLaneHourCap = Convert.ToSingle(Operators.DivideObject(firstBlkTime * twoLTadj + maxALT * midBlkFrSpace + gdiff * freqThru, effGrn));
						permLT_BikeAdj = mThruLaneHourCap;
						// Here the right factor equals the whole single-lane factor. That makes
						// the group 3 flow in the right-only single-lane branch the same lane
						// capacity as group 1's.
						rtLaneFactor = permLT_BikeAdj;
						TimerMvmtSatFlow[Convert.ToInt32(I), Convert.ToInt32(J), 1] = Convert.ToSingle(Operators.MultiplyObject(Operators.DivideObject(0.0f * firstBlkTime * twoLTadj + leftSplit * maxALT * midBlkFrSpace + leftSplit * gdiff * freqThru, effGrn), mThruLaneCap));
						TimerMvmtSatFlow[Convert.ToInt32(I), Convert.ToInt32(J), 2] = Convert.ToSingle(Operators.MultiplyObject(Operators.DivideObject((1.0f - rightSplit) * firstBlkTime * twoLTadj + (1.0f - leftSplit - rightSplit) * maxALT * midBlkFrSpace + (1.0f - leftSplit - rightSplit) * gdiff * freqThru, effGrn), mThruLaneCap));
						TimerMvmtSatFlow[Convert.ToInt32(I), Convert.ToInt32(J), 3] = Convert.ToSingle(Operators.MultiplyObject(Operators.DivideObject(rightSplit * firstBlkTime * twoLTadj + rightSplit * maxALT * midBlkFrSpace + rightSplit * gdiff * freqThru, effGrn), mThruLaneCap));
					}
					// Both shares are stored after either branch, so later passes and other
					// routines see the values actually used.
					TimerPortionLeftsInsideLane[Convert.ToInt32(I), Convert.ToInt32(J)] = leftSplit;
					TimerPortionRightsOutsideLane[Convert.ToInt32(I), Convert.ToInt32(J)] = rightSplit;

					if (numThruLanes > 1)
					{
						// The four branches cover every combination of zero and non-zero shares.
						// Each branch writes only the groups that exist, so group slots for absent
						// lanes keep their previous contents.
						if (rightSplit == 0f & leftSplit > 0.0)
						{
							TimerGroupSatFlow[Convert.ToInt32(I), Convert.ToInt32(J), 1] = mThruLaneHourCap * mThruLaneCap;
							TimerGroupSatFlow[Convert.ToInt32(I), Convert.ToInt32(J), 2] = mThruLaneCap * thruUtilFactor * IntParkBusSatFlowAdjN[Convert.ToInt32(I), Convert.ToInt32(mThru)] * IntLaneUseFactorN[Convert.ToInt32(I), Convert.ToInt32(mThru)];
							// Dividing by the share turns a movement volume into the whole volume
							// of its shared lane. The divisor is always positive in this branch.
							TimerGroupVolume[Convert.ToInt32(I), Convert.ToInt32(J), 1] = IntVolumeN[Convert.ToInt32(I), Convert.ToInt32(mLeft)] / leftSplit;
							TimerGroupVolume[Convert.ToInt32(I), Convert.ToInt32(J), 2] = freqRT - IntVolumeN[Convert.ToInt32(I), Convert.ToInt32(mLeft)] / leftSplit;
							TimerGdiffSatFlow[Convert.ToInt32(I), Convert.ToInt32(J)] = mThruLaneCap * freqThru;
							TimerSharedSatFlowS_in[Convert.ToInt32(I), Convert.ToInt32(J)] = mThruLaneCap * midBlkFrSpace;
						}
						else if (rightSplit > 0.0 & leftSplit == 0.0)
						{
							// Right-only sharing: the inside lanes form through group 2, while the
							// outside shared lane is group 3 with volume equal to right volume
							// divided by rightSplit.
							TimerGroupSatFlow[Convert.ToInt32(I), Convert.ToInt32(J), 2] = mThruLaneCap * IntLaneUseFactorN[Convert.ToInt32(I), Convert.ToInt32(mThru)];
							TimerGroupSatFlow[Convert.ToInt32(I), Convert.ToInt32(J), 3] = rtLaneFactor * mThruLaneCap;
							TimerGroupVolume[Convert.ToInt32(I), Convert.ToInt32(J), 2] = freqRT - IntVolumeN[Convert.ToInt32(I), Convert.ToInt32(mRight)] / rightSplit;
							TimerGroupVolume[Convert.ToInt32(I), Convert.ToInt32(J), 3] = IntVolumeN[Convert.ToInt32(I), Convert.ToInt32(mRight)] / rightSplit;
							// Only the outside-lane flow is stored here, because no lane carries
							// left turns.
							TimerSharedSatFlowS_out[Convert.ToInt32(I), Convert.ToInt32(J)] = mThruLaneCap * rtLaneFactor;
						}
						else if (rightSplit == 0.0 & leftSplit == 0.0)
						{
							// With no turning shares, every lane is plain through, so all of
							// freqRT goes to group 2.
							TimerGroupSatFlow[Convert.ToInt32(I), Convert.ToInt32(J), 2] = mThruLaneCap * IntParkBusSatFlowAdjN[Convert.ToInt32(I), Convert.ToInt32(mThru)] * IntLaneUseFactorN[Convert.ToInt32(I), Convert.ToInt32(mThru)];
							TimerGroupVolume[Convert.ToInt32(I), Convert.ToInt32(J), 2] = freqRT;
						}
						else if (rightSplit > 0.0 & leftSplit > 0.0)
						{
							// Both shared lanes exist, so groups 1 and 3 each get their lane
							// volume derived from their share.
							TimerGroupSatFlow[Convert.ToInt32(I), Convert.ToInt32(J), 1] = mThruLaneHourCap * mThruLaneCap;
							TimerGroupSatFlow[Convert.ToInt32(I), Convert.ToInt32(J), 3] = rtLaneFactor * mThruLaneCap;
							TimerGroupVolume[Convert.ToInt32(I), Convert.ToInt32(J), 1] = IntVolumeN[Convert.ToInt32(I), Convert.ToInt32(mLeft)] / leftSplit;
							TimerGroupVolume[Convert.ToInt32(I), Convert.ToInt32(J), 3] = IntVolumeN[Convert.ToInt32(I), Convert.ToInt32(mRight)] / rightSplit;
							// A pure through group 2 exists only with more than two through lanes.
							// With exactly two, both are shared and group 2 is not written.
							if ((IntLanesN[Convert.ToInt32(I), Convert.ToInt32(mThru)] > 2))
							{
								TimerGroupSatFlow[Convert.ToInt32(I), Convert.ToInt32(J), 2] = mThruLaneCap * thruUtilFactor * IntLaneUseFactorN[Convert.ToInt32(I), Convert.ToInt32(mThru)];
								TimerGroupVolume[Convert.ToInt32(I), Convert.ToInt32(J), 2] = freqRT - IntVolumeN[Convert.ToInt32(I), Convert.ToInt32(mLeft)] / leftSplit - IntVolumeN[Convert.ToInt32(I), Convert.ToInt32(mRight)] / rightSplit;
							}
							TimerGdiffSatFlow[Convert.ToInt32(I), Convert.ToInt32(J)] = mThruLaneCap * freqThru;
							TimerSharedSatFlowS_in[Convert.ToInt32(I), Convert.ToInt32(J)] = mThruLaneCap * midBlkFrSpace;
							TimerSharedSatFlowS_out[Convert.ToInt32(I), Convert.ToInt32(J)] = mThruLaneCap * rtLaneFactor;
						}
					}
					else //one thru lane
					{
						// A single lane always forms one group that carries all of freqRT, and its
						// index follows which turns are present: 1 with left, 3 with right only, 2
						// with neither.
						if (rightSplit == 0.0 & leftSplit > 0.0)
						{
							TimerGroupSatFlow[Convert.ToInt32(I), Convert.ToInt32(J), 1] = mThruLaneHourCap * mThruLaneCap;
							TimerGroupVolume[Convert.ToInt32(I), Convert.ToInt32(J), 1] = freqRT;
							TimerGdiffSatFlow[Convert.ToInt32(I), Convert.ToInt32(J)] = mThruLaneCap * freqThru;
							TimerSharedSatFlowS_in[Convert.ToInt32(I), Convert.ToInt32(J)] = mThruLaneCap * midBlkFrSpace;
						}
						else if (rightSplit > 0.0 & leftSplit == 0.0)
						{
							TimerGroupSatFlow[Convert.ToInt32(I), Convert.ToInt32(J), 3] = rtLaneFactor * mThruLaneCap;
							TimerGroupVolume[Convert.ToInt32(I), Convert.ToInt32(J), 3] = freqRT;
							// In a single lane, the stored outside-lane flow uses twoLTadj rather
							// than rtLaneFactor.
							TimerSharedSatFlowS_out[Convert.ToInt32(I), Convert.ToInt32(J)] = mThruLaneCap * twoLTadj;
						}
						else if (rightSplit == 0.0 & leftSplit == 0.0)
						{
							// In a single through-only lane, only the through parking/bus factor
							// applies. No utilisation or lane-use factor is used.
							TimerGroupSatFlow[Convert.ToInt32(I), Convert.ToInt32(J), 2] = mThruLaneCap * IntParkBusSatFlowAdjN[Convert.ToInt32(I), Convert.ToInt32(mThru)];
							TimerGroupVolume[Convert.ToInt32(I), Convert.ToInt32(J), 2] = freqRT;
						}
						else if (rightSplit > 0.0 & leftSplit > 0.0)
						{
							// A single lane with both turns is stored as group 1 and sets both the
							// inside and outside per-interval flows.
							TimerGroupSatFlow[Convert.ToInt32(I), Convert.ToInt32(J), 1] = mThruLaneHourCap * mThruLaneCap;
							TimerGroupVolume[Convert.ToInt32(I), Convert.ToInt32(J), 1] = freqRT;
							TimerGdiffSatFlow[Convert.ToInt32(I), Convert.ToInt32(J)] = mThruLaneCap * freqThru;
							TimerSharedSatFlowS_in[Convert.ToInt32(I), Convert.ToInt32(J)] = mThruLaneCap * midBlkFrSpace;
							TimerSharedSatFlowS_out[Convert.ToInt32(I), Convert.ToInt32(J)] = mThruLaneCap * twoLTadj;
						}
					}

				}
			}
			else if (Convert.ToBoolean(Operators.OrObject(Operators.CompareObjectEqual(CaseNbr, 11, false), Operators.CompareObjectEqual(CaseNbr, 12, false))))
			{
				//left, thru and shared right with protected only
				maxALT = Convert.ToSingle(effGrn);
				firstBlkTime = 0f;
				gdiff = 0f;
				// With essentially no opposing volume, the ped/bike factor of the left movement is
				// also divided into the equivalency. Otherwise only spillback and mid-segment
				// corrections apply.
				if (Operators.ConditionalCompareObjectLess(TotalOppVolume, 0.001, false))
				{
					dualLTadj = LeftTurnEquivalency / IntPedBikeSatFlowAdjN[Convert.ToInt32(I), Convert.ToInt32(mLeft)] / IntSpillbackFactorN[Convert.ToInt32(I), Convert.ToInt32(mLeft)] / IntMidSegCapFactorN[Convert.ToInt32(I), Convert.ToInt32(mLeft)];
				}
				else
				{
					dualLTadj = LeftTurnEquivalency / IntSpillbackFactorN[Convert.ToInt32(I), Convert.ToInt32(mLeft)] / IntMidSegCapFactorN[Convert.ToInt32(I), Convert.ToInt32(mLeft)];
				}

				if (Operators.ConditionalCompareObjectEqual(CaseNbr, 11, false))
				{
					// Same share calculation and lane test as case 7. The 0.0001 term keeps zero
					// volumes from dividing by zero.
					freqRT = IntVolumeN[Convert.ToInt32(I), Convert.ToInt32(mLeft)] + IntVolumeN[Convert.ToInt32(I), Convert.ToInt32(mThru)];
					ltPortion = (float)(IntVolumeN[Convert.ToInt32(I), Convert.ToInt32(mLeft)] / (freqRT + 0.0001));
					if (ltPortion > 0.0)
					{
						gtZeroLT = 1;
					}
					else
					{
						gtZeroLT = 0;
					}

					if (numThruLanes > 1)
					{
						object tmp54 = I;
						object tmp55 = mLeft;
						object tmp56 = mThru;
						object tmp57 = mRight;
						object tmp58 = 0;
						object tmp59 = gtZeroLT;
						object tmp60 = numThruLanes - gtZeroLT;
						object tmp61 = 0;
						object tmp62 = IntLanesN[Convert.ToInt32(I), Convert.ToInt32(mRight)];
						object tmp63 = 0.0;
						object tmp64 = effGrn;
						object tmp65 = firstBlkTime;
						// In the positions where case 7 passes AdjLeftPed, gdiffTerm and Sneakers,
						// this call passes dualLTadj, 0.0 and 0.0.
						object tmp66 = dualLTadj;
						object tmp67 = 0.0;
						object tmp68 = 0.0;
						object tmp69 = leftSplit;
						object tmp70 = rightSplit;
						ComputeSharedLaneDistribution(ref tmp54, ref tmp55, ref tmp56, ref tmp57, ref tmp58, ref tmp59, ref tmp60, ref tmp61, ref tmp62, ref tmp63, ref tmp64, ref tmp65, maxALT, ref tmp66, ref tmp67, ref tmp68, ref tmp69, ref tmp70, CaseNbr);
						rightSplit = Convert.ToSingle(tmp70);
						leftSplit = Convert.ToSingle(tmp69);
					}
					else
					{
						leftSplit = ltPortion;
					}

					TimerPortionLeftsInsideLane[Convert.ToInt32(I), Convert.ToInt32(J)] = leftSplit;
					// The inside-lane factor is the inverse of the mixed-lane equivalent 1 +
					// leftSplit·(dualLTadj − 1), scaled by left parking/bus. For example, a share
					// of 0.2 with an equivalent of 1.5 gives 1/1.1 ≈ 0.91.
					permLT_BikeAdj = 1f / (1f + (leftSplit * (dualLTadj - 1f))) * IntParkBusSatFlowAdjN[Convert.ToInt32(I), Convert.ToInt32(mLeft)];
					// With no permitted intervals, the shared-lane factor is the equivalency term
					// alone, with no time weighting.
					mThruLaneHourCap = permLT_BikeAdj;
					// Left flow takes its share of the shared lane. The rest of the lane plus each
					// additional lane at its lane-use factor goes to through, and the whole
					// through term is scaled by the through parking/bus factor.
					TimerMvmtSatFlow[Convert.ToInt32(I), Convert.ToInt32(J), 1] = leftSplit * permLT_BikeAdj * mThruLaneCap;
					TimerMvmtSatFlow[Convert.ToInt32(I), Convert.ToInt32(J), 2] = ((1.0f - leftSplit) * permLT_BikeAdj + (float)(numThruLanes - 1) * IntLaneUseFactorN[Convert.ToInt32(I), Convert.ToInt32(mThru)]) * IntParkBusSatFlowAdjN[Convert.ToInt32(I), Convert.ToInt32(mThru)] * mThruLaneCap;
					// Right turns are served by their own lanes, as in case 7.
					permLT = RightTurnEquivalency / (IntSpillbackFactorN[Convert.ToInt32(I), Convert.ToInt32(mRight)] * IntMidSegCapFactorN[Convert.ToInt32(I), Convert.ToInt32(mRight)]);
					TimerMvmtSatFlow[Convert.ToInt32(I), Convert.ToInt32(J), 3] = mRightLaneCap / permLT * (float)(IntLanesN[Convert.ToInt32(I), Convert.ToInt32(mRight)]);
					if (numThruLanes > 1)
					{
						// Group volumes are split the same way as in case 7. Group 2 here omits
						// the utilisation factor because thruUtilFactor is not set in this branch.
						if (leftSplit > 0.0)
						{
							TimerGroupSatFlow[Convert.ToInt32(I), Convert.ToInt32(J), 1] = mThruLaneHourCap * mThruLaneCap;
							TimerGroupSatFlow[Convert.ToInt32(I), Convert.ToInt32(J), 2] = mThruLaneCap * IntLaneUseFactorN[Convert.ToInt32(I), Convert.ToInt32(mThru)];
							TimerGroupVolume[Convert.ToInt32(I), Convert.ToInt32(J), 1] = IntVolumeN[Convert.ToInt32(I), Convert.ToInt32(mLeft)] / leftSplit;
							TimerGroupVolume[Convert.ToInt32(I), Convert.ToInt32(J), 2] = freqRT - IntVolumeN[Convert.ToInt32(I), Convert.ToInt32(mLeft)] / leftSplit;
						}
						else
						{
							// Without left turns, group 2 includes the through parking/bus factor
							// as well as lane use.
							TimerGroupSatFlow[Convert.ToInt32(I), Convert.ToInt32(J), 2] = mThruLaneCap * IntParkBusSatFlowAdjN[Convert.ToInt32(I), Convert.ToInt32(mThru)] * IntLaneUseFactorN[Convert.ToInt32(I), Convert.ToInt32(mThru)];
							TimerGroupVolume[Convert.ToInt32(I), Convert.ToInt32(J), 2] = freqRT;
						}
					}
					else if (leftSplit > 0.0)
					{
						// With one lane carrying left turns, the whole left/through volume is one
						// shared group 1.
						TimerGroupSatFlow[Convert.ToInt32(I), Convert.ToInt32(J), 1] = mThruLaneHourCap * mThruLaneCap;
						TimerGroupVolume[Convert.ToInt32(I), Convert.ToInt32(J), 1] = freqRT;
					}
					else
					{
						TimerGroupSatFlow[Convert.ToInt32(I), Convert.ToInt32(J), 2] = mThruLaneCap * IntParkBusSatFlowAdjN[Convert.ToInt32(I), Convert.ToInt32(mThru)];
						TimerGroupVolume[Convert.ToInt32(I), Convert.ToInt32(J), 2] = freqRT;
					}
					TimerGroupSatFlow[Convert.ToInt32(I), Convert.ToInt32(J), 3] = mRightLaneCap / permLT;
					TimerGroupVolume[Convert.ToInt32(I), Convert.ToInt32(J), 3] = IntVolumeN[Convert.ToInt32(I), Convert.ToInt32(mRight)];
				}
				else if (Operators.ConditionalCompareObjectEqual(CaseNbr, 12, false))
				{
					//left, thru and exclusive right
					freqRT = IntVolumeN[Convert.ToInt32(I), Convert.ToInt32(mLeft)] + IntVolumeN[Convert.ToInt32(I), Convert.ToInt32(mThru)] + IntVolumeN[Convert.ToInt32(I), Convert.ToInt32(mRight)];
					// In case 12, right volume joins the total and is spread into the outside
					// through lane, as in case 8.
					rtPortion = (float)(IntVolumeN[Convert.ToInt32(I), Convert.ToInt32(mRight)] / (freqRT + 0.0001));
					if (rtPortion > 0.0)
					{
						gtZeroRT = 1;
					}
					else
					{
						gtZeroRT = 0;
					}

					ltPortion = (float)(IntVolumeN[Convert.ToInt32(I), Convert.ToInt32(mLeft)] / (freqRT + 0.0001));
					if (ltPortion > 0.0)
					{
						gtZeroLT = 1;
					}
					else
					{
						gtZeroLT = 0;
					}

					// As in case 8, the right-turn equivalency also includes the ped/bike factor,
					// since right turns share a through lane.
					permLT = RightTurnEquivalency / IntPedBikeSatFlowAdjN[Convert.ToInt32(I), Convert.ToInt32(mRight)] / IntSpillbackFactorN[Convert.ToInt32(I), Convert.ToInt32(mRight)] / IntMidSegCapFactorN[Convert.ToInt32(I), Convert.ToInt32(mRight)];
					if (numThruLanes > 1)
					{
						object tmp71 = I;
						object tmp72 = mLeft;
						object tmp73 = mThru;
						object tmp74 = mRight;
						object tmp75 = 0;
						object tmp76 = gtZeroLT;
						// One lane each is set aside for left and right sharing when that turn has
						// volume. The rest is offered as pure through lanes.
						object tmp77 = numThruLanes - gtZeroLT - gtZeroRT;
						object tmp78 = gtZeroRT;
						object tmp79 = 0;
						object tmp80 = 0.0;
						object tmp81 = effGrn;
						object tmp82 = firstBlkTime;
						object tmp83 = dualLTadj;
						object tmp84 = 0.0;
						object tmp85 = 0.0;
						object tmp86 = leftSplit;
						object tmp87 = rightSplit;
						ComputeSharedLaneDistribution(ref tmp71, ref tmp72, ref tmp73, ref tmp74, ref tmp75, ref tmp76, ref tmp77, ref tmp78, ref tmp79, ref tmp80, ref tmp81, ref tmp82, maxALT, ref tmp83, ref tmp84, ref tmp85, ref tmp86, ref tmp87, CaseNbr);
						rightSplit = Convert.ToSingle(tmp87);
						leftSplit = Convert.ToSingle(tmp86);
						// The inside and outside shared lanes each get their own factor from a
						// single-turn equivalent. The formulas mirror each other, using dualLTadj
						// on the left and permLT on the right.
						permLT_BikeAdj = 1f / (1f + (leftSplit * (dualLTadj - 1f))) * IntParkBusSatFlowAdjN[Convert.ToInt32(I), Convert.ToInt32(mLeft)];
						rtLaneFactor = 1f / (1f + (rightSplit * (permLT - 1f))) * IntParkBusSatFlowAdjN[Convert.ToInt32(I), Convert.ToInt32(mRight)];
						// Through flow adds the remaining share of each shared lane plus
						// numThruLanes − 2 full lanes at lane-use, all scaled by through
						// parking/bus.
						TimerMvmtSatFlow[Convert.ToInt32(I), Convert.ToInt32(J), 2] = ((1f - rightSplit) * rtLaneFactor + (1f - leftSplit) * permLT_BikeAdj + (float)(numThruLanes - 2) * IntLaneUseFactorN[Convert.ToInt32(I), Convert.ToInt32(mThru)]) * mThruLaneCap * IntParkBusSatFlowAdjN[Convert.ToInt32(I), Convert.ToInt32(mThru)];
					}
					else
					{
						// With one lane, the volume proportions are the shares and both turn
						// equivalents enter one denominator.
						leftSplit = ltPortion;
						rightSplit = rtPortion;
						// The single-lane factor is scaled by the parking/bus factors of all three
						// movements.
						permLT_BikeAdj = 1f / (1f + (leftSplit * (dualLTadj - 1f)) + (rightSplit * (permLT - 1f))) * IntParkBusSatFlowAdjN[Convert.ToInt32(I), Convert.ToInt32(mLeft)] * IntParkBusSatFlowAdjN[Convert.ToInt32(I), Convert.ToInt32(mThru)] * IntParkBusSatFlowAdjN[Convert.ToInt32(I), Convert.ToInt32(mRight)];
						rtLaneFactor = permLT_BikeAdj;
						// Through gets whatever is left of the single lane after both turn shares
						// are removed.
						TimerMvmtSatFlow[Convert.ToInt32(I), Convert.ToInt32(J), 2] = (1f - leftSplit - rightSplit) * permLT_BikeAdj * mThruLaneCap;
					}
					// This is set after the branch so that both lane counts feed group 1's flow
					// from the inside-lane factor.
					mThruLaneHourCap = permLT_BikeAdj;
					// These movement and share writes are common to both lane counts, so they sit
					// after the branch.
					TimerMvmtSatFlow[Convert.ToInt32(I), Convert.ToInt32(J), 1] = leftSplit * permLT_BikeAdj * mThruLaneCap;
					TimerPortionLeftsInsideLane[Convert.ToInt32(I), Convert.ToInt32(J)] = leftSplit;
					TimerMvmtSatFlow[Convert.ToInt32(I), Convert.ToInt32(J), 3] = rightSplit * rtLaneFactor * mThruLaneCap;
					TimerPortionRightsOutsideLane[Convert.ToInt32(I), Convert.ToInt32(J)] = rightSplit;

					// Same four-way group assignment as case 8, but without the per-interval flow
					// arrays, because this case has no permitted intervals.
					if (numThruLanes > 1)
					{
						if (rightSplit == 0f & leftSplit > 0.0)
						{
							TimerGroupSatFlow[Convert.ToInt32(I), Convert.ToInt32(J), 1] = mThruLaneHourCap * mThruLaneCap;
							TimerGroupSatFlow[Convert.ToInt32(I), Convert.ToInt32(J), 2] = mThruLaneCap * IntParkBusSatFlowAdjN[Convert.ToInt32(I), Convert.ToInt32(mThru)] * IntLaneUseFactorN[Convert.ToInt32(I), Convert.ToInt32(mThru)];
							TimerGroupVolume[Convert.ToInt32(I), Convert.ToInt32(J), 1] = IntVolumeN[Convert.ToInt32(I), Convert.ToInt32(mLeft)] / leftSplit;
							TimerGroupVolume[Convert.ToInt32(I), Convert.ToInt32(J), 2] = freqRT - IntVolumeN[Convert.ToInt32(I), Convert.ToInt32(mLeft)] / leftSplit;
						}
						else if (rightSplit > 0.0 & leftSplit == 0.0)
						{
							TimerGroupSatFlow[Convert.ToInt32(I), Convert.ToInt32(J), 2] = mThruLaneCap * IntParkBusSatFlowAdjN[Convert.ToInt32(I), Convert.ToInt32(mThru)] * IntLaneUseFactorN[Convert.ToInt32(I), Convert.ToInt32(mThru)];
							TimerGroupSatFlow[Convert.ToInt32(I), Convert.ToInt32(J), 3] = rtLaneFactor * mThruLaneCap;
							TimerGroupVolume[Convert.ToInt32(I), Convert.ToInt32(J), 2] = freqRT - IntVolumeN[Convert.ToInt32(I), Convert.ToInt32(mRight)] / rightSplit;
							TimerGroupVolume[Convert.ToInt32(I), Convert.ToInt32(J), 3] = IntVolumeN[Convert.ToInt32(I), Convert.ToInt32(mRight)] / rightSplit;
						}
						else if (rightSplit == 0.0 & leftSplit == 0.0)
						{
							TimerGroupSatFlow[Convert.ToInt32(I), Convert.ToInt32(J), 2] = mThruLaneCap * IntParkBusSatFlowAdjN[Convert.ToInt32(I), Convert.ToInt32(mThru)] * IntLaneUseFactorN[Convert.ToInt32(I), Convert.ToInt32(mThru)];
							TimerGroupVolume[Convert.ToInt32(I), Convert.ToInt32(J), 2] = freqRT;
						}
						else if (rightSplit > 0.0 & leftSplit > 0.0)
						{
							TimerGroupSatFlow[Convert.ToInt32(I), Convert.ToInt32(J), 1] = mThruLaneHourCap * mThruLaneCap;
							TimerGroupSatFlow[Convert.ToInt32(I), Convert.ToInt32(J), 3] = rtLaneFactor * mThruLaneCap;
							TimerGroupVolume[Convert.ToInt32(I), Convert.ToInt32(J), 1] = IntVolumeN[Convert.ToInt32(I), Convert.ToInt32(mLeft)] / leftSplit;
							TimerGroupVolume[Convert.ToInt32(I), Convert.ToInt32(J), 3] = IntVolumeN[Convert.ToInt32(I), Convert.ToInt32(mRight)] / rightSplit;
							// As in case 8, a separate pure through group exists only with more
							// than two through lanes.
							if ((IntLanesN[Convert.ToInt32(I), Convert.ToInt32(mThru)] > 2))
							{
								TimerGroupSatFlow[Convert.ToInt32(I), Convert.ToInt32(J), 2] = mThruLaneCap * IntLaneUseFactorN[Convert.ToInt32(I), Convert.ToInt32(mThru)];
								TimerGroupVolume[Convert.ToInt32(I), Convert.ToInt32(J), 2] = freqRT - IntVolumeN[Convert.ToInt32(I), Convert.ToInt32(mLeft)] / leftSplit - IntVolumeN[Convert.ToInt32(I), Convert.ToInt32(mRight)] / rightSplit;
							}
						}
					}
					else
					{
						// The single-lane group index follows which turns are present. The full
						// freqRT is assigned to it.
						if (rightSplit == 0f & leftSplit > 0.0)
						{
							TimerGroupSatFlow[Convert.ToInt32(I), Convert.ToInt32(J), 1] = mThruLaneHourCap * mThruLaneCap;
							TimerGroupVolume[Convert.ToInt32(I), Convert.ToInt32(J), 1] = freqRT;
						}
						else if (rightSplit > 0.0 & leftSplit == 0.0)
						{
							TimerGroupSatFlow[Convert.ToInt32(I), Convert.ToInt32(J), 3] = rtLaneFactor * mThruLaneCap;
							TimerGroupVolume[Convert.ToInt32(I), Convert.ToInt32(J), 3] = freqRT;
						}
						else if (rightSplit == 0.0 & leftSplit == 0.0)
						{
							TimerGroupSatFlow[Convert.ToInt32(I), Convert.ToInt32(J), 2] = mThruLaneCap * IntParkBusSatFlowAdjN[Convert.ToInt32(I), Convert.ToInt32(mThru)];
							TimerGroupVolume[Convert.ToInt32(I), Convert.ToInt32(J), 2] = freqRT;
						}
						else if (rightSplit > 0.0 & leftSplit > 0.0)
						{
							// With both turns in one lane, the lane is stored as group 1 only.
							TimerGroupSatFlow[Convert.ToInt32(I), Convert.ToInt32(J), 1] = mThruLaneHourCap * mThruLaneCap;
							TimerGroupVolume[Convert.ToInt32(I), Convert.ToInt32(J), 1] = freqRT;
						}
					}

				}
			}
			else if (Convert.ToBoolean(Operators.OrObject(Operators.CompareObjectEqual(CaseNbr, 13, false), Operators.CompareObjectEqual(CaseNbr, 14, false))))
			{
				//left, thru and shared right with permissive only and protected left
				protGrn = Convert.ToSingle(effGrn);

				// effGrn becomes protected plus permitted green, and the caller sees the total
				// through ref. grn_p is not clamped at zero in this family.
				effGrn = Operators.AddObject(grn_p, protGrn);
				maxALT = TimerPermServeTime[Convert.ToInt32(I), Convert.ToInt32(J)];
				if (Operators.ConditionalCompareObjectGreater(maxALT, grn_p, false))
				{
					//maxALT is less than green time for inside lane
					maxALT = Convert.ToSingle(grn_p);
				}

				firstBlkTime = TimerTimeToFirstBlk[Convert.ToInt32(I), Convert.ToInt32(J)];
				if (Operators.ConditionalCompareObjectGreater(firstBlkTime, grn_p, false))
				{
					//split time is less than green time for inside lane
					firstBlkTime = Convert.ToSingle(grn_p);
				}

				if (Operators.ConditionalCompareObjectGreater(firstBlkTime, Operators.SubtractObject(grn_p, maxALT), false))
				{
					//maxALT is greater than green less left phase split minus clearance
					maxALT = Convert.ToSingle(Operators.SubtractObject(grn_p, firstBlkTime));
				}

				// The permitted-left terms follow case 7, except for how the utilisation factor is
				// weighted.
				if (IntVolumeN[Convert.ToInt32(I), Convert.ToInt32(mLeft)] > 0f)
				{
					Fd = TimerPortionLeftsInsideLane[Convert.ToInt32(I), Convert.ToInt32(J)];
					object tmp135 = oppVolume;
					object tmp136 = qLeftPed;
					PermittedSatFlow(ref tmp135, ref tmp136);
					qLeftPed = Convert.ToSingle(tmp136);
					TimerPermSatFlow[Convert.ToInt32(I), Convert.ToInt32(J)] = qLeftPed * IntPedBikeSatFlowAdjN[Convert.ToInt32(I), Convert.ToInt32(mLeft)] * IntSpillbackFactorN[Convert.ToInt32(I), Convert.ToInt32(mLeft)] * IntMidSegCapFactorN[Convert.ToInt32(I), Convert.ToInt32(mLeft)];
					// The 0.91 utilisation applies only to permitted time, while protected time
					// counts at 1. For example, grn_p 20 and protGrn 10 give (18.2 + 10)/30 ≈
					// 0.94.
					thruUtilFactor = Convert.ToSingle(Operators.DivideObject(Operators.AddObject(Operators.MultiplyObject(0.91, grn_p), protGrn), Operators.AddObject(grn_p, protGrn)));
					AdjLeftPed = SatFlowRate / (qLeftPed * IntPedBikeSatFlowAdjN[Convert.ToInt32(I), Convert.ToInt32(mLeft)]);
					if (AdjLeftPed < 1.0f)
					{
						AdjLeftPed = 1.0f;
					}

					AdjLeftPed = AdjLeftPed / (IntSpillbackFactorN[Convert.ToInt32(I), Convert.ToInt32(mLeft)] * IntMidSegCapFactorN[Convert.ToInt32(I), Convert.ToInt32(mLeft)]);
				}
				else
				{
					Fd = 0f;
					TimerPermSatFlow[Convert.ToInt32(I), Convert.ToInt32(J)] = 0f;
					thruUtilFactor = 1.0f;
					AdjLeftPed = 1.0f;
				}

				// These are the same inputs to ComputeFlowInGdiff as in case 7. grn_p here is only
				// the permitted part, not the combined green.
				object tmp88 = I;
				object tmp89 = J;
				object tmp90 = mLeft;
				object tmp91 = mThru;
				object tmp92 = mRight;
				object tmp93 = mThruLaneCap;
				object tmp94 = Fd;
				object tmp95 = grn_p;
				object tmp96 = maxALT;
				object tmp97 = firstBlkTime;
				object tmp98 = gdiff;
				object tmp99 = gdiffSatFlow;
				object tmp100 = gdiffTerm;
				ComputeFlowInGdiff(ref tmp88, ref tmp89, ref tmp90, ref tmp91, ref tmp92, ref tmp93, ref tmp94, ref tmp95, ref tmp96, ref tmp97, ref tmp98, ref tmp99, ref tmp100);
				gdiffTerm = Convert.ToSingle(tmp100);
				gdiffSatFlow = Convert.ToSingle(tmp99);
				gdiff = Convert.ToSingle(tmp98);
				if (Operators.ConditionalCompareObjectEqual(CaseNbr, 13, false))
				{
					freqRT = IntVolumeN[Convert.ToInt32(I), Convert.ToInt32(mLeft)] + IntVolumeN[Convert.ToInt32(I), Convert.ToInt32(mThru)];
					ltPortion = (float)(IntVolumeN[Convert.ToInt32(I), Convert.ToInt32(mLeft)] / (freqRT + 0.0001));
					if (ltPortion > 0.0)
					{
						gtZeroLT = 1;
					}
					else
					{
						gtZeroLT = 0;
					}

					// Same share test as case 7, but the helper receives protGrn and grn_p where
					// case 7 passes 0.0 and effGrn.
					if (numThruLanes > 1)
					{
						object tmp101 = I;
						object tmp102 = mLeft;
						object tmp103 = mThru;
						object tmp104 = mRight;
						object tmp105 = 0;
						object tmp106 = gtZeroLT;
						object tmp107 = numThruLanes - gtZeroLT;
						object tmp108 = 0;
						object tmp109 = IntLanesN[Convert.ToInt32(I), Convert.ToInt32(mRight)];
						object tmp110 = protGrn;
						object tmp111 = grn_p;
						object tmp112 = firstBlkTime;
						object tmp113 = AdjLeftPed;
						object tmp114 = gdiffTerm;
						object tmp115 = Sneakers;
						object tmp116 = leftSplit;
						object tmp117 = rightSplit;
						ComputeSharedLaneDistribution(ref tmp101, ref tmp102, ref tmp103, ref tmp104, ref tmp105, ref tmp106, ref tmp107, ref tmp108, ref tmp109, ref tmp110, ref tmp111, ref tmp112, maxALT, ref tmp113, ref tmp114, ref tmp115, ref tmp116, ref tmp117, CaseNbr);
						leftSplit = Convert.ToSingle(tmp116);
						rightSplit = Convert.ToSingle(tmp117);
					}
					else
					{
						leftSplit = ltPortion;
					}
					TimerPortionLeftsInsideLane[Convert.ToInt32(I), Convert.ToInt32(J)] = leftSplit;
					// thruPermLTeqv weights the protected interval by the inverse of 1 +
					// leftSplit·(LeftTurnEquivalency − 1), a fixed left-turn equivalent rather
					// than the permitted-left one.
					thruPermLTeqv = 1.0f / (1.0f + (leftSplit * (LeftTurnEquivalency - 1.0f)));
					// In this lane arrangement, the first-block interval is not scaled.
					twoLTadj = 1.0f;
					midBlkFrSpace = 1.0f / (1.0f + (leftSplit * (AdjLeftPed - 1.0f)));
					freqThru = gdiffSatFlow / mThruLaneCap;
					// The protected interval is added as a fourth weighted term, and the sum is
					// divided by protGrn + grn_p (the new effGrn). For example, protGrn 10, grn_p
					// 20, thruPermLTeqv 0.9, firstBlkTime 8, maxALT 12, midBlkFrSpace 0.7 and
					// gdiff 0 give (9 + 8 + 8.4)/30 ≈ 0.85.
					mThruLaneHourCap = Convert.ToSingle(Operators.DivideObject(protGrn * thruPermLTeqv + firstBlkTime * twoLTadj + maxALT * midBlkFrSpace + gdiff * freqThru, Operators.AddObject(protGrn, grn_p)));
					permLT_BikeAdj = mThruLaneHourCap;
					// Left takes its share of the protected, permitted and gdiff intervals but
					// none of the first-block interval, matching case 7.
					TimerMvmtSatFlow[Convert.ToInt32(I), Convert.ToInt32(J), 1] = Convert.ToSingle(Operators.MultiplyObject(Operators.DivideObject(leftSplit * protGrn * thruPermLTeqv + 0.0f * firstBlkTime * twoLTadj + leftSplit * maxALT * midBlkFrSpace + leftSplit * gdiff * freqThru, Operators.AddObject(protGrn, grn_p)), mThruLaneCap));
					TimerMvmtSatFlow[Convert.ToInt32(I), Convert.ToInt32(J), 2] = Convert.ToSingle(Operators.AddObject(Operators.MultiplyObject(Operators.DivideObject((1.0f - leftSplit) * protGrn * thruPermLTeqv + 1.0f * firstBlkTime * twoLTadj + (1.0f - leftSplit) * maxALT * midBlkFrSpace + (1.0f - leftSplit) * gdiff * freqThru, Operators.AddObject(protGrn, grn_p)), mThruLaneCap), (float)(numThruLanes - 1) * thruUtilFactor * IntLaneUseFactorN[Convert.ToInt32(I), Convert.ToInt32(mThru)] * mThruLaneCap));
					permLT = RightTurnEquivalency / (IntSpillbackFactorN[Convert.ToInt32(I), Convert.ToInt32(mRight)] * IntMidSegCapFactorN[Convert.ToInt32(I), Convert.ToInt32(mRight)]);
					TimerMvmtSatFlow[Convert.ToInt32(I), Convert.ToInt32(J), 3] = mRightLaneCap / permLT * (float)(IntLanesN[Convert.ToInt32(I), Convert.ToInt32(mRight)]);
					if (numThruLanes > 1)
					{
						if (leftSplit > 0.0)
						{
							TimerGroupSatFlow[Convert.ToInt32(I), Convert.ToInt32(J), 1] = mThruLaneHourCap * mThruLaneCap;
							TimerGroupSatFlow[Convert.ToInt32(I), Convert.ToInt32(J), 2] = mThruLaneCap * thruUtilFactor * IntLaneUseFactorN[Convert.ToInt32(I), Convert.ToInt32(mThru)];
							TimerGroupVolume[Convert.ToInt32(I), Convert.ToInt32(J), 1] = IntVolumeN[Convert.ToInt32(I), Convert.ToInt32(mLeft)] / leftSplit;
							TimerGroupVolume[Convert.ToInt32(I), Convert.ToInt32(J), 2] = freqRT - IntVolumeN[Convert.ToInt32(I), Convert.ToInt32(mLeft)] / leftSplit;
							// The protected-interval flow of the inside lane is stored alongside
							// the two permitted-interval flows. It is written only where a shared
							// left lane exists.
							TimerSharedSatFlowS_in_prot[Convert.ToInt32(I), Convert.ToInt32(J)] = mThruLaneCap * thruPermLTeqv;
							TimerGdiffSatFlow[Convert.ToInt32(I), Convert.ToInt32(J)] = mThruLaneCap * freqThru;
							TimerSharedSatFlowS_in[Convert.ToInt32(I), Convert.ToInt32(J)] = mThruLaneCap * midBlkFrSpace;
						}
						else
						{
							TimerGroupSatFlow[Convert.ToInt32(I), Convert.ToInt32(J), 2] = mThruLaneCap * IntLaneUseFactorN[Convert.ToInt32(I), Convert.ToInt32(mThru)];
							TimerGroupVolume[Convert.ToInt32(I), Convert.ToInt32(J), 2] = freqRT;
						}
					}
					else if (leftSplit > 0.0)
					{
						TimerGroupSatFlow[Convert.ToInt32(I), Convert.ToInt32(J), 1] = mThruLaneHourCap * mThruLaneCap;
						TimerGroupVolume[Convert.ToInt32(I), Convert.ToInt32(J), 1] = freqRT;
						// With one lane carrying left turns, all three interval flows are stored
						// for the single shared group.
						TimerSharedSatFlowS_in_prot[Convert.ToInt32(I), Convert.ToInt32(J)] = mThruLaneCap * thruPermLTeqv;
						TimerGdiffSatFlow[Convert.ToInt32(I), Convert.ToInt32(J)] = mThruLaneCap * freqThru;
						TimerSharedSatFlowS_in[Convert.ToInt32(I), Convert.ToInt32(J)] = mThruLaneCap * midBlkFrSpace;
					}
					else
					{
						// A single through-only lane takes the unadjusted through lane capacity.
						TimerGroupSatFlow[Convert.ToInt32(I), Convert.ToInt32(J), 2] = mThruLaneCap;
						TimerGroupVolume[Convert.ToInt32(I), Convert.ToInt32(J), 2] = freqRT;
					}
					// Right turns keep their own lanes in this case, with per-lane capacity
					// divided by the equivalency.
					TimerGroupSatFlow[Convert.ToInt32(I), Convert.ToInt32(J), 3] = mRightLaneCap / permLT;
					TimerGroupVolume[Convert.ToInt32(I), Convert.ToInt32(J), 3] = IntVolumeN[Convert.ToInt32(I), Convert.ToInt32(mRight)];
				}
				else if (Operators.ConditionalCompareObjectEqual(CaseNbr, 14, false))
				{
					//left, thru and exclusive right and permissive left and right
					freqRT = IntVolumeN[Convert.ToInt32(I), Convert.ToInt32(mLeft)] + IntVolumeN[Convert.ToInt32(I), Convert.ToInt32(mThru)] + IntVolumeN[Convert.ToInt32(I), Convert.ToInt32(mRight)];
					// In case 14, right volume joins freqRT and is shared into the outside lane,
					// as in cases 8 and 12.
					rtPortion = (float)(IntVolumeN[Convert.ToInt32(I), Convert.ToInt32(mRight)] / (freqRT + 0.0001));
					if (rtPortion > 0.0)
					{
						gtZeroRT = 1;
					}
					else
					{
						gtZeroRT = 0;
					}

					ltPortion = (float)(IntVolumeN[Convert.ToInt32(I), Convert.ToInt32(mLeft)] / (freqRT + 0.0001));
					if (ltPortion > 0.0)
					{
						gtZeroLT = 1;
					}
					else
					{
						gtZeroLT = 0;
					}

					// This is the right-turn equivalency for a shared outside lane, including the
					// ped/bike factor.
					permLT = RightTurnEquivalency / IntPedBikeSatFlowAdjN[Convert.ToInt32(I), Convert.ToInt32(mRight)] / IntSpillbackFactorN[Convert.ToInt32(I), Convert.ToInt32(mRight)] / IntMidSegCapFactorN[Convert.ToInt32(I), Convert.ToInt32(mRight)];
					if (numThruLanes > 1)
					{
						object tmp118 = I;
						object tmp119 = mLeft;
						object tmp120 = mThru;
						object tmp121 = mRight;
						object tmp122 = 0;
						object tmp123 = gtZeroLT;
						// One lane each is reserved for left and right sharing when those turns
						// have volume.
						object tmp124 = numThruLanes - gtZeroLT - gtZeroRT;
						object tmp125 = gtZeroRT;
						object tmp126 = 0;
						object tmp127 = protGrn;
						object tmp128 = grn_p;
						object tmp129 = firstBlkTime;
						object tmp130 = AdjLeftPed;
						object tmp131 = gdiffTerm;
						object tmp132 = Sneakers;
						object tmp133 = leftSplit;
						object tmp134 = rightSplit;
						// The helper receives the protected and permitted greens in the same order
						// as case 13. Only the two shares are read back.
						ComputeSharedLaneDistribution(ref tmp118, ref tmp119, ref tmp120, ref tmp121, ref tmp122, ref tmp123, ref tmp124, ref tmp125, ref tmp126, ref tmp127, ref tmp128, ref tmp129, maxALT, ref tmp130, ref tmp131, ref tmp132, ref tmp133, ref tmp134, CaseNbr);
						rightSplit = Convert.ToSingle(tmp134);
						leftSplit = Convert.ToSingle(tmp133);
						// The inside-lane factors repeat case 13's formulas with the helper's left
						// share.
						thruPermLTeqv = 1.0f / (1.0f + (leftSplit * (LeftTurnEquivalency - 1.0f)));
						twoLTadj = 1.0f;
						midBlkFrSpace = 1.0f / (1.0f + (leftSplit * (AdjLeftPed - 1.0f)));
						freqThru = gdiffSatFlow / mThruLaneCap;
						mThruLaneHourCap = Convert.ToSingle(Operators.DivideObject(protGrn * thruPermLTeqv + firstBlkTime * twoLTadj + maxALT * midBlkFrSpace + gdiff * freqThru, Operators.AddObject(protGrn, grn_p)));
						permLT_BikeAdj = mThruLaneHourCap;
						// The outside shared lane uses the blended utilisation factor divided by
						// the right-turn mixed equivalent, as in case 8.
						rtLaneFactor = thruUtilFactor / (1.0f + (rightSplit * (permLT - 1.0f))) * IntParkBusSatFlowAdjN[Convert.ToInt32(I), Convert.ToInt32(mRight)];
						TimerMvmtSatFlow[Convert.ToInt32(I), Convert.ToInt32(J), 1] = Convert.ToSingle(Operators.MultiplyObject(Operators.DivideObject(leftSplit * protGrn * thruPermLTeqv + 0.0f * firstBlkTime + leftSplit * maxALT * midBlkFrSpace + leftSplit * gdiff * freqThru, Operators.AddObject(protGrn, grn_p)), mThruLaneCap));
						// Through combines the inside shared lane's remaining share over all four
						// intervals, the outside lane's (1 − rightSplit) share, and numThruLanes −
						// 2 full lanes.
						TimerMvmtSatFlow[Convert.ToInt32(I), Convert.ToInt32(J), 2] = Convert.ToSingle(Operators.AddObject(Operators.AddObject(Operators.MultiplyObject(Operators.DivideObject((1.0f - leftSplit) * protGrn * thruPermLTeqv + 1.0f * firstBlkTime + (1.0f - leftSplit) * maxALT * midBlkFrSpace + (1.0f - leftSplit) * gdiff * freqThru, Operators.AddObject(protGrn, grn_p)), mThruLaneCap), (1.0f - rightSplit) * rtLaneFactor * mThruLaneCap * IntParkBusSatFlowAdjN[Convert.ToInt32(I), Convert.ToInt32(mThru)]), (float)(numThruLanes - 2) * thruUtilFactor * IntLaneUseFactorN[Convert.ToInt32(I), Convert.ToInt32(mThru)] * mThruLaneCap * IntParkBusSatFlowAdjN[Convert.ToInt32(I), Convert.ToInt32(mThru)]));
						TimerMvmtSatFlow[Convert.ToInt32(I), Convert.ToInt32(J), 3] = rightSplit * rtLaneFactor * mThruLaneCap;
					}
					else
					{
						// With one lane, the volume proportions become the shares, and every
						// interval factor below includes both turn equivalents.
						leftSplit = ltPortion;
						rightSplit = rtPortion;

						// The protected-interval factor also includes the right-turn equivalent,
						// because right turns share the single lane during protected green.
						thruPermLTeqv = 1.0f / (1.0f + (leftSplit * (LeftTurnEquivalency - 1.0f)) + (rightSplit * (permLT - 1.0f))) * IntParkBusSatFlowAdjN[Convert.ToInt32(I), Convert.ToInt32(mThru)] * IntParkBusSatFlowAdjN[Convert.ToInt32(I), Convert.ToInt32(mRight)];
						twoLTadj = 1.0f / (1.0f + (rightSplit * (permLT - 1.0f))) * IntParkBusSatFlowAdjN[Convert.ToInt32(I), Convert.ToInt32(mThru)] * IntParkBusSatFlowAdjN[Convert.ToInt32(I), Convert.ToInt32(mRight)];
						midBlkFrSpace = 1.0f / (1.0f + (leftSplit * (AdjLeftPed - 1.0f)) + (rightSplit * (permLT - 1.0f))) * IntParkBusSatFlowAdjN[Convert.ToInt32(I), Convert.ToInt32(mThru)] * IntParkBusSatFlowAdjN[Convert.ToInt32(I), Convert.ToInt32(mRight)];
						freqThru = gdiffSatFlow / mThruLaneCap * IntParkBusSatFlowAdjN[Convert.ToInt32(I), Convert.ToInt32(mThru)] * IntParkBusSatFlowAdjN[Convert.ToInt32(I), Convert.ToInt32(mRight)];
						mThruLaneHourCap = Convert.ToSingle(Operators.DivideObject(protGrn * thruPermLTeqv + firstBlkTime * twoLTadj + maxALT * midBlkFrSpace + gdiff * freqThru, Operators.AddObject(protGrn, grn_p)));
						permLT_BikeAdj = mThruLaneHourCap;
						rtLaneFactor = permLT_BikeAdj;
						TimerMvmtSatFlow[Convert.ToInt32(I), Convert.ToInt32(J), 1] = Convert.ToSingle(Operators.MultiplyObject(Operators.DivideObject(leftSplit * protGrn * thruPermLTeqv + 0.0f * firstBlkTime * twoLTadj + leftSplit * maxALT * midBlkFrSpace + leftSplit * gdiff * freqThru, Operators.AddObject(protGrn, grn_p)), mThruLaneCap));
						TimerMvmtSatFlow[Convert.ToInt32(I), Convert.ToInt32(J), 2] = Convert.ToSingle(Operators.MultiplyObject(Operators.DivideObject((1.0f - leftSplit - rightSplit) * protGrn * thruPermLTeqv + (1.0f - rightSplit) * firstBlkTime * twoLTadj + (1.0f - leftSplit - rightSplit) * maxALT * midBlkFrSpace + (1.0f - leftSplit - rightSplit) * gdiff * freqThru, Operators.AddObject(protGrn, grn_p)), mThruLaneCap));
						TimerMvmtSatFlow[Convert.ToInt32(I), Convert.ToInt32(J), 3] = Convert.ToSingle(Operators.MultiplyObject(Operators.DivideObject(rightSplit * protGrn * thruPermLTeqv + rightSplit * firstBlkTime * twoLTadj + rightSplit * maxALT * midBlkFrSpace + rightSplit * gdiff * freqThru, Operators.AddObject(protGrn, grn_p)), mThruLaneCap));
					}
					// Both shares are stored after either branch, as in case 8.
					TimerPortionLeftsInsideLane[Convert.ToInt32(I), Convert.ToInt32(J)] = leftSplit;
					TimerPortionRightsOutsideLane[Convert.ToInt32(I), Convert.ToInt32(J)] = rightSplit;

					// Same four-way group assignment as case 8. Every branch with a shared left
					// lane also stores the protected-interval flow.
					if (numThruLanes > 1)
					{
						if (rightSplit == 0f & leftSplit > 0.0)
						{
							TimerGroupSatFlow[Convert.ToInt32(I), Convert.ToInt32(J), 1] = mThruLaneHourCap * mThruLaneCap;
							TimerGroupSatFlow[Convert.ToInt32(I), Convert.ToInt32(J), 2] = mThruLaneCap * thruUtilFactor * IntParkBusSatFlowAdjN[Convert.ToInt32(I), Convert.ToInt32(mThru)] * IntLaneUseFactorN[Convert.ToInt32(I), Convert.ToInt32(mThru)];
							TimerGroupVolume[Convert.ToInt32(I), Convert.ToInt32(J), 1] = IntVolumeN[Convert.ToInt32(I), Convert.ToInt32(mLeft)] / leftSplit;
							TimerGroupVolume[Convert.ToInt32(I), Convert.ToInt32(J), 2] = freqRT - IntVolumeN[Convert.ToInt32(I), Convert.ToInt32(mLeft)] / leftSplit;
							TimerSharedSatFlowS_in_prot[Convert.ToInt32(I), Convert.ToInt32(J)] = mThruLaneCap * thruPermLTeqv;
							TimerGdiffSatFlow[Convert.ToInt32(I), Convert.ToInt32(J)] = mThruLaneCap * freqThru;
							TimerSharedSatFlowS_in[Convert.ToInt32(I), Convert.ToInt32(J)] = mThruLaneCap * midBlkFrSpace;
						}
						else if (rightSplit > 0.0 & leftSplit == 0.0)
						{
							TimerGroupSatFlow[Convert.ToInt32(I), Convert.ToInt32(J), 2] = mThruLaneCap * IntLaneUseFactorN[Convert.ToInt32(I), Convert.ToInt32(mThru)];
							TimerGroupSatFlow[Convert.ToInt32(I), Convert.ToInt32(J), 3] = rtLaneFactor * mThruLaneCap;
							TimerGroupVolume[Convert.ToInt32(I), Convert.ToInt32(J), 2] = freqRT - IntVolumeN[Convert.ToInt32(I), Convert.ToInt32(mRight)] / rightSplit;
							TimerGroupVolume[Convert.ToInt32(I), Convert.ToInt32(J), 3] = IntVolumeN[Convert.ToInt32(I), Convert.ToInt32(mRight)] / rightSplit;
							TimerSharedSatFlowS_out[Convert.ToInt32(I), Convert.ToInt32(J)] = mThruLaneCap * rtLaneFactor;
						}
						else if (rightSplit == 0.0 & leftSplit == 0.0)
						{
							TimerGroupSatFlow[Convert.ToInt32(I), Convert.ToInt32(J), 2] = mThruLaneCap * IntParkBusSatFlowAdjN[Convert.ToInt32(I), Convert.ToInt32(mThru)] * IntLaneUseFactorN[Convert.ToInt32(I), Convert.ToInt32(mThru)];
							TimerGroupVolume[Convert.ToInt32(I), Convert.ToInt32(J), 2] = freqRT;
						}
						else if (rightSplit > 0.0 & leftSplit > 0.0)
						{
							TimerGroupSatFlow[Convert.ToInt32(I), Convert.ToInt32(J), 1] = mThruLaneHourCap * mThruLaneCap;
							TimerGroupSatFlow[Convert.ToInt32(I), Convert.ToInt32(J), 3] = rtLaneFactor * mThruLaneCap;
							TimerGroupVolume[Convert.ToInt32(I), Convert.ToInt32(J), 1] = IntVolumeN[Convert.ToInt32(I), Convert.ToInt32(mLeft)] / leftSplit;
							TimerGroupVolume[Convert.ToInt32(I), Convert.ToInt32(J), 3] = IntVolumeN[Convert.ToInt32(I), Convert.ToInt32(mRight)] / rightSplit;
							// A pure through group exists only with more than two through lanes,
							// as in cases 8 and 12.
							if ((IntLanesN[Convert.ToInt32(I), Convert.ToInt32(mThru)] > 2))
							{
								TimerGroupSatFlow[Convert.ToInt32(I), Convert.ToInt32(J), 2] = mThruLaneCap * thruUtilFactor * IntLaneUseFactorN[Convert.ToInt32(I), Convert.ToInt32(mThru)];
								TimerGroupVolume[Convert.ToInt32(I), Convert.ToInt32(J), 2] = freqRT - IntVolumeN[Convert.ToInt32(I), Convert.ToInt32(mLeft)] / leftSplit - IntVolumeN[Convert.ToInt32(I), Convert.ToInt32(mRight)] / rightSplit;
							}
							TimerSharedSatFlowS_in_prot[Convert.ToInt32(I), Convert.ToInt32(J)] = mThruLaneCap * thruPermLTeqv;
							TimerGdiffSatFlow[Convert.ToInt32(I), Convert.ToInt32(J)] = mThruLaneCap * freqThru;
							TimerSharedSatFlowS_in[Convert.ToInt32(I), Convert.ToInt32(J)] = mThruLaneCap * midBlkFrSpace;
							TimerSharedSatFlowS_out[Convert.ToInt32(I), Convert.ToInt32(J)] = mThruLaneCap * rtLaneFactor;
						}
					}
					else
					{
						// The single-lane group index follows which turns are present, and the
						// full freqRT is assigned to it.
						if (rightSplit == 0f & leftSplit > 0.0)
						{
							TimerGroupSatFlow[Convert.ToInt32(I), Convert.ToInt32(J), 1] = mThruLaneHourCap * mThruLaneCap;
							TimerGroupVolume[Convert.ToInt32(I), Convert.ToInt32(J), 1] = freqRT;
							TimerSharedSatFlowS_in_prot[Convert.ToInt32(I), Convert.ToInt32(J)] = mThruLaneCap * thruPermLTeqv;
							TimerGdiffSatFlow[Convert.ToInt32(I), Convert.ToInt32(J)] = mThruLaneCap * freqThru;
							TimerSharedSatFlowS_in[Convert.ToInt32(I), Convert.ToInt32(J)] = mThruLaneCap * midBlkFrSpace;
						}
						else if (rightSplit > 0.0 & leftSplit == 0.0)
						{
							TimerGroupSatFlow[Convert.ToInt32(I), Convert.ToInt32(J), 3] = rtLaneFactor * mThruLaneCap;
							TimerGroupVolume[Convert.ToInt32(I), Convert.ToInt32(J), 3] = freqRT;
							// As in case 8, the single lane's outside flow uses twoLTadj.
							TimerSharedSatFlowS_out[Convert.ToInt32(I), Convert.ToInt32(J)] = mThruLaneCap * twoLTadj;
						}
						else if (rightSplit == 0.0 & leftSplit == 0.0)
						{
							TimerGroupSatFlow[Convert.ToInt32(I), Convert.ToInt32(J), 2] = mThruLaneCap * IntParkBusSatFlowAdjN[Convert.ToInt32(I), Convert.ToInt32(mThru)];
							TimerGroupVolume[Convert.ToInt32(I), Convert.ToInt32(J), 2] = freqRT;
						}
						else if (rightSplit > 0.0 & leftSplit > 0.0)
						{
							TimerGroupSatFlow[Convert.ToInt32(I), Convert.ToInt32(J), 1] = mThruLaneHourCap * mThruLaneCap;
							TimerGroupVolume[Convert.ToInt32(I), Convert.ToInt32(J), 1] = freqRT;
							TimerSharedSatFlowS_in_prot[Convert.ToInt32(I), Convert.ToInt32(J)] = mThruLaneCap * thruPermLTeqv;
							TimerGdiffSatFlow[Convert.ToInt32(I), Convert.ToInt32(J)] = mThruLaneCap * freqThru;
							TimerSharedSatFlowS_in[Convert.ToInt32(I), Convert.ToInt32(J)] = mThruLaneCap * midBlkFrSpace;
							// A single lane with both turns stores the protected, permitted, gdiff
							// and outside interval flows together.
							TimerSharedSatFlowS_out[Convert.ToInt32(I), Convert.ToInt32(J)] = mThruLaneCap * twoLTadj;
						}
					}

				}
			}
		}
	}
}
