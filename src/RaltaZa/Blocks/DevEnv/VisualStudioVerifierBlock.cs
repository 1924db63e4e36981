/*
 * Verifies the development environment by asking the injected team foundation helper for all team
 * projects.
 */
using RaltaZa.Helpers.TeamFoundation;

namespace RaltaZa.Blocks.DevEnv
{
    public class VisualStudioVerifierBlock : IVisualStudioVerifierBlock
    {
        private readonly ITeamFoundationExtras m_FoundationExtras;

        public VisualStudioVerifierBlock(ITeamFoundationExtras foundationExtras)
        {
            m_FoundationExtras = foundationExtras;
        }

        public void Verify()
        {
            // The returned projects are ignored, so only whether this call succeeds matters.
            m_FoundationExtras.GetAllTeamProjects();
        }
    }
}
