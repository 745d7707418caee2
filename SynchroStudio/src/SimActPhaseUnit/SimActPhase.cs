using System;
using System.Runtime.InteropServices;
using SynchroStudio.Models.V12.Core;

namespace SimActPhaseUnit
{
    /// <summary>
    /// Flags lets terminations combine, e.g. tcMax | tcPed is 0x05. Values match
    /// SimCommonEnumerations.sActTermCodeEnum; keep both in step.
    /// </summary>
    [Flags]
    public enum sActTermCodeEnum
    {
        tcMax=0x01,
        tcMin=0x02,
        tcPed=0x04,
        tcCoord=0x08,
    }

    /// <summary>
    /// Pack = 1 removes padding, so each short follows a one-byte field directly, e.g. maxGreen
    /// sits at offset 1.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct tPhaseStatistics
	{
        [MarshalAs(UnmanagedType.U1)]
		public bool bActive;
        public short maxGreen;
        public short minGreen;
        [MarshalAs(UnmanagedType.U1)]
		public SIM_RecallTypeEnum recall;
        /// <summary>
        /// For example, totGreen 300 over numGreens 10 gives avgGreen 30.
        /// </summary>
        public short avgGreen;          // avgGreen = totGreen / numGreens
        [MarshalAs(UnmanagedType.U1)]
		public bool bHit;               // if (numPeded + numMined + numMaxed + numSkipped + numGreens > 0)
        public short numGreens;         //number of greens
        public short numMaxed;          // int group, short group = 0 - number of maxes (5 seconds or more)
        public short numMined;          // int group, short group = 7 - number of mins (1 second or less)
        public short numPeded;          // int group, short group = 12 - number of peds
        public short numSkipped;        // int group, short group = 24 - number of skips
        public short totGreen;          //total green
	};

    public struct tRecordPhase
	{
        public bool bInRecord;
        public int stTime;		// time record starts
        /// <summary>
        /// Because the enum is Flags, this may hold several codes at once.
        /// </summary>
        public sActTermCodeEnum tc;		
	};
}
