/*
 * Imported COM interface declaration marked InterfaceIsIUnknown and not exposed to COM.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace SynchroStudioCore.Common.Interfaces
{
    [ComImport]
    [ComVisible(false)]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [Guid("00000000-0000-0000-C000-000000000046")]
    public interface IUnknown
    {
        IntPtr QueryInterface(ref Guid riid);

        /// <summary>
        /// PreserveSig returns the raw UInt32 here. QueryInterface has no PreserveSig, so a failing
        /// HRESULT there becomes an exception, and its IntPtr is the out value.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.PreserveSig)]
        UInt32 AddRef();

        [MethodImplAttribute(MethodImplOptions.PreserveSig)]
        UInt32 Release();
    }
}
