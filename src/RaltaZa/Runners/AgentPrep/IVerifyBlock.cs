/*
 * A single check whose caller decides whether anti-virus verification is skipped.
 */
namespace RaltaZa.Runners.AgentPrep
{
    public interface IVerifyBlock
    {
        void Verify(bool skipAntiVirus);
    }
}
