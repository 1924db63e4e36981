using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.InteropServices;
using RaltaZa.Logging;
using ValraLor.Infrastructure.Common.Jobs;

namespace RaltaZa.Helpers
{
    /// <summary>
    /// Starts iisexpress.exe through a ProcessLifeCycleManager with a ProcessJob, and stops it by
    /// posting a quit message to its window.
    /// </summary>
    internal class IisExpressProcessManager
    {
        private const string LogCategory = "IisExpressProcessManager";

        /// <summary>
        /// uint because the Win32 GetWindowThreadProcessId reports process ids as unsigned.
        /// </summary>
        public uint IisExpressProcessId
        {
            get
            {
                return m_Process.Id;
            }
        }

        private static class NativeMethods
        {
            /// <param name="hWnd">null</param>
            /// <returns>The handle to the top window in the Z order.</returns>
            [DllImport("user32.dll", SetLastError = true)]
            internal static extern IntPtr GetTopWindow(IntPtr hWnd);

            /// <param name="hWnd">The handle of the topmost window retrived by GetTopWindow</param>
            /// <param name="uCmd">2 (to get next level beneath a window)</param>
            /// <returns>The handle to the next window, or null if no window found on current level.</returns>
            [DllImport("user32.dll", SetLastError = true)]
            internal static extern IntPtr GetWindow(IntPtr hWnd, uint uCmd);

            /// <returns>
            /// The identifier of the thread that created the window; the process id is written to the out parameter.
            /// </returns>
            [DllImport("user32.dll", SetLastError = true)]
            internal static extern uint GetWindowThreadProcessId(IntPtr hwnd, out uint lpdwProcessId);

            [DllImport("user32.dll", SetLastError = true)]
            internal static extern bool PostMessage(HandleRef hWnd, uint msg, IntPtr wParam, IntPtr lParam);
        }

        /// <summary>
        /// Every manager is added here on construction and removed in Stop, which keeps started
        /// instances reachable until then.
        /// </summary>
        private static readonly HashSet<IisExpressProcessManager> m_Launchers = new HashSet<IisExpressProcessManager>();
        private readonly IProcess m_Process;
        private readonly ProcessLifeCycleManager m_ProcessLifeCycleManager;

        public IisExpressProcessManager(string iisExpressExe, string appHostConfigFile, IRaltaZaLogger logger)
        {
            m_Launchers.Add(this);

            // Quotes are stripped and then added back so the path is quoted exactly once, even
            // with spaces: "C:\Program Files\x.exe" keeps one pair.
            iisExpressExe = '"' + iisExpressExe.Trim('"') + '"';

            // This overrides the configPath setting in the config file.
            string arguments = string.Format("/systray:false /config:\"{0}\"", appHostConfigFile);
            logger.Info(string.Format("Starting IIS Express: {0} {1}", iisExpressExe, arguments));

            var processJob = new ProcessJob(true);
            m_ProcessLifeCycleManager = new ProcessLifeCycleManager(processJob);

            m_Process = m_ProcessLifeCycleManager.CreateProcess(iisExpressExe, arguments);
        }

        public void Stop(IRaltaZaLogger logger)
        {
            // Removed before stopping, so the instance stops being tracked even when the stop
            // fails.
            m_Launchers.Remove(this);

            try
            {
                // this asks process to stop graceful
                SendStopMessageToProcess(m_Process.Id);
                m_Process.Close();
            }
            catch (Exception ex)
            {
                // A failure is logged at Info level and swallowed, so Stop does not throw from
                // these calls.
                logger.Info("Failed to SendStopMessageToProcess: " + ex);
            }
        }

        /// <summary>
        /// iisexpress.exe does not stop if we use Process.Kill() or Process.CloseMainWindow(). Code below
        /// asks iisexpress.exe to stop graceful by sending message 18 (0x12) in the hWnd loop. Since iis express doesn't
        /// have one window per process, we use process id for identification purposes.
        /// </summary>
        /// <param name="processId">Process id to look at.</param>
        private static void SendStopMessageToProcess(uint processId)
        {
            IntPtr hWnd;

            // Walks the top-level windows in Z order. 2 is GW_HWNDNEXT, and the walk ends when
            // GetWindow returns zero.
            for (hWnd = NativeMethods.GetTopWindow(IntPtr.Zero); hWnd != IntPtr.Zero; hWnd = NativeMethods.GetWindow(hWnd, 2 /* GW_HWNDNEXT */))
            {
                uint pid;

                NativeMethods.GetWindowThreadProcessId(hWnd, out pid);
                // Only the first window owned by the process gets WM_QUIT. When no window matches,
                // nothing is sent.
                if (processId == pid)
                {
                    var handleRef = new HandleRef(null, hWnd);
                    // PostMessage queues the message and returns without waiting for iisexpress to
                    // handle it.
                    NativeMethods.PostMessage(handleRef, 0x12 /* WM_QUIT */, IntPtr.Zero, IntPtr.Zero);
                    return;
                }
            }
        }

    }
}
