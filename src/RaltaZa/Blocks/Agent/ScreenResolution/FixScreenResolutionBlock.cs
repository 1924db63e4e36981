/*
 * Runs the default-resolution step in warn-only mode, then checks again and returns that check's
 * result, so a resolution that is still wrong shows up as false rather than as an exception.
 */
namespace RaltaZa.Blocks.Agent.ScreenResolution
{
    /// <summary>
    /// Brings the screen to the default resolution (IDefaultScreenResolutionSetterBlock) and tells whether it now verifies.
    /// </summary>
    public class FixScreenResolutionBlock : IFixScreenResolutionBlock
    {
        private readonly IDefaultScreenResolutionSetterBlock m_DefaultScreenResolutionSetterBlock;
        private readonly IVerifyScreenResolutionBlock m_VerifyScreenResolutionBlock;

        public FixScreenResolutionBlock(IDefaultScreenResolutionSetterBlock defaultScreenResolutionSetterBlock, IVerifyScreenResolutionBlock verifyScreenResolutionBlock)
        {
            m_DefaultScreenResolutionSetterBlock = defaultScreenResolutionSetterBlock;
            m_VerifyScreenResolutionBlock = verifyScreenResolutionBlock;
        }

        public bool Fix()
        {
            // Passing false keeps a failed check from throwing here, so control reaches the Verify
            // below.
            m_DefaultScreenResolutionSetterBlock.SetDefaultResolution(false);
            return m_VerifyScreenResolutionBlock.Verify();
        }
    }
}
