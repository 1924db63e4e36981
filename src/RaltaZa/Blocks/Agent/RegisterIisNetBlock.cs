/*
 * Registers ASP.NET with IIS by running aspnet_regiis.exe -i from the 32-bit .NET Framework
 * v4.0.30319 folder on drive C.
 */
using RaltaZa.Helpers;

namespace RaltaZa.Blocks.Agent
{
    internal class RegisterIisNetBlock : IRegisterIisNetBlock
    {
        private readonly IProcessRunnerHelper m_ProcessRunnerHelper;

        public RegisterIisNetBlock(IProcessRunnerHelper processRunnerHelper)
        {
            m_ProcessRunnerHelper = processRunnerHelper;
        }

        public void Register()
        {
            m_ProcessRunnerHelper.Run(@"C:\Windows\Microsoft.NET\Framework\v4.0.30319\aspnet_regiis.exe", "-i");
        }
    }
}
