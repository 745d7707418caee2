/*
 * Holds process-wide simulation scheduler state: repaint intervals for record and play modes, a
 * two-hour span in milliseconds, the last-paint tick count and one shared scheduler instance. It
 * also imports two native functions from a Cdecl library.
 */
namespace SimSchedulerUnit
{

//---------------------------------------------------------------------------

	public class SimSchedulerUnitUnit 
	{
		public static readonly int SIM_RECORD_REPAINT_TICKS = 1000;
		public static readonly int SIM_PLAY_REPAINT_TICKS = 50;
    	[System.Runtime.InteropServices.DllImport("testbox_ci.dll",
    	                                          CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    	public static extern void testbox_run();

    /// <summary>
    /// Passes the current simulation time and state as plain ints; the returned int's meaning is
    /// defined by the native library.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("testbox_ci.dll",
	                                          CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
	public static extern int testbox_ready (int currentSimTime, int simState);

		public static TScheduler gScheduler { get; set;}

	public static readonly int gTwoHours = 2 * (60 * 60 * 1000); // 7200000ms

	public static ulong gLastPaintTicks { get; set; } = 0;

	}
}
