/*
 * Runs third-party preparation with a single Prepare call on the injected block, taking no
 * arguments of its own. The runner is marked for the logging interceptor.
 */
using Autofac.Extras.DynamicProxy2;
using RaltaZa.Blocks.Compile;

namespace RaltaZa.Runners.Prepare3rdParty
{
    [Intercept("LoggingInterceptor")]
    public class Prepare3rdPartyRunner : IRunner
    {
        private readonly IPrepare3RdPartyBlock m_Prepare3RdPartyBlock;

        public Prepare3rdPartyRunner(IPrepare3RdPartyBlock prepare3RdPartyBlock )
        {
            m_Prepare3RdPartyBlock = prepare3RdPartyBlock;
        }

        public void Execute()
        {
            m_Prepare3RdPartyBlock.Prepare();
        }

        /// <summary>
        /// Reports the runtime class name as the runner's name.
        /// </summary>
        public string Name { get { return GetType().Name; } }
    }
}
