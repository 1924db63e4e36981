/*
 * Checks the screen resolution and calls the fix block only when the check fails; a passing check
 * returns at once and logs nothing.
 */
using RaltaZa.Logging;

namespace RaltaZa.Blocks.Agent.ScreenResolution
{
    /// <summary>
    /// Fixes the screen resolution of the agent when it does not verify.
    /// </summary>
    public class AutoFixScreenResolutionBlock : IAutoFixScreenResolutionBlock
    {
        private readonly IRaltaZaLogger m_Logger;
        private readonly IVerifyScreenResolutionBlock m_VerifyScreenResolutionBlock;
        private readonly IFixScreenResolutionBlock m_FixScreenResolutionBlock;

        public AutoFixScreenResolutionBlock(IRaltaZaLogger logger, IVerifyScreenResolutionBlock verifyScreenResolutionBlock, IFixScreenResolutionBlock fixScreenResolutionBlock)
        {
            m_Logger = logger;
            m_VerifyScreenResolutionBlock = verifyScreenResolutionBlock;
            m_FixScreenResolutionBlock = fixScreenResolutionBlock;
        }

        /// <summary>
        /// tcAgentName is used only in the log message.
        /// </summary>
        public void AutoFix(string tcAgentName)
        {
            if (m_VerifyScreenResolutionBlock.Verify())
                return;

            m_Logger.Info("Fixing the screen resolution of agent {0}", tcAgentName);
            // The bool that Fix returns is not looked at, so AutoFix neither reports nor throws
            // when the resolution still fails after fixing.
            m_FixScreenResolutionBlock.Fix();
        }
    }
}
