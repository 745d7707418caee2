/*
 * COM-tagged interface that carries the same Guid as IUnknown in this code. Its QueryInterface
 * returns an Int32 and hands its object out as a string.
 */
using System;
using System.Runtime.InteropServices;

namespace SynchroStudioCore.Common.Interfaces
{
    [Guid("00000000-0000-0000-C000-000000000046")]
    public interface IInterface
    {
        Int32 QueryInterface(Guid IID, [Out] out string Obj);
        Int32 _AddRef();
        Int32 _Release();
    }
}
