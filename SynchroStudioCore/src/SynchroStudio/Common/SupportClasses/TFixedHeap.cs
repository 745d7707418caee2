using System;
using System.Collections.Generic;

namespace SynchroStudio.Common.SupportClasses
{
    // A heap of fixed-size items (DHeapUnitUnit.smallheaps, one heap per item size in 4-byte steps; used by
    // TDisposalObject and DHeapUnitUnit): it takes memory in blocks of DHeapUnitUnit.nBlockSize bytes and hands out
    // consecutive items of its size from the current block.
    public class TFixedHeap : IDisposable
    {
        private readonly int mItemSize;
        private readonly List<byte[]> mBlocks = new List<byte[]>();
        private int mNextOffset;

        public TFixedHeap(int itemSize)
        {
            mItemSize = Math.Max(itemSize, 0);
            // A full offset means there is no room left, so the first Alloc takes a block.
            mNextOffset = DHeapUnitUnit.nBlockSize;
        }

        // The next free item of the heap's size (an ArraySegment over the current block).
        public object Alloc()
        {
            if (mItemSize == 0)
            {
                // Zero-size items take no memory and are not counted in nAllocs.
                return ArraySegment<byte>.Empty;
            }
            // An item larger than nBlockSize gets a block of its own size, so one item always
            // fits.
            int blockSize = Math.Max(DHeapUnitUnit.nBlockSize, mItemSize);
            // When the next item does not fit, the tail of the old block stays unused. For
            // example, 4096-byte blocks hold 341 items of 12 bytes, wasting 4 bytes per block.
            if (mBlocks.Count == 0 || mNextOffset + mItemSize > mBlocks[mBlocks.Count - 1].Length)
            {
                mBlocks.Add(new byte[blockSize]);
                mNextOffset = 0;
            }
            var item = new ArraySegment<byte>(mBlocks[mBlocks.Count - 1], mNextOffset, mItemSize);
            mNextOffset += mItemSize;
            DHeapUnitUnit.nAllocs++;
            return item;
        }

        public void Dispose()
        {
            // Segments already handed out still reference their arrays, so that memory lives on
            // until those segments are dropped.
            mBlocks.Clear();
            mNextOffset = DHeapUnitUnit.nBlockSize;
        }
    }
}
