/*
 * Pushes the file named by the required FilePath argument to "dev" in a single pitcher block call.
 * The runner is proxied through the logging interceptor and reports its runtime type name as Name.
 */
using Autofac.Extras.DynamicProxy2;
using RaltaZa.Blocks.Pitcher;

namespace RaltaZa.Runners.PitcherPush
{
    [Intercept("LoggingInterceptor")]
    public class PitcherPushRunner : IRunner
    {
        private readonly IPitcherPushArgs m_Args;
        private readonly IPitcherBlock m_PitcherBlock;

        public PitcherPushRunner(IPitcherBlock pitcherBlock, IPitcherPushArgs args)
        {
            m_PitcherBlock = pitcherBlock;
            m_Args = args;
        }

        public void Execute()
        {
            m_PitcherBlock.CommitPush("dev", m_Args.FilePath);
        }

        public string Name
        {
            get { return GetType().Name; }
        }
    }
}
