/*
 * Runs a subclass's Execute body once on a task that Start schedules, lets callers block on it
 * with Join, and calls OnTerminate through a continuation attached before the task starts, so the
 * continuation runs after Execute finishes or throws.
 */
using System;
using System.Threading.Tasks;

namespace SynchroStudio.Synchro
{
    public abstract class SynATMSNotificationBaseThread
    {
        private readonly Task _thread;

        public Action<SynATMSNotificationBaseThread> OnTerminate { get; set; }

        protected SynATMSNotificationBaseThread()
        {
            _thread = new Task(Execute);
            _thread.ContinueWith(ThreadTerminated);
        }

        protected SynATMSNotificationBaseThread(bool b)
        {
            if (b)
            {
                _thread = new Task(Execute);
                _thread.ContinueWith(ThreadTerminated);
            }
        }

        public void Start()
        {
            _thread.Start();
        }

        public void Join()
        {
            _thread.Wait();
        }

        /// <summary>
        /// This is true only in the Running state, so it is false before Start, while the task
        /// waits to be scheduled, and after completion.
        /// </summary>
        public bool IsAlive => _thread.Status == TaskStatus.Running;

        public abstract void Execute();

        private void ThreadTerminated(Task sender)
        {
            OnTerminate?.Invoke(this);
        }
    }
}
