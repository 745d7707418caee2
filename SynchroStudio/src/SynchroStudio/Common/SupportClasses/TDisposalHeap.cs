/*
 * Exposes Alloc, Free and Dispose calls on plain objects. Alloc returns a new object whatever
 * nSize is, Free has no effect, and Dispose only records that disposal happened.
 */
using SynchroStudioCore.Common.SupportClasses;
using TObject = System.Object;

namespace SynchroStudio.Common.SupportClasses
{
    public class TDisposalHeap
    {
        private bool disposed = false;
        internal object pFirstBlock = new object();
        internal TObject pLastBlock = new object();
        internal int nLastBlockUsed;

        public void Dispose(bool disposing)
        {
            if (!this.disposed)
            {
                if (disposing)
                {
                    object tmp = this.pFirstBlock;
                }
            }
            // The flag is set on every call, so later calls skip the inner block.
            this.disposed = true;
        }

        public object Alloc(int nSize)
        {
            return new object();
        }

        public void Free(object ptr)
        {
        }
    } // end TDisposalHeap
}
