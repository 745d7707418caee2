/*
 * Gives a phase record a fixed, padding-free memory layout for marshaling, with implicit
 * conversions to and from TDynamicPhase that copy every field one to one. Only the phase state
 * changes type: it is stored as a byte here and as SIM_DynamicPhaseStateEnum there.
 */
using SynchroStudioCore.Common.Structs;
using SynchroStudioCore.Common.SupportClasses;
using System;
using System.Runtime.InteropServices;

namespace SimHistoryUnit {
	/// <summary>
	/// With Pack = 1 the fields lie back to back: one byte, six Int16 values and one byte, 14 bytes
	/// in total.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	public struct TMarshalDynamicPhase
	{
		public Byte mPhaseState;
		public Int16 GapTimer10;
		public Int16 mPhaseExtendTicks;
		public Int16 mPhaseDelayTicks;
		public Int16 nGreenTime10;
		public Int16 nMaxTimer10;
		public Int16 nPedTimer10;
		[MarshalAs(UnmanagedType.U1)]
		public SIM_SignalIndicationEnum mSignalIndication;
		public static implicit operator TDynamicPhase(TMarshalDynamicPhase value)
		{
			TDynamicPhase Result = new TDynamicPhase();
			// The byte is cast without a range check, so a byte with no matching enum member still
			// yields an enum value.
			Result.mPhaseState = (SIM_DynamicPhaseStateEnum)value.mPhaseState;
			Result.GapTimer10 = value.GapTimer10;
			Result.mPhaseExtendTicks = value.mPhaseExtendTicks;
			Result.mPhaseDelayTicks = value.mPhaseDelayTicks;
			Result.nGreenTime10 = value.nGreenTime10;
			Result.nMaxTimer10 = value.nMaxTimer10;
			Result.nPedTimer10 = value.nPedTimer10;
			Result.mSignalIndication = value.mSignalIndication;
			return Result;
		}
		public static implicit operator TMarshalDynamicPhase(TDynamicPhase value)
		{
			TMarshalDynamicPhase Result = new TMarshalDynamicPhase();
			// This unchecked cast keeps only the low 8 bits of the state value.
			Result.mPhaseState = (Byte)value.mPhaseState;
			Result.GapTimer10 = value.GapTimer10;
			Result.mPhaseExtendTicks = value.mPhaseExtendTicks;
			Result.mPhaseDelayTicks = value.mPhaseDelayTicks;
			Result.nGreenTime10 = value.nGreenTime10;
			Result.nMaxTimer10 = value.nMaxTimer10;
			Result.nPedTimer10 = value.nPedTimer10;
			Result.mSignalIndication = value.mSignalIndication;
			return Result;
		}
	}
}
