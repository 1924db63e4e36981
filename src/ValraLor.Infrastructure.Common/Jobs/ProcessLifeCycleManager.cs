using System;
using System.Diagnostics;

namespace ValraLor.Infrastructure.Common.Jobs
{
    /// <summary>
    /// Starts processes inside a <see cref="ProcessJob"/>, so they do not outlive this program.
    /// </summary>
    public class ProcessLifeCycleManager
    {
        private readonly ProcessJob m_ProcessJob;

        public ProcessLifeCycleManager(ProcessJob processJob)
        {
            if (processJob == null)
            {
                throw new ArgumentNullException("processJob");
            }

            m_ProcessJob = processJob;
        }

        /// <summary>
        /// Starts the executable (its path may be quoted) with the arguments, without a window, and adds it to the job.
        /// </summary>
        public IProcess CreateProcess(string fileName, string arguments)
        {
            if (string.IsNullOrEmpty(fileName))
            {
                throw new ArgumentNullException("fileName");
            }

            var startInfo = new ProcessStartInfo(fileName.Trim().Trim('"'), arguments ?? string.Empty)
            {
                UseShellExecute = false,
                CreateNoWindow = true
            };

            var process = Process.Start(startInfo);
            m_ProcessJob.AddProcess(process);
            return new JobProcess(process);
        }
    }
}
