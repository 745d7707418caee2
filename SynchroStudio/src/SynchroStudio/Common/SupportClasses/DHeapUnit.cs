/*
 * Holds static heap settings: a block size, a maximum heap size, an allocation counter, and a
 * fixed-heap array of maxHeapSize / 4 + 1 = 201 slots; finalizing any instance clears the shared
 * handle.
 */
using System;

namespace SynchroStudio.Common.SupportClasses
{
public class DHeapUnitUnit
{

public static IntPtr gHeapCriticalSection;
public static int nAllocs { get; set; }


    public static readonly int nBlockSize = 65520;
    public static readonly int maxHeapSize = 800;

public static TFixedHeap[] smallheaps { get; set; } = new TFixedHeap[DHeapUnitUnit.maxHeapSize / 4 + 1];


   ~DHeapUnitUnit()
   {
        gHeapCriticalSection = IntPtr.Zero;
   }
}
}
