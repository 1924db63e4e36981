/*
 * Wraps a started process behind IProcess: the id is read once when the wrapper is built, and
 * Close waits up to three seconds for a clean exit before handing the process to ProcessKiller.
 */
using System;
using System.Diagnostics;

namespace ValraLor.Infrastructure.Common.Jobs
{
    internal sealed class JobProcess : IProcess
    {
        private static readonly TimeSpan CloseGracePeriod = TimeSpan.FromSeconds(3);

        private readonly Process m_Process;

        public JobProcess(Process process)
        {
            m_Process = process;
            Id = (uint)process.Id;
        }

        public uint Id { get; private set; }

        public void Close()
        {
            if (!m_Process.WaitForExit((int)CloseGracePeriod.TotalMilliseconds))
            {
                ProcessKiller.Kill(m_Process);
            }
        }
    }
}
