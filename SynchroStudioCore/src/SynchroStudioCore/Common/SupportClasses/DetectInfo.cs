using System;

namespace SynchroStudioCore.Common.SupportClasses
{
    // A detector of a lane group or a detector template: position from the stop bar and length (ft or m),
    // controller channels, detector functions, extend time, delay and queue time (tenths of a second).
    public struct DetectInfo : ICloneable
    {
        public short mDetectorPosition;
        public short mDetectorSize;
        public byte[] channels;
        public SetOf<sDetcTypeEnum> mDetectorType;
        public short mDetectorExtendTicks;
        public short Delay;
        public short queue;

        public object Clone()
        {
            DetectInfo result = this;
            // A plain struct copy would share the channels array with the source, so the array is
            // cloned. A null array becomes a new zeroed four-byte array.
            result.channels = channels == null ? new byte[4] : (byte[])channels.Clone();
            return result;
        }
    }
}
