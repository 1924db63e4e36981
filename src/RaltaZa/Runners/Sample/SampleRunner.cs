/*
 * Runs the sample block once with the MyArg1 value from the parsed arguments. Name reports the
 * runtime type name, and the class is marked for the interceptor registered as LoggingInterceptor.
 */
using Autofac.Extras.DynamicProxy2;
using RaltaZa.Blocks.Sample;

namespace RaltaZa.Runners.Sample
{
    [Intercept("LoggingInterceptor")]
    public class SampleRunner : IRunner
    {
        private readonly ISampleArgs m_Args;
        private readonly ISampleBlock m_SampleBlock;

        public SampleRunner(ISampleArgs args, ISampleBlock sampleBlock)
        {
            m_Args = args;
            m_SampleBlock = sampleBlock;
        }

        #region Implementation of IRunner

        public void Execute()
        {
            m_SampleBlock.Do(m_Args.MyArg1);
        }

        #endregion

        #region Implementation of IChainableRunnerElement

        public string Name
        {
            get { return GetType().Name; }
        }

        #endregion
    }
}
