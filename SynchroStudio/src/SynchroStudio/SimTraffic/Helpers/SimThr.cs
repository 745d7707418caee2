using System.Threading;

// =====================================================
// ==       base Thread class to make it easier       ==
// ==    to create new threads. The Thread class      ==
// ==     is very hard to use because it starts       == 
// ==     with the thread function as data for        ==
// ==     the constructor                             == 
// ==     It also gives consistent names for          ==
// ==     the thread, and common interface for all    ==
// =====================================================

namespace SynchroStudio.SimTraffic.Helpers
{
    public abstract class BaseThread
    {
        private Thread _thread;
#pragma warning disable 436
        /*
        ' ==========
        ' Constructor
        ' ==========*/

        protected BaseThread()
        {
            // Execute is bound here but does not run until Start is called.
            _thread = new Thread(Execute);
        }

        /// <summary>
        /// Passing false creates no thread; every other member uses _thread.
        /// </summary>
        protected BaseThread(bool b)
        {
            if (b)
                _thread = new Thread(Execute);
        }


        public void Start()
        {
            _thread.Start();
        }

        public void Join()
        {
            _thread.Join();
        }

        /// <summary>
        /// Aborts the thread rather than waiting for Execute to return.
        /// </summary>
        public void Terminate()
        {
            _thread.Abort();
        }

        public bool IsAlive => _thread.IsAlive;

        public ThreadPriority Priority
        {
            get => _thread.Priority;
            set => _thread.Priority = value;
        }

        /// <summary>
        /// Runs on the new thread once Start is called.
        /// </summary>
        public abstract void Execute();
#pragma warning restore 436
    }
}
