/*
 * Changes no resolution itself: it runs the check and, when the check fails, either throws or only
 * warns, depending on the caller's flag.
 */
using RaltaZa.Logging;
using RaltaZa.Runners;

namespace RaltaZa.Blocks.Agent.ScreenResolution
{
    /// <summary>
    /// Checks that the agent's screen has at least the default resolution (ScreenResolutionConsts).
    /// </summary>
    public class DefaultScreenResolutionSetterBlock : IDefaultScreenResolutionSetterBlock
    {
        private readonly IRaltaZaLogger m_Logger;
        private readonly IVerifyScreenResolutionBlock m_VerifyScreenResolutionBlock;

        public DefaultScreenResolutionSetterBlock(IRaltaZaLogger logger, IVerifyScreenResolutionBlock verifyScreenResolutionBlock)
        {
            m_Logger = logger;
            m_VerifyScreenResolutionBlock = verifyScreenResolutionBlock;
        }

        /// <summary>
        /// throwsException true turns a failed check into a RaltaZaFailedException that stops the
        /// caller; false logs a warning and returns normally.
        /// </summary>
        public void SetDefaultResolution(bool throwsException)
        {
            if (m_VerifyScreenResolutionBlock.Verify())
                return;

            // The message states the minimum, for example "at least 1280x1024" if those are the
            // constants.
            var message = string.Format("Screen resolution must be at least {0}x{1}", ScreenResolutionConsts.MinimumScreenWidth, ScreenResolutionConsts.MinimumScreenHeight);
            if (throwsException)
                throw new RaltaZaFailedException(message);
            m_Logger.Warn(message);
        }
    }
}
