/*
 * Holds one detector's settings as a value type whose channels field marshals as an inline
 * five-byte array. Clone copies the struct and then gives the copy its own channel array, since a
 * plain struct copy would leave both sharing one array. CheckSum adds separate checksums over each
 * field's raw bytes.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;

namespace SynchroStudioCore.Common.SupportClasses
{
    public struct DetectInfo
    {
        public short mDetectorPosition;
        public short mDetectorSize;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 5)]
        public byte[] channels;

        public SetOf<sDetcTypeEnum> mDetectorType;
        public short mDetectorExtendTicks;
        public short Delay;
        public short queue;

        public DetectInfo Clone()
        {
            var res = this;
            // channels must be non-null here, or Clone throws.
            res.channels = (byte[])this.channels.Clone();
            return res;
        }

        public int CheckSum()
        {
            return GrapHelpUnitUnit.CheckSum(BitConverter.GetBytes(this.mDetectorPosition)) + GrapHelpUnitUnit.CheckSum(BitConverter.GetBytes(this.mDetectorSize))
                + GrapHelpUnitUnit.CheckSum(this.channels) + GrapHelpUnitUnit.CheckSum(BitConverter.GetBytes(this.mDetectorType.ToInt32())) + GrapHelpUnitUnit.CheckSum(BitConverter.GetBytes(this.mDetectorExtendTicks)) + GrapHelpUnitUnit.CheckSum(BitConverter.GetBytes(this.Delay)) + GrapHelpUnitUnit.CheckSum(BitConverter.GetBytes(this.queue));
        }
    }
}
