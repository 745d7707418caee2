using System.Runtime.InteropServices;

namespace Synchro.ATMS.COMWrapper.Class
{
    /// <summary>
    /// Native callback delegate for the callers
    /// </summary>
    /// <param name="intParam"></param>
    /// <param name="strParam"></param>
    public delegate void NativeCallback(int intParam, [MarshalAs(UnmanagedType.LPWStr)]string strParam);
}
