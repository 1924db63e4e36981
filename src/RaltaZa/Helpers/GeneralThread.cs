/*
 * Base for work that runs on a background thread. A subclass supplies StartLogic and Start
 * launches it. The thread first switches to the shared en-GB culture, runs the logic, then raises
 * OnThreadEnded asynchronously. StartThread wraps a plain Action the same way for fire-and-forget
 * use.
 */
using System;
using System.Threading;

namespace RaltaZa.Helpers
{
	public abstract class GeneralThread
	{
		public delegate void ThreadEnded(GeneralThread thread);

		private readonly Thread m_Thread;

		protected GeneralThread()
		{
			var start = new System.Threading.ThreadStart(ThreadStart);

			// As a background thread, it does not keep the process alive while it is still
			// running.
			m_Thread = new Thread(start)
			    {
			        IsBackground = true
			    };
		}

		protected GeneralThread(string threadName) : this()
		{
			m_Thread.Name = threadName;
		}

		protected abstract void StartLogic();

		public string Name
		{
			get { return m_Thread.Name; }
		}

		public bool IsRunning
		{
			get
			{
				if (m_Thread == null)
				{
					return false;
				} 
				// The Background flag is masked off so the equality tests below see the bare
				// state. Any state not listed, such as Running or WaitSleepJoin, counts as
				// running.
				var state = m_Thread.ThreadState & ~ThreadState.Background;
				var isRunning = state != ThreadState.Aborted &&
									state != ThreadState.AbortRequested &&
									state != ThreadState.Stopped &&
									state != ThreadState.StopRequested &&
									state != ThreadState.Suspended &&
									state != ThreadState.SuspendRequested &&
									state != ThreadState.Unstarted;

				return isRunning;
			}
		}

		private event ThreadEnded m_OnThreadEnded;
		public event ThreadEnded OnThreadEnded
		{
			add
			{
				m_OnThreadEnded += value;
			}
			remove
			{
				m_OnThreadEnded -= value;
			}
		}

		private void ThreadStart()
		{
			CultureHelper.PrepareThreadCulture();
			StartLogic();

			// This is reached only if StartLogic returns normally; an exception skips the event.
			// BeginInvoke runs the handlers elsewhere, so this thread ends without waiting for
			// them.
			if (m_OnThreadEnded != null)
			{
				m_OnThreadEnded.BeginInvoke(this, null, null);
			}
		}

		public void Start()
		{
			m_Thread.Start();
		}

		public void Abort()
		{
			if (m_Thread != null)
			{
				m_Thread.Abort();
			}
		}

		public void Join()
		{
			// Joining is skipped for unstarted or finished threads, and any exception from Join is
			// swallowed.
			if (m_Thread != null && IsRunning)
			{
				try
				{
					m_Thread.Join();
				} catch {}
			}
		}

		public void Join(int millisecondsTimeout)
		{
			if (m_Thread != null && IsRunning)
			{
				try
				{
					m_Thread.Join(millisecondsTimeout);
				} catch {}
			}
		}

		public static void StartThread(string threadName, Action action)
		{
			var newThread = new RunActionThread(threadName, action);
			newThread.Start();
		}

		private class RunActionThread : GeneralThread
		{
			private readonly Action m_Action;

			public RunActionThread(string threadName, Action action) : base(threadName)
			{
				m_Action = action;
			}

			protected override void StartLogic()
			{
				m_Action();
			}
		}
	}
}
