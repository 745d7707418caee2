using System;
using System.Runtime.InteropServices;

namespace HCM7thAWSCNodeEdit
{
    /// <summary>
    /// Part of a marshalled layout: field order and the fixed 100-sbyte message buffer set the byte
    /// offsets of IntersectionInformation.
    /// </summary>
    public struct HCM7th_AWSC_IN
    {
        public Int32 concernedIntersectionID;       //!< Just passes through the input ID back out
        public Int32 isIntersectionCompliant;       //!< Once this AWSC node portion is created, it is checked to make sure that it meets all of the input requirements.
        /// <summary>
        /// ByValArray stores the buffer inline, so the managed array should hold exactly 100
        /// elements when marshalled.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 100)]
        public sbyte[] errorMessage;        //!< If one of the validation routines fail, a message will notify the user what it was. Max of 100 characters. Default is blank.
        public HCM7thIntersectionInformation IntersectionInformation;
    }

    /// <summary>
    /// Same header as HCM7th_AWSC_IN, but it wraps the T intersection record, so the total size
    /// differs.
    /// </summary>
    public struct HCM7th_TWSC_IN
    {
        public Int32 concernedIntersectionID;       //!< Just passes through the input ID back out
        public Int32 isIntersectionCompliant;       //!< Once this TWSC node portion is created, it is checked to make sure that it meets all of the input requirements.
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 100)]
        public sbyte[] errorMessage;        //!< If one of the validation routines fail, a message will notify the user what it was. Max of 100 characters. Default is blank.
        public HCM7thIntersectionInformationT IntersectionInformation;
    }
}
