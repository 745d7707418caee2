/*
 * Holds process-wide settings as static auto-properties with public getters and setters, so any
 * code can read or replace a value and every reader then sees the same one. No property has an
 * initializer, so each int or double reads as zero until some code assigns it. Values are stored
 * exactly as given, because the accessors do no checking, clamping or conversion.
 */
using AdditionalClasses;
using CommonConstants;


namespace SynCommonConstants
{
    /// <summary>
    /// The class can still be instantiated, but an instance adds nothing: every member is static
    /// and is reached through the class name.
    /// </summary>
    public class SynCommonConstantsUnit
    {

        /// <summary>
        /// This and the other int properties hold whole numbers only. Assigning a double needs an
        /// explicit cast, which truncates toward zero, so 2.9 is stored as 2 and -2.9 as -2.
        /// </summary>
        public static int AheadDist
        {
            get;
            set;
        }

        public static int arrowScale
        {
            get;
            set;
        }

        public static int backDist
        {
            get;
            set;
        }

        public static int endDist
        {
            get;
            set;
        }

        public static int followTime
        {
            get;
            set;
        }

        /// <summary>
        /// The setter stores any value without checks. Keeping gAccelMin at or below gAccelMax, or
        /// within any range, is left to the code that assigns them.
        /// </summary>
        public static double gAccelMax
        {
            get;
            set;
        }

        public static double gAccelMin
        {
            get;
            set;
        }

        public static int gCrosswalkStandardWidth
        {
            get;
            set;
        }

        public static int gDistanceToFrontVehicleToStartMoving
        {
            get;
            set;
        }

        public static double gEfficientSpeed
        {
            get;
            set;
        }

        public static int gIntervalBetweenVehs10
        {
            get;
            set;
        }

        public static int gMaxLength10
        {
            get;
            set;
        }

        public static int gMinCurveRad
        {
            get;
            set;
        }

        public static int gMinLaneChangeDist
        {
            get;
            set;
        }

        /// <summary>
        /// This property is separate from gMinLaneChangeDist. Assigning one leaves the other's
        /// value unchanged.
        /// </summary>
        public static int gMinLaneChangeDistAllow
        {
            get;
            set;
        }

        public static int gMinLaneChangeTime
        {
            get;
            set;
        }

        public static double gMinSpeedForLaneChange
        {
            get;
            set;
        }

        public static int gPedOffset
        {
            get;
            set;
        }

        public static double gPedSpeed
        {
            get;
            set;
        }

        public static double gSlowSpeed
        {
            get;
            set;
        }

        public static double gStartMovingSpeed
        {
            get;
            set;
        }

        public static int gStopApproveDist10
        {
            get;
            set;
        }

        public static double gStopMovingSpeed
        {
            get;
            set;
        }

        public static double gVehHardDeceleration
        {
            get;
            set;
        }

        /// <summary>
        /// Like the other deceleration properties, this is a plain double. Storing it does not
        /// change any related value.
        /// </summary>
        public static double gVehMaxDeceleration
        {
            get;
            set;
        }

        public static double gVehNormalDeceleration
        {
            get;
            set;
        }

        public static double gVehNormalDecelPlus
        {
            get;
            set;
        }

        public static int gYieldApproveDist10
        {
            get;
            set;
        }

        public static int maxDetectDist
        {
            get;
            set;
        }

        public static int maxDetectSize
        {
            get;
            set;
        }

        public static int maxReactTime
        {
            get;
            set;
        }

        public static int mDashIntv
        {
            get;
            set;
        }

        public static int mDashLength
        {
            get;
            set;
        }

        public static int normDetectSize
        {
            get;
            set;
        }

        public static int pedRightTime
        {
            get;
            set;
        }

        public static int pedSetBack
        {
            get;
            set;
        }

        public static int pedTime
        {
            get;
            set;
        }

        public static int sneakDist10
        {
            get;
            set;
        }

        /// <summary>
        /// A value assigned here is stored statically. It stays until some code assigns it again,
        /// because nothing in this class resets it.
        /// </summary>
        public static int typLength
        {
            get;
            set;
        }


    }
        
}
