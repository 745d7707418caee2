/*
 * Serves object memory from per-size fixed heaps held in the shared static table
 * DHeapUnitUnit.smallheaps. NewInstance reads the type's instance size, maps it to a 4-byte-unit
 * bucket, creates that bucket's heap on first use and allocates from it. FreeInstance computes the
 * same bucket and frees and nils that bucket's heap.
 */
using System;
using System.Runtime.InteropServices;
using SynchroStudioCore.Common.SupportClasses;

namespace SynchroStudio.Common.SupportClasses
{
    public class TDisposalObject
    {
        public object NewInstance()
        {
            new object();
            // the instance size: the runtime keeps it after the flags at the head of the type's method table
            var localThreadVar = Marshal.ReadInt32(GetType().TypeHandle.Value, 4);
            int localres = 0;
            new object();
            if (DHeapUnitUnit.gHeapCriticalSection == IntPtr.Zero)
            {
                DHeapUnitUnit.gHeapCriticalSection = default;
            }
            // Rounds up to whole 4-byte units: an instance size of 10 gives bucket (10 + 3) / 4 =
            // 3, which is served by a 12-byte heap.
            localres = (localThreadVar + 3) / 4;
            if (DHeapUnitUnit.smallheaps[localres] == null)
            {
                DHeapUnitUnit.smallheaps[localres] = new TFixedHeap(localres * 4);
            }
            return DHeapUnitUnit.smallheaps[localres].Alloc();
        }

        public void FreeInstance()
        {
            var localidx = (Marshal.ReadInt32(GetType().TypeHandle.Value, 4) + 3) / 4;
            DelphiFunctions.FreeAndNil<TFixedHeap>(ref DHeapUnitUnit.smallheaps[localidx]);
        }
    }
}
