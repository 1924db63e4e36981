/*
 * Checks that a build agent is ready by running its verifiers in a fixed order, after logging
 * whether the anti-virus check is skipped.
 */
using RaltaZa.Blocks.Agent;
using RaltaZa.Logging;

namespace RaltaZa.Runners.AgentPrep
{
    /// <summary>
    /// Checks the tools an agent needs: PowerShell, NodeJs and TypeScript (see the Verify* classes), and that no anti-virus
    /// runs (IVerifyAntiVirusBlock) unless skipAntiVirus.
    /// </summary>
    public class VerifyBlock : IVerifyBlock
    {
        private readonly IRaltaZaLogger m_Logger;
        private readonly IVerifyAntiVirusBlock m_VerifyAntiVirusBlock;
        private readonly IVerifyPowerShell m_VerifyPowerShell;
        private readonly IVerifyNodeJs m_VerifyNodeJs;
        private readonly IVerifyTypeScript m_VerifyTypeScript;

        public VerifyBlock(IRaltaZaLogger logger, IVerifyAntiVirusBlock verifyAntiVirusBlock, IVerifyPowerShell verifyPowerShell, IVerifyNodeJs verifyNodeJs, IVerifyTypeScript verifyTypeScript)
        {
            m_Logger = logger;
            m_VerifyAntiVirusBlock = verifyAntiVirusBlock;
            m_VerifyPowerShell = verifyPowerShell;
            m_VerifyNodeJs = verifyNodeJs;
            m_VerifyTypeScript = verifyTypeScript;
        }

        /// <summary>
        /// The anti-virus check runs first, unless it is skipped, then PowerShell, NodeJs and
        /// TypeScript. Nothing here catches exceptions, so one thrown by a verifier ends the call
        /// before the later verifiers run. For example, with skipAntiVirus true only the three tool
        /// checks run.
        /// </summary>
        public void Verify(bool skipAntiVirus)
        {
            m_Logger.Info("Verifying the agent's tools (anti-virus check skipped: {0})", skipAntiVirus);
            if (!skipAntiVirus)
                m_VerifyAntiVirusBlock.Verify();
            m_VerifyPowerShell.Verify();
            m_VerifyNodeJs.Verify();
            m_VerifyTypeScript.Verify();
        }
    }
}
