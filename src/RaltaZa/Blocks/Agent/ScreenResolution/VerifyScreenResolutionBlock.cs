/*
 * Decides whether the screen meets a fixed minimum of 1280 by 768. It reads each dimension through
 * the injected retriever, logs the actual size against the expected one, and returns the verdict,
 * warning when the screen is too small.
 */
using RaltaZa.Logging;

namespace RaltaZa.Blocks.Agent.ScreenResolution
{
    public class VerifyScreenResolutionBlock : IVerifyScreenResolutionBlock
    {
        private const int MinimumWidth = 1280;
        private const int MinimumHeight = 768;
        private readonly IRaltaZaLogger m_Logger;
        private readonly IScreenResolutionRetriever m_ScreenResolutionRetriever;

        public VerifyScreenResolutionBlock(IRaltaZaLogger logger, IScreenResolutionRetriever screenResolutionRetriever)
        {
            m_Logger = logger;
            m_ScreenResolutionRetriever = screenResolutionRetriever;
        }

        public bool Verify()
        {
            var width = m_ScreenResolutionRetriever.GetWidth();
            var height = m_ScreenResolutionRetriever.GetHeight();
            m_Logger.Info("Verifying screen resolution ... Actual Screen resolution: '{0}'x'{1}'. Expected at least: '{2}'x'{3}'", width, height, MinimumWidth, MinimumHeight);
            // Each dimension must reach its minimum on its own. For example, 1366x700 fails on
            // height even though its width passes, while exactly 1280x768 passes.
            if (width < MinimumWidth || height < MinimumHeight)
            {
                m_Logger.Warn("Screen Resolution is too small.");
                return false;
            }
            return true;
        }
    }
}
