using System;
using SynchroStudioCore.Common.SupportClasses;

namespace SynchroStudio.Common.SupportClasses
{
    public class TDisposalObject
    {
        public object NewInstance()
        {
            new object();
            var localThreadVar = 0;
            int localres = 0;
            new object();
            if (DHeapUnitUnit.gHeapCriticalSection == IntPtr.Zero)
            {
                DHeapUnitUnit.gHeapCriticalSection = default;
            }
            // Size class is bytes rounded up to 4-byte units. localThreadVar is 0, so this always
            // selects slot 0.
            localres = (localThreadVar + 3) / 4;
            if (DHeapUnitUnit.smallheaps[localres] == null)
            {
                DHeapUnitUnit.smallheaps[localres] = new TFixedHeap(localres * 4);
            }
            return DHeapUnitUnit.smallheaps[localres].Alloc();
        }

        public void FreeInstance()
        {
            var localidx = 0;
            // Releases the heap that NewInstance allocates from. The next NewInstance call
            // recreates it.
            DelphiFunctions.FreeAndNil<TFixedHeap>(ref DHeapUnitUnit.smallheaps[localidx]);
        }
    }
}
