/*
 * Defines a fixed-layout detector record with implicit conversions to and from DetectInfo. Each
 * field is copied across, and the detector type is converted between a short and
 * SetOf<sDetcTypeEnum>. Both conversions and Clone copy the channels array, so no two records
 * share it.
 */
using System;
using System.Runtime.InteropServices;

namespace SynchroStudioCore.Common.SupportClasses
{
    /// <summary>
    /// Sequential layout with 2-byte packing keeps the fields in declaration order on 2-byte
    /// boundaries for marshalling.
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 2)]
    public struct LegacyDetectInfo
    {
        public short mDetectorPosition;//The distance of the detector from the stop line in feet.
        public short mDetectorSize;//The length of the detectors in feet.
        /// <summary>
        /// Marshalled inline as exactly four bytes.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4, ArraySubType = UnmanagedType.U1)]
        public byte[] channels;
        public short mDetectorType;
        public short mDetectorExtendTicks;
        public short Delay;
        public short queue;

        public static implicit operator DetectInfo(LegacyDetectInfo value)
        {
            DetectInfo result = new DetectInfo();

            result.mDetectorPosition = value.mDetectorPosition;
            result.mDetectorSize = value.mDetectorSize;
            // A null channels array throws NullReferenceException here.
            result.channels = (byte[])value.channels.Clone();
            result.mDetectorType = SetOf<sDetcTypeEnum>.FromInt32(value.mDetectorType);
            result.mDetectorExtendTicks = value.mDetectorExtendTicks;
            result.Delay = value.Delay;
            result.queue = value.queue;

            return result;
        }
        public static implicit operator LegacyDetectInfo(DetectInfo value)
        {
            // Declared without new, so every field must be assigned below before the struct can be
            // returned.
            LegacyDetectInfo result;

            result.mDetectorPosition = value.mDetectorPosition;
            result.mDetectorSize = value.mDetectorSize;
            result.channels = (byte[])value.channels.Clone();
            result.mDetectorType = value.mDetectorType.ToShort();
            result.mDetectorExtendTicks = value.mDetectorExtendTicks;
            result.Delay = value.Delay;
            result.queue = value.queue;

            return result;
        }
        public LegacyDetectInfo Clone()
        {
            // Copying the struct copies only the array reference, so the array is cloned to keep
            // the copy independent.
            LegacyDetectInfo result = this;
            result.channels = (byte[])this.channels.Clone();

            return result;
        }
    }
}
