/*
 * Force-kills every process with the given image name, together with its child processes, through
 * taskkill. A failed run, such as no matching process, does not throw.
 */
namespace RaltaZa.Helpers
{
    public class TaskKill : ITaskKill
    {
        private readonly IProcessRunnerHelper m_ProcessRunnerHelper;

        public TaskKill(IProcessRunnerHelper processRunnerHelper)
        {
            m_ProcessRunnerHelper = processRunnerHelper;
        }

        public void Kill(string processName)
        {
            m_ProcessRunnerHelper.Run("taskkill.exe", "/f /t /im \"" + processName + "\"", throwIfFailed: false);
        }
    }
}
