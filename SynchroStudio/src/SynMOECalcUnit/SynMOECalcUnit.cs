/*
 * Holds measure-of-effectiveness totals in plain public fields, with a clear method and an
 * additive merge so callers can zero a record and then sum others into it. A zone subclass adds a
 * cycle length and per-node-type counters, and merging zones keeps the cycle length only when it
 * agrees. A small store keeps a 10 by 2 performance-index array that is zeroed when created. A
 * static helper estimates fuel use from delay, stops, volume, speed and distance, converting
 * metric inputs first.
 */
using System;
using System.Linq;
using Synchro;
using SynchroStudioCore.Common.SupportClasses;

namespace SynMOECalcUnit {
    public class TMOEReportInfo {
        public int 		unVolume;
        public double 	delayPerc;
        public double 	Blockdelays;
        public int 		mMOEStops;
        public double 	fuel;
        public double 	NOX;
        public double 	VOC;
        public double 	CO;
        public double 	yellowCutoff;
        public double 	unservedVehs;
        public double 	travelTime;
        public double dist;

        public TMOEReportInfo() {
            ClearMOEReportInfo();
        }
        public void ClearMOEReportInfo() {
            unVolume		= 0;
            delayPerc 		= 0;
            Blockdelays		= 0;
            mMOEStops		= 0;
            fuel 			= 0;
            NOX 			= 0;
            VOC 			= 0;
            CO 				= 0;
            yellowCutoff	= 0;
            unservedVehs	= 0;
            travelTime		= 0;
            dist = 0;
        }
        public void AddMOEReportInfo(TMOEReportInfo moe) {
            unVolume 		+= moe.unVolume;
            delayPerc 		+= moe.delayPerc;
            Blockdelays 	+= moe.Blockdelays;
            mMOEStops 		+= moe.mMOEStops;
            fuel 			+= moe.fuel;
            CO 				+= moe.CO;
            NOX 			+= moe.NOX;
            VOC 			+= moe.VOC;
            yellowCutoff	+= moe.yellowCutoff;
            unservedVehs	+= moe.unservedVehs;
            travelTime		+= moe.travelTime;
            dist += moe.dist;
        }
        /// <summary>
        /// Each stop counts as 10 delay units, so delayPerc 5, Blockdelays 2 and 3 stops give 5 + 2
        /// + 30 = 37.
        /// </summary>
        public double MOEDelayScore() {
            return (delayPerc + Blockdelays + (mMOEStops * 10d));
        }
    }
    //Reporting MOE data per ATSPM Signal using the Zone function
    public class TZoneMOEInfo : TMOEReportInfo {
        public int mMOECycleLength;
        public int numCycle;
        public int numUnCoord;
        public int numHalf;
        public int numOther;
        public int numOtherLocked;
        public string mMOEZoneName = String.Empty;
        public TZoneMOEInfo() {
        }
        /// <summary>
        /// Clears every field before setting the cycle length and name, so the new record starts at
        /// zero totals.
        /// </summary>
        public TZoneMOEInfo(string a_zone, int cyc) {
            ClearZoneMOEInfo();
            mMOECycleLength = cyc;
            mMOEZoneName = a_zone;
        }
        public void ClearZoneMOEInfo() {
            ClearMOEReportInfo();
            mMOECycleLength = 0;
            numCycle = 0;
            numUnCoord = 0;
            numHalf = 0;
            numOther = 0;
            numOtherLocked = 0;
            mMOEZoneName = String.Empty;
        }
        public void AddZ(TZoneMOEInfo moe) {
            AddMOEReportInfo(moe);

            // The cycle length survives a merge only when both sides match: 90 and 90 stays 90,
            // but 90 and 120 gives 0. Once it is 0, any later merge with a nonzero length leaves
            // it 0.
            if (mMOECycleLength != moe.mMOECycleLength) {
                mMOECycleLength = 0;
            }
            numCycle += moe.numCycle;
            numUnCoord += moe.numUnCoord;
            numHalf += moe.numHalf;
            numOther += moe.numOther;
            numOtherLocked += moe.numOtherLocked;
            // A merged total spans several zones, so no single zone name applies.
            mMOEZoneName = String.Empty;
        }
        /// <summary>
        /// Counts one node under its category, and any value outside the five listed cases changes
        /// no counter.
        /// </summary>
        public void AddType(SIM_NodeMOEType ie) {
            switch (ie) {
                default:
                break;
                case SIM_NodeMOEType.isNormal:
                numCycle++;
                break;
                case SIM_NodeMOEType.isHalf:
                numHalf++;
                break;
                case SIM_NodeMOEType.isUncoord:
                numUnCoord++;
                break;
                case SIM_NodeMOEType.isOther:
                numOther++;
                break;
                case SIM_NodeMOEType.isLockedOther:
                numOtherLocked++;
                break;
            }
        }
    }
    public class TMOEIntPIStore {
        public double[,] perfIndexs = new double[10, 2];

        public TMOEIntPIStore() {
            clear();
        }
        public void clear() {
            // The filled array is assigned back to the field, so later reads see zeros.
            perfIndexs = DelphiFunctions.fill2DimArray<double>(perfIndexs, 0);
        }
    }
    public class SynMOECalcUnitUnit {
        //Calc from Catt study that found fuel/vehDist avg. 1.4625 (gal/mile) higher at 70mph than 30mph.
        //http://ntl.bts.gov/lib/6000/6200/6227/60_Strategies_for_Reducing_Fuel_Consumption_Through_O.pdf
        public static double CalcFuel(double del, int stops, int vol, int speed, int dist, bool bMet) {
            double result = 0;
            double fTemp = 0;

            double gallonToLit = 3.78;
            double speedLoc, distLoc;

            // Metric speed and distance are converted with the unit constants, so the formula
            // below always works on the converted values.
            if (bMet) {
                speedLoc    = (speed * GrapHelpUnitUnit.KILOMETER_TO_MILE);
                distLoc     = (dist  * GrapHelpUnitUnit.DECIMETER_TO_FEET );
            } else {
                speedLoc    = (speed);
                distLoc     = (dist);
            }
            // These are vehicle-miles: distance times volume, divided by 5280 feet per mile. For
            // example, 2640 feet and 100 vehicles give 50.
            double miles = distLoc*vol/5280;
            // The per-mile rate is quadratic in speed, and the per-stop cost grows with the square
            // of speed.
            double	c = (0.075283 - 0.0015892 * (speedLoc) + 0.000015066 * (speedLoc) * (speedLoc));
            double	d = 0.7329;
            double	e = (0.0000061411 * (speedLoc) * (speedLoc));

            // Fuel is the sum of a distance term, a delay term and a stop term.
            fTemp = (miles * c + del * d + stops * e);
            if (bMet) {
                // Metric results are scaled by 3.78 to turn gallons into litres.
                result = fTemp * gallonToLit;
            } else {
                result = fTemp;
            }
            //BaseNoCoordScenario might be < 0 but shouldn't typically matter.
            if (del < 0) {
                // Returns -1 for any negative delay, whatever the other terms are.
                result = -1;
            }
            return result;
        }
    }
}
