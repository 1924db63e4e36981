using System;
using System.ComponentModel;
using System.Diagnostics;

namespace ValraLor.Infrastructure.Common.Jobs
{
    internal static class ProcessKiller
    {
        /// <summary>
        /// Kills the process and its child processes (taskkill /T on Windows, pkill -P on Unix); never throws.
        /// </summary>
        public static void Kill(Process process)
        {
            try
            {
                if (process.HasExited)
                {
                    return;
                }

                KillChildren(process.Id);
                process.Kill();
                process.WaitForExit(5000);
            }
            catch (InvalidOperationException)
            {
                // already exited
            }
            catch (Win32Exception)
            {
                // exited meanwhile or not ours to kill
            }
        }

        private static void KillChildren(int parentId)
        {
            var isUnix = Environment.OSVersion.Platform == PlatformID.Unix || Environment.OSVersion.Platform == PlatformID.MacOSX;
            var startInfo = isUnix
                ? new ProcessStartInfo("pkill", "-KILL -P " + parentId)
                : new ProcessStartInfo("taskkill", "/F /T /PID " + parentId);
            startInfo.UseShellExecute = false;
            startInfo.CreateNoWindow = true;
            try
            {
                using (var killer = Process.Start(startInfo))
                {
                    killer.WaitForExit(10000);
                }
            }
            catch (Win32Exception)
            {
                // the tool is not there; the process itself is still killed by the caller
            }
        }
    }
}
