/*
 * Runner whose only action is a pull of "dev" through the pitcher block. Its Name is the runtime
 * type name.
 */
using RaltaZa.Blocks.Pitcher;

namespace RaltaZa.Runners.Pitcher
{
    public class PitcherRunner : IRunner
    {
        private readonly IPitcherArgs m_Args;
        private readonly IPitcherBlock m_PitcherBlock;

        public PitcherRunner(IPitcherArgs args, IPitcherBlock pitcherBlock)
        {
            m_Args = args;
            m_PitcherBlock = pitcherBlock;
        }

        public void Execute()
        {
            m_PitcherBlock.Pull("dev");
        }

        public string Name
        {
            get { return GetType().Name; }
        }
    }
}
