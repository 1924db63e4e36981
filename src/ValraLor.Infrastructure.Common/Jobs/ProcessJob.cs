using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace ValraLor.Infrastructure.Common.Jobs
{
    /// <summary>
    /// A group of processes whose lifetime is tied to this program, in the manner of a Windows job object:
    /// with killOnJobClose every process still running is killed when the job is disposed or when this program exits.
    /// </summary>
    public sealed class ProcessJob : IDisposable
    {
        private readonly object m_Lock = new object();
        private readonly List<Process> m_Processes = new List<Process>();
        private bool m_Disposed;

        public ProcessJob(bool killOnJobClose)
        {
            KillOnJobClose = killOnJobClose;
            if (killOnJobClose)
            {
                AppDomain.CurrentDomain.ProcessExit += OnProcessExit;
            }
        }

        public bool KillOnJobClose { get; private set; }

        /// <summary>
        /// Adds a started process to the job.
        /// </summary>
        public void AddProcess(Process process)
        {
            if (process == null)
            {
                throw new ArgumentNullException("process");
            }

            lock (m_Lock)
            {
                if (m_Disposed)
                {
                    throw new ObjectDisposedException("ProcessJob");
                }

                m_Processes.Add(process);
            }
        }

        public void Dispose()
        {
            Process[] processes;
            lock (m_Lock)
            {
                if (m_Disposed)
                {
                    return;
                }

                m_Disposed = true;
                processes = m_Processes.ToArray();
                m_Processes.Clear();
            }

            if (KillOnJobClose)
            {
                AppDomain.CurrentDomain.ProcessExit -= OnProcessExit;
                foreach (var process in processes)
                {
                    ProcessKiller.Kill(process);
                }
            }
        }

        private void OnProcessExit(object sender, EventArgs e)
        {
            Dispose();
        }
    }
}
