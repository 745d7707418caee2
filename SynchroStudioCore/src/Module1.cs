internal partial class Module1 {
    /// <summary>
    /// Negative volumes are clamped to zero, so a negative result from GetPedestrianVolume (for
    /// example -1) is returned as 0.0 and never gives GetPedImpedanceFactor a negative product.
    /// </summary>
    internal static double GetPedestrianVolumeValue(ApproachInformation currentApproach)
    {
	double pedestrianVolume = GetPedestrianVolume(currentApproach);
	if (pedestrianVolume < 0.0) {
		return 0.0;
	}

	return pedestrianVolume;
    }

    /// <summary>
    /// Runs the seven conflicting-flow setters on the same twsc record, one after another in this
    /// fixed order.
    /// </summary>
    internal static unsafe void TwoWayStopMethodology_Step3(HCM_TWSC_IN* twsc)
    {
	SetConflictingMajorThru(twsc);
	SetConflictingMajorRight(twsc);
	SetConflictingMajorLeft(twsc);
	SetConflictingMinorRight(twsc);
	SetConflictingMajorU(twsc);
	SetConflictingMinorThru(twsc);
	SetConflictingMinorLeft(twsc);
    }

    /// <summary>
    /// Looks up a base critical headway from fixed tables keyed by approach, movement and stage
    /// type. Lane counts on the near and far major sides pick the row. Any combination with no
    /// matching row returns -1.0, which GetPotentialCapacityValue treats as missing.
    /// </summary>
    internal static double GetBaseCriticalHeadway(int approachType, int movementType, int stageType, bool isCurrentMajorWide, int numberOfLanesOnNearMajor, int numberOfLanesOnFarMajor)
    {
	// For approachType 0, only stage 0 with movement 0 or 1 has values; every other stage or
	// movement falls to the final -1.0.
	if (approachType == 0 && stageType == 0 && (movementType == 0 || movementType == 1))
	{
		if (movementType == 0)
		{
			// A near count of 0 falls back to the far count, but only far counts 2 and 3 are
			// matched. For example, near 0 and far 1 fall through to the near checks below and
			// return -1.0.
			if (numberOfLanesOnNearMajor == 0) {
				if (numberOfLanesOnFarMajor == 2)
					return (isCurrentMajorWide==true) ? (6.4) : (6.9);
				else if (numberOfLanesOnFarMajor == 3)
					return 5.6;
			}
			if (numberOfLanesOnNearMajor == 2)
				return (isCurrentMajorWide==true) ? (6.4) : (6.9);
			else if (numberOfLanesOnNearMajor == 3)
				return 5.6;
			
			else
				return -1.0;

		} else {
			// Here a near count of 0 reads the far count, and far 0 or a far count above 3 gives
			// -1.0.
			if (numberOfLanesOnNearMajor == 0) {
				if (numberOfLanesOnFarMajor == 0)
					return -1.0;
				else if (numberOfLanesOnFarMajor == 1 || numberOfLanesOnFarMajor == 2)
					return 4.1;
				else if (numberOfLanesOnFarMajor == 3)
					return 5.3;
				else
					return -1.0;
			} else if (numberOfLanesOnNearMajor == 1 || numberOfLanesOnNearMajor == 2)
				return 4.1;
			else if (numberOfLanesOnNearMajor == 3)
				return 5.3;
			else
				return -1.0;
		}
		
		
	} else if (approachType == 1 && movementType == 1 && stageType == 0) {
		// The near and far values are averaged when both sides have 1 to 3 lanes. A value of 0.0
		// marks a side outside that range. Example: near 2 and far 3 give (7.5 + 6.4) * 0.5 =
		// 6.95.
		double value1 = 0.0;
		if (numberOfLanesOnFarMajor == 1)
			value1 = 7.1;
		else if (numberOfLanesOnFarMajor == 2)
			value1 = 7.5;
		else if (numberOfLanesOnFarMajor == 3)
			value1 = 6.4;
		
		double value2 = 0.0;
		if (numberOfLanesOnNearMajor == 1)
			value2 = 7.1;
		else if (numberOfLanesOnNearMajor == 2)
			value2 = 7.5;
		else if (numberOfLanesOnNearMajor == 3)
			value2 = 6.4;
		
		// If the far side has no value, the near value is returned. If neither side matched, the
		// result is 0.0, not -1.0.
		if (!(value1 != 0.0))
			return (value2 == 0.0) ? (0.0) : (value2);
		
		if (value2 == 0.0)
			return value1;

		return (value2 + value1) * 0.5;
	} else if (approachType == 1 && movementType == 1 && stageType == 1) {
		// Stage 1 reads only the near count and stage 2 only the far count. Counts outside 1 to 3
		// leave the if-chain and reach the final -1.0.
		if (numberOfLanesOnNearMajor == 1)
			return 6.1;
		else if (numberOfLanesOnNearMajor == 2)
			return 6.5;
		else if (numberOfLanesOnNearMajor == 3)
			return 7.3;
	} else if (approachType == 1 && movementType == 1 && stageType == 2) {
		if (numberOfLanesOnFarMajor == 1)
			return 6.1;
		else if (numberOfLanesOnFarMajor == 2)
			return 6.5;
		else if (numberOfLanesOnFarMajor == 3)
			return 6.7;
	} else if (approachType == 1 && movementType == 2 && stageType == 0) {
		// Every entry is 6.5, so the average is 6.5 whenever either side has 1 to 3 lanes, and 0.0
		// when neither does.
		double value1 = 0.0;
		if (numberOfLanesOnFarMajor == 1)
			value1 = 6.5;
		else if (numberOfLanesOnFarMajor == 2)
			value1 = 6.5;
		else if (numberOfLanesOnFarMajor == 3)
			value1 = 6.5;
		
		double value2 = 0.0;
		if (numberOfLanesOnNearMajor == 1)
			value2 = 6.5;
		else if (numberOfLanesOnNearMajor == 2)
			value2 = 6.5;
		else if (numberOfLanesOnNearMajor == 3)
			value2 = 6.5;
		
		if (!(value1 != 0.0))
			return (value2 == 0.0) ? (0.0) : (value2);
		
		if (value2 == 0.0)
			return value1;
		
		return (value2 + value1) * 0.5;
	} else if (approachType == 1 && movementType == 2 && stageType == 1) {
		if (numberOfLanesOnNearMajor == 1)
			return 5.5;
		else if (numberOfLanesOnNearMajor == 2)
			return 5.5;
		else if (numberOfLanesOnNearMajor == 3)
			return 5.5;
	} else if (approachType == 1 && movementType == 2 && stageType == 2) {
		if (numberOfLanesOnFarMajor == 1)
			return 5.5;
		else if (numberOfLanesOnFarMajor == 2)
			return 5.5;
		else if (numberOfLanesOnFarMajor == 3)
			return 5.5;
	} else if (approachType == 1 && movementType == 3 && stageType == 0) {
		// Movement 3 is not averaged. The near value wins, the far value is the fallback, and -1.0
		// is returned if neither side has 1 to 3 lanes.
		double value1 = 0.0;
		if (numberOfLanesOnNearMajor == 1)
			value1 =  6.2;
		else if (numberOfLanesOnNearMajor == 2)
			value1 =  6.9;
		else if (numberOfLanesOnNearMajor == 3)
			value1 =  7.1;
		
		double value2 = 0.0;
		if (numberOfLanesOnFarMajor == 1)
			value2 = 6.2;
		else if (numberOfLanesOnFarMajor == 2)
			value2 = 6.9;
		else if (numberOfLanesOnFarMajor == 3)
			value2 = 7.1;
		
		if (value1 != 0.0)
			return value1;
		
		if (value2 != 0.0)
			return value2;
		
		return -1.0;
	}
	
	return -1.0;
    }

    /// <summary>
    /// Gives 1.0 for one lane and 2.0 for two or three. When both sides have lanes, the two values
    /// are averaged. Example: near 1 and far 3 give (2.0 + 1.0) * 0.5 = 1.5.
    /// </summary>
    internal static double GetAdjFactorHeavyVehiclesCriticalHeadway(int numberOfLanesOnNearMajor, int numberOfLanesOnFarMajor)
    {
	// Both sides at zero give -1.0. A single populated side above 3 lanes leaves the if-chain and
	// also ends at -1.0.
	if (numberOfLanesOnNearMajor == 0) {
		if (numberOfLanesOnFarMajor == 0)
			return -1.0;
		else if (numberOfLanesOnFarMajor == 1)
			return 1.0;
		else if (numberOfLanesOnFarMajor == 2 || numberOfLanesOnFarMajor == 3)
			return 2.0;
	} else if (numberOfLanesOnFarMajor == 0) {
		if (numberOfLanesOnNearMajor == 1)
			return 1.0;
		else if (numberOfLanesOnNearMajor == 2 || numberOfLanesOnNearMajor == 3)
			return 2.0;
	}
	else {
		double value1 = 0.0;
		double value2 = 0.0;
		
		if (numberOfLanesOnNearMajor == 1)
			value1 = 1.0;
		else if (numberOfLanesOnNearMajor == 2 || numberOfLanesOnNearMajor == 3)
			value1 = 2.0;
		
		if (numberOfLanesOnFarMajor == 1)
			value2 = 1.0;
		else if (numberOfLanesOnFarMajor == 2 || numberOfLanesOnFarMajor == 3)
			value2 = 2.0;
		
		// Here both counts are nonzero but both above 3, which yields 0.0 rather than -1.0.
		if (value1 == 0.0)
			return (value2 == 0.0) ? (0.0) : (value2);
		
		if (value2 == 0.0)
			return value1;
		
		return (value2 + value1) * 0.5;
	}
	
	return -1.0;
    }

    /// <summary>
    /// Follows the same shape as GetBaseCriticalHeadway but without a stage parameter. For
    /// approachType 0 with near 0, far counts other than 2 or 3 drop to the near checks and end at
    /// -1.0.
    /// </summary>
    internal static double GetBaseFollowUpHeadway(int approachType, int movementType, bool isCurrentMajorWide, int numberOfLanesOnNearMajor, int numberOfLanesOnFarMajor)
    {
    	if (approachType == 0) {
		if (movementType == 0) {
			if (numberOfLanesOnNearMajor == 0) {
				if (numberOfLanesOnFarMajor == 2)
					return (isCurrentMajorWide==true) ? (2.5) : (3.1);
				else if (numberOfLanesOnFarMajor == 3)
					return 2.3;
			}
			
			if (numberOfLanesOnNearMajor == 2)
				return (isCurrentMajorWide==true) ? (2.5) : (3.1);
			else if (numberOfLanesOnNearMajor == 3)
				return 2.3;
		} else if (movementType == 1) {
			if (numberOfLanesOnNearMajor == 0) {
				if (numberOfLanesOnFarMajor == 0)
					return -1.0;
				else if (numberOfLanesOnFarMajor == 1)
					return 2.2;
				else if (numberOfLanesOnFarMajor == 2)
					return 2.2;
				else if (numberOfLanesOnFarMajor == 3)
					return 3.1;
			}
			
			if (numberOfLanesOnNearMajor == 1)
				return 2.2;
			else if (numberOfLanesOnNearMajor == 2)
				return 2.2;
			else if (numberOfLanesOnNearMajor == 3)
				return 3.1;
		}
	} else if (approachType == 1) {
		// Near and far are averaged as in the critical-headway table. Example: near 1 and far 3
		// give (3.5 + 3.8) * 0.5 = 3.65.
		if (movementType == 1) {
			double value1 = 0.0;
			double value2 = 0.0;
			
			if (numberOfLanesOnFarMajor == 1)
				value1 = 3.5;
			else if (numberOfLanesOnFarMajor == 2)
				value1 = 3.5;
			else if (numberOfLanesOnFarMajor == 3)
				value1 = 3.8;
			
			if (numberOfLanesOnNearMajor == 1)
				value2 = 3.5;
			else if (numberOfLanesOnNearMajor == 2)
				value2 = 3.5;
			else if (numberOfLanesOnNearMajor == 3)
				value2 = 3.8;
			
			if (value1 == 0.0)
				return (value2 == 0.0) ? (0.0) : (value2);
			
			if (value2 == 0.0)
				return value1;
			
			return (value2 + value1) * 0.5;
		} else if (movementType == 2)
			return 4.0;
		else if (movementType == 3) {
			// Near 3 forces 3.9 and near 1 or 2 gives 3.3; both return the near value without
			// averaging. Only when the near count matched nothing is the far value used, or -1.0
			// if that is also empty.
			double value1 = 0.0;
			double value2 = 0.0;
			if (numberOfLanesOnNearMajor == 1 || numberOfLanesOnNearMajor == 2)
				value1 = 3.3;
			
			if (numberOfLanesOnFarMajor == 1 || numberOfLanesOnFarMajor == 2)
				value2 = 3.3;
			else if (numberOfLanesOnFarMajor == 3)
				value2 = 3.9;
			
			if (numberOfLanesOnNearMajor == 3)
				value1 = 3.9;
			else if (value1 == 0.0) {
				if (value2 != 0.0)
					return value2;
				return -1.0;
			}
		
			return value1;
		}
	}
	
	return -1.0;
    }

    /// <summary>
    /// Mirrors GetAdjFactorHeavyVehiclesCriticalHeadway with 0.9 for one lane and 1.0 for two or
    /// three. Example: near 1 and far 2 average to 0.95.
    /// </summary>
    internal static double GetAdjFactorHeavyVehiclesFollowUpHeadway(int numberOfLanesOnNearMajor, int numberOfLanesOnFarMajor)
    {
    	if (numberOfLanesOnNearMajor == 0) {
		if (numberOfLanesOnFarMajor == 0)
			return -1.0;
		else if (numberOfLanesOnFarMajor == 1)
			return .9;
		else if (numberOfLanesOnFarMajor == 2 || numberOfLanesOnFarMajor == 3)
			return 1.0;
	} else if (numberOfLanesOnFarMajor == 0) {
		if (numberOfLanesOnNearMajor == 1)
			return .9;
		else if (numberOfLanesOnNearMajor == 2 || numberOfLanesOnNearMajor == 3)
			return 1.0;
	} else {
		double value1 = 0.0;
		double value2 = 0.0;
		
		if (numberOfLanesOnNearMajor == 1)
			value1 = .9;
		
		else if (numberOfLanesOnNearMajor == 2 || numberOfLanesOnNearMajor == 3)
			value1 = 1.0;
		
		if (numberOfLanesOnFarMajor == 1)
			value2 = .9;
		else if (numberOfLanesOnFarMajor == 2 || numberOfLanesOnFarMajor == 3)
			value2 = 1.0;
		
		if (value1 == 0.0)
			return (value2 == 0.0) ? (0.0) : (value2);
		
		if (value2 == 0.0)
			return value1;
		
		return (value2 + value1) * 0.5;
	}
	
	return -1.0;
    }

    /// <summary>
    /// Computes capacity as vc * exp(-vc*tc/3600) / (1 - exp(-vc*tf/3600)), rounded to a whole
    /// number. Any input equal to -1.0 returns -1.0. Example: vc 600, tc 6.4, tf 3.5 gives 0.3442 /
    /// 0.4420 * 600 = 467.25, which rounds to 467.
    /// </summary>
    internal static double GetPotentialCapacityValue(double conflictingFlowRate, double criticalHeadway, double followUpHeadway)
    {
	if (conflictingFlowRate != -1.0 && criticalHeadway != -1.0 && followUpHeadway != -1.0) {
		double multiplicationValue = conflictingFlowRate * -1.0;
		double temp = 1.0 - System.Math.Exp(multiplicationValue * followUpHeadway / 3600.0);
		// The denominator is zero when the conflicting flow is zero, because exp(0) is 1. In that
		// case the limit 3600/tf is used instead; tf 2.2 gives 1636.36, rounded to 1636.
		if (temp == 0.0)
			return (conflictingFlowRate == 0.0) ? System.Math.Floor(3600.0 / followUpHeadway + 0.5) : -1.0;
		
		return (int)System.Math.Floor(System.Math.Exp(multiplicationValue * criticalHeadway / 3600.0) / temp * conflictingFlowRate + 0.5);
	}
	return -1.0;
    }

    /// <summary>
    /// Flattens approach and movement into one index from 0 to 13. Approaches 3 and 4 take
    /// movements 0 to 3, approaches 5 and 6 only movements 1 to 3, and anything else gives -1.
    /// </summary>
    internal static int GetCurrentMovementIndex(int approachType, int movementType)
    {
	if (approachType == 3) {
		if (movementType == 0)
			return 0;
		else if (movementType == 1)
			return 1;
		else if (movementType == 2)
			return 2;
		else if (movementType == 3)
			return 3;
	}else if (approachType == 4) {
		if (movementType == 0)
			return 4;
		else if (movementType == 1)
			return 5;
		else if (movementType == 2)
			return 6;
		else if (movementType == 3)
			return 7;
	} else if (approachType == 5) {
		if (movementType == 1)
			return 8;
		else if (movementType == 2)
			return 9;
		else if (movementType == 3)
			return 10;
	} else if (approachType == 6) {
		if (movementType == 1)
			return 11;
		else if (movementType == 2)
			return 12;
		else if (movementType == 3)
			return 13;
	}
	
	return -1;
    }

    /// <summary>
    /// Maps speed to headway by straight-line pieces joined end to end: 0→0.5, 9→0.86, 10→0.90,
    /// 15→1.03, 25→1.35, 30→1.40, 40→1.50 and 50→1.60. The value stays at 1.6 from 50 on, and
    /// negative speeds return 0.0. Example: speed 20 gives 1.03 + 5 * 0.32 / 10 = 1.19.
    /// </summary>
    internal static double GetHeadwayForCurrentSpeed(double inputSpeed)
    {
	if (inputSpeed < 0.0)
		return 0.0;
	
	const double startHeadwaySpeed = 0.0;
	const double startHeadway = 0.5;
	const double headway = 0.36;
	const double endHeadwaySpeed = 9.0;
	if (inputSpeed <= 9.0)
		return (inputSpeed - startHeadwaySpeed) * headway / (endHeadwaySpeed - startHeadwaySpeed) + startHeadway;
	
	const double startHeadwaySpeedFollowUp = 9.0;
	const double startHeadwayFollowUp = 0.86;
	// This segment spans exactly one speed unit, so its rise is used as the slope with no
	// division.
	const double headwayFollowUp = 0.040000000000000036;
	if (inputSpeed < 10.0)
		return (inputSpeed - startHeadwaySpeedFollowUp) * headwayFollowUp + startHeadwayFollowUp;
	
	const double startHeadwaySpeedFollowUp2 = 10.0;
	const double startHeadwayFollowUp2 = 0.9;
	const double headwayFollowUp2 = 0.13;
	const double endHeadwayFollowUpSpeed2 = 15.0;
	if (inputSpeed < 15.0)
		return (inputSpeed - startHeadwaySpeedFollowUp2) * headwayFollowUp2 / (endHeadwayFollowUpSpeed2 - startHeadwaySpeedFollowUp2) + startHeadwayFollowUp2;
	
	const double startHeadwaySpeedFollowUp3 = 15.0;
	const double startHeadwayFollowUp3 = 1.03;
	const double headwayFollowUp3 = 0.32000000000000006;
	const double endHeadwayFollowUpSpeed3 = 25.0;
	if (inputSpeed < 25.0)
		return (inputSpeed - startHeadwaySpeedFollowUp3) * headwayFollowUp3 / (endHeadwayFollowUpSpeed3 - startHeadwaySpeedFollowUp3) + startHeadwayFollowUp3;
	
	const double startHeadwaySpeedFollowUp4 = 25.0;
	const double startHeadwayFollowUp4 = 1.35;
	const double headwayFollowUp4 = 0.04999999999999982;
	const double endHeadwayFollowUpSpeed4 = 30.0;
	if (inputSpeed < 30.0)
		return (inputSpeed - startHeadwaySpeedFollowUp4) * headwayFollowUp4 / (endHeadwayFollowUpSpeed4 - startHeadwaySpeedFollowUp4) + startHeadwayFollowUp4;
	
	const double startHeadwaySpeedFollowUp5 = 30.0;
	const double startHeadwayFollowUp5 = 1.4;
	const double headwayFollowUp5 = 0.10000000000000009;
	const double endHeadwayFollowUpSpeed5 = 40.0;
	if (inputSpeed < 40.0)
		return (inputSpeed - startHeadwaySpeedFollowUp5) * headwayFollowUp5 / (endHeadwayFollowUpSpeed5 - startHeadwaySpeedFollowUp5) + startHeadwayFollowUp5;
	
	const double startHeadwaySpeedFollowUp6 = 40.0;
	const double startHeadwayFollowUp6 = 1.5;
	const double headwayFollowUp6 = 0.10000000000000009;
	const double endHeadwayFollowUpSpeed6 = 50.0;
	if (inputSpeed < 50.0)
		return (inputSpeed - startHeadwaySpeedFollowUp6) * headwayFollowUp6 / (endHeadwayFollowUpSpeed6 - startHeadwaySpeedFollowUp6) + startHeadwayFollowUp6;
	
	const double startHeadwayFollowUp7 = 1.6;
	return startHeadwayFollowUp7;
    }

    /// <summary>
    /// Adds the time two repeating platoons share within a cycle, each platoon being an interval
    /// from start to start plus crossing time. Direct overlap is value1 or value4, depending on
    /// which starts first. value2 and value3 catch overlap after shifting B or A one cycle forward.
    /// Example: A from 50 to 70, B from 5, cycle 60 puts B's next start at 65, so value2 = 70 - 65
    /// = 5.
    /// </summary>
    internal static double GetTimePlatoonsOverlapEachOther(double startPlatoonA, double timeToCross_PlatoonA, double startPlatoonB, double timeToCross_PlatoonB, double cycleLength)
    {
	double value1 = 0.0;
	double value2 = 0.0;
	double value3 = 0.0;
	double value4 = 0.0;
	
	double end = startPlatoonA + timeToCross_PlatoonA;
	if (startPlatoonB >= startPlatoonA) {
		if (startPlatoonB <= end)
			value1 = System.Math.Min(end, startPlatoonB + timeToCross_PlatoonB) - startPlatoonB;
	}
	
	double end2 = startPlatoonB + timeToCross_PlatoonB;
	if (startPlatoonA > startPlatoonB) {
		if (startPlatoonA <= end2)
			value4 = System.Math.Min(end2, end) - startPlatoonA;
	}
	
	double nextStart = startPlatoonB + cycleLength;
	if (nextStart >= startPlatoonA) {
		if (nextStart <= end)
			value2 = end - nextStart;
	}
	
	double nextStartA = startPlatoonA + cycleLength;
	if (nextStartA >= startPlatoonB) {
		if (nextStartA <= end2)
			value3 = end2 - nextStartA;
	}
	
    	return value4 + value1 + value2 + value3;
    }

    /// <summary>
    /// A value of -1.0 means no blocked time for that platoon, and the other value is returned on
    /// its own. When both exist, equal cycle lengths use the joint computation. Otherwise the two
    /// times are averaged, so 12 and 8 give 10.
    /// </summary>
    internal static unsafe double GetCumulativeTimeBlockedByPlatoons(double timeBlockedByPlatoon1, double timeBlockedByPlatoon2, HCM_TWSC_IN* twsc)
    {
	if (timeBlockedByPlatoon1 == -1.0) {
		if (timeBlockedByPlatoon2 == -1.0)
			return -1.0;
		else
			return timeBlockedByPlatoon2;
	} else if (timeBlockedByPlatoon2 == -1.0)
		return timeBlockedByPlatoon1;
	
	double returnValue;
	if (AreCycleLengthsEqual(twsc)==true)
		returnValue = GetValueCumulativeTimeBlockedByPlatoons(twsc);
	else
		returnValue = (timeBlockedByPlatoon1 + timeBlockedByPlatoon2) * 0.5;
	
	return returnValue;
    }

    /// <summary>
    /// Returns 1 minus the share of an hour that pedestrians spend crossing, where crossing time is
    /// approach width divided by walking speed. Example: width 12, speed 3.5 and 100 pedestrians
    /// give 1 - 100 * 3.4286 / 3600 ≈ 0.905. A missing approach gives 1.0.
    /// </summary>
    internal static double GetPedImpedanceFactor(ApproachInformation currentApproach, double pedSpeed)
    {
	double value;
	if (DoesCurrentApproachExist(currentApproach) == false)
		value = 0.0;
	else {
		double pedTime = GetCurrentApproachWidth(currentApproach) / pedSpeed;
		double pedVolume = GetPedestrianVolumeValue(currentApproach);
		value = (pedVolume * pedTime) / 3600.0;
	}
	return 1.0-value;
    }

    /// <summary>
    /// Combines the two stage capacities with median storage for ns vehicles. The factor tempPv is
    /// 1 - 0.32 * exp(-1.3 * sqrt(ns)); for ns 1 it is about 0.913. Either stage capacity equal to
    /// -2.0 passes -2.0 through. A zero denominator returns -1.0.
    /// </summary>
    internal static double ComputeTwoStageMovementCapacity(int storageSpaceInMedian, double _c1, double _c2, double _vL, double _Cmx)
    {
	if (_c1 != -2.0 && _c2 != -2.0) {
		double _ns = storageSpaceInMedian;
		double tempPv = 1.0 - System.Math.Exp(System.Math.Sqrt(_ns) * -1.3) * 0.32;
		double _c2vL = _c2 - _vL;
		double temp = _c2vL - _Cmx;
		
		if (temp == 0.0)
			return -1.0;
		
		double term4 = (_c1 - _Cmx) / temp;
		// At term4 equal to 1 the power-based denominator below would be zero, so the limit form
		// divided by ns + 1 is used instead.
		if (term4 == 1.0)
			return tempPv / (storageSpaceInMedian+1) * (_c2vL * _ns + _Cmx);
		
		temp = System.Math.Pow(term4, storageSpaceInMedian+1)-1.0;
		if (temp == 0.0)
			return -1.0;
		
		return ((System.Math.Pow(term4, _ns)-1.0) * term4 * _c2vL + (term4 - 1.0) * _Cmx) * ( tempPv / temp);
	}
	
	return -2.0;
    }
    
    /// <summary>
    /// An analysis period above 1 is taken as minutes and turned into hours, so 15 becomes 0.25.
    /// Delay is 3600/c + 900T[(x-1) + sqrt((x-1)^2 + (3600/c)x/(450T))] + 5, rounded to three
    /// decimals. Example: v 200, c 400, T 0.25 give 22.666.
    /// </summary>
    internal static double GetControlDelay(double currentVolume, double currentCapacity, double lengthOfAnalysisPeriod)
    {
	if (lengthOfAnalysisPeriod > 1.0)
		lengthOfAnalysisPeriod = lengthOfAnalysisPeriod / 60.0;
	
	// Zero volume returns zero delay before capacity is checked, so even a missing capacity yields
	// 0.0 here.
	if (currentVolume == 0.0)
		return 0.0;
	
	if (currentCapacity != -1.0 && currentCapacity != 0.0) {
		if (currentCapacity == -2.0)
			return -2.0;
		
		double tempValue = currentVolume / currentCapacity - 1.0;
		double timeParameter = currentVolume * 3600.0 / (currentCapacity * currentCapacity) / (lengthOfAnalysisPeriod * 450.0) + tempValue * tempValue;
		if (timeParameter < 0.0)
			return -1.0;
		
		double returnValue = System.Math.Floor(((System.Math.Sqrt(timeParameter) + tempValue) * (lengthOfAnalysisPeriod * 900.0) + 3600.0 / currentCapacity + 5.0) * 1000.0 + 0.5) / 1000.0;
		if (returnValue < 0.0)
			return -1.0;
		
		return returnValue;
	}
	
	return -1.0;
    }

    /// <summary>
    /// Sorts delay into six bands with edges at 10, 15, 25, 35 and 50, and each higher band returns
    /// the next code up. Example: 22.666 falls in the third band. The sentinels -1 and -2 share one
    /// code, and any other negative delay reaches the fallback code.
    /// </summary>
    internal static sbyte GetLevelOfServiceVehicles(double delay)
    {
	if (delay != -1.0 && delay != -2.0) {
		if (delay >= 0.0 && delay < 10.0)
			return ((sbyte)65);
		else if (delay >= 10.0 && delay < 15.0)
			return ((sbyte)66);
		else if (delay >= 15.0 && delay < 25.0)
			return ((sbyte)67);
		else if (delay >= 25.0 && delay < 35.0)
			return ((sbyte)68);
		else if (delay >= 35.0 && delay < 50.0)
			return ((sbyte)69);
		else if (delay >= 50.0)
			return ((sbyte)70);
		
		return ((sbyte)78);
	}
	
	return ((sbyte)45);
    }

    /// <summary>
    /// Queue is 900T[(x-1) + sqrt((x-1)^2 + (3600/c)x/(150T))] * c/3600, rounded to three decimals.
    /// T is used as passed, with no conversion from minutes. Example: v 200, c 400, T 0.25 give
    /// about 2.707.
    /// </summary>
    internal static double GetQueueLength(double Vx, double Cmx, double T)
    {
	if (Vx == 0.0)
		return 0.0;
	// Zero capacity returns -1.0 before the ratio is formed, but only after zero volume has
	// already returned 0.0.
	if (Cmx == 0.0)
		return -1.0;
	
	double beta = Vx / Cmx;
	if (beta < 0.0)
		return -1.0;
	
	double temp = beta-1.0;
	double temp2 = ((3600.0/Cmx) * beta) / (T*150.0) + (temp*temp);
	double sqCheck;
	if (temp2 < 0.0)
		sqCheck = 0.0;
	else
		sqCheck = temp2;
	
	return System.Math.Floor((System.Math.Sqrt(sqCheck)+temp) * (T*900.0)*(Cmx/3600.0)*1000.0 + 0.5) / 1000.0;
    }
}
