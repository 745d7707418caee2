
namespace SynATMSNotificationThread
{
    using System.Threading.Tasks;
    using System;

    public abstract class BaseThread
    {
        Task _thread;

        public abstract void Execute();

        public Action<BaseThread> OnTerminate { get; set; }

        protected BaseThread() 
        {
             _thread = new Task(Execute);

            _thread.ContinueWith(ThreadTerminated);
        }

        protected BaseThread(Boolean b)
        {
            if (b)
            {
                _thread = new Task(Execute);

                _thread.ContinueWith(ThreadTerminated);
            }
        }

        private void ThreadTerminated(Task sender)
        {
            if (OnTerminate != null)
            {
                OnTerminate(this);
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

        public bool IsAlive { get { return _thread.Status == TaskStatus.Running; } }
    }

    public class TATMSNotificationThread:BaseThread
    {

        public Boolean FNewFilesAvailable = false;

        public TATMSNotificationThread() { }



        private void DoCheckNotifications()
        {
          var ATMSIntegration = new SynchroStudioCore.Synchro.Models.SynATMSIntegration();
            try
            {
                ATMSIntegration.Init(false);
                FNewFilesAvailable = ATMSIntegration.NewFilesAvailable;
            }
            finally
            {
                ATMSIntegration.Dispose();
            }

        }
    
        public override void Execute()
        {
                DoCheckNotifications();
        }
    }
}
