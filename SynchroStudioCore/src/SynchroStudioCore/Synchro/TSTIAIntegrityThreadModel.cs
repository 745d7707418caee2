/*
 * Runs the abstract Execute on its own thread: callers Start it, can poll IsAlive or Join, and
 * Dispose blocks until Execute returns.
 */
using System;
using System.Threading;

namespace SynchroStudioCore.Synchro
{
	public abstract class SynTIAIntegrityBaseThread : IDisposable
	{
		private readonly Thread _thread;

		protected SynTIAIntegrityBaseThread()
		{
			_thread = new Thread(Execute);
		}

		public abstract void Execute();

		public void Start()
		{
			_thread.Start();
		}

		public void Join()
		{
			_thread.Join();
		}

		public bool IsAlive => _thread.IsAlive;

		public ThreadPriority Priority
		{
			get => _thread.Priority;
			set => _thread.Priority = value;
		}
		protected bool disposed;

		protected virtual void Dispose(bool disposing)
		{
			if (!disposed)
			{
				if (disposing)
				{
					// Dispose waits here for Execute to finish, so Start must come first;
					// Thread.Join throws on a thread never started.
					_thread.Join();
				}

				disposed = true;
			}
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
	}


}
