/*
 * Runs developer-environment preparation by passing SkipR and then SkipLang from
 * IPrepareDevEnvArgs to the block's Prepare call. Unlike the other runners here, it carries no
 * logging interceptor attribute.
 */
using RaltaZa.Blocks.DevEnv;

namespace RaltaZa.Runners.PrepareDevEnv
{
    public class PrepareDevEnvRunner : IRunner
    {
        private readonly IPrepareDevEnvArgs m_Args;
        private readonly IPrepareDevEnvBlock m_PrepareDevEnvBlock;

        public PrepareDevEnvRunner(IPrepareDevEnvArgs args, IPrepareDevEnvBlock prepareDevEnvBlock )
        {
            m_Args = args;
            m_PrepareDevEnvBlock = prepareDevEnvBlock;
        }

        public void Execute()
        {
            m_PrepareDevEnvBlock.Prepare(m_Args.SkipR,m_Args.SkipLang);
    }

        /// <summary>
        /// Reports the runtime class name as the runner's name.
        /// </summary>
        public string Name { get { return GetType().Name; } }
    }
}
