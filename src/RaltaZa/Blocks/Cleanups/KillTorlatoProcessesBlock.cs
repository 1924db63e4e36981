/*
 * Ends leftover test processes on the agent by name. It gathers every running process whose name
 * starts with "qs", ignoring case, and adds a fixed set of web-server, browser-driver and
 * headless-browser names. Each name is then passed to the task-kill helper one at a time.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using RaltaZa.Helpers;
using RaltaZa.Logging;

namespace RaltaZa.Blocks.Cleanups
{
    public class KillTorlatoProcessesBlock : IKillTorlatoProcessesBlock
    {
        private readonly IRaltaZaLogger m_Logger;
        private readonly IProcessRunnerHelper m_ProcessRunnerHelper;
        private readonly ITaskKill m_TaskKill;

        public KillTorlatoProcessesBlock(IRaltaZaLogger logger, IProcessRunnerHelper processRunnerHelper, ITaskKill taskKill)
        {
            m_Logger = logger;
            m_ProcessRunnerHelper = processRunnerHelper;
            m_TaskKill = taskKill;
        }

        public void Kill()
        {
            var toKill = new List<string>();
            // This runs tasklist filtered to image names matching qs*. Its result is not used by
            // the kill list below.
            m_ProcessRunnerHelper.Run("tasklist.exe", "/fi \"imagename eq qs*\"");

            // Names read from Process have no ".exe" suffix. A process that exits while its name
            // is read becomes "", which never matches the "qs" prefix.
            var allProcesses = Process.GetProcesses().Select(x => { try { return x.ProcessName; } catch (System.InvalidOperationException) { return ""; } }); // Mono reads the name when asked: a process may have exited by then
            toKill.AddRange(allProcesses.Where(x => x.ToLower().StartsWith("qs")));
            toKill.RemoveAll(x => x.ToLower().StartsWith("raltaza"));
            // The fixed names mix forms with and without ".exe"; each is passed to the kill helper
            // exactly as written.
            toKill.Add("iisexpress");
            toKill.Add("chromedriver.exe");
            toKill.Add("phantomjs.exe");
            toKill.Add("httpd.exe");

            foreach (var processName in toKill.Where(x => x != null))
                m_TaskKill.Kill(processName);
        }
    }
}
