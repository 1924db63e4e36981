/*
 * Runs tests by handing every filter and setting from IRunTestsArgs to IRunTestsBlock.Run. The
 * environment-variable text is first converted through ISetEnvironmentVariableBlock.Parse. The
 * runner is marked for the logging interceptor.
 */
using Autofac.Extras.DynamicProxy2;
using RaltaZa.Blocks.Agent;
using RaltaZa.Blocks.Tests;

namespace RaltaZa.Runners.RunTests
{
    [Intercept("LoggingInterceptor")]
    public class RunTestsRunner : IRunner
    {
        private readonly IRunTestsArgs m_Args;
        private readonly IRunTestsBlock m_RunTestsBlock;
        private readonly ISetEnvironmentVariableBlock m_SetEnvironmentVariableBlock;

        public RunTestsRunner(IRunTestsArgs args, IRunTestsBlock runTestsBlock,
            ISetEnvironmentVariableBlock setEnvironmentVariableBlock )
        {
            m_Args = args;
            m_RunTestsBlock = runTestsBlock;
            m_SetEnvironmentVariableBlock = setEnvironmentVariableBlock;
        }

        public void Execute()
        {
            // Parse is evaluated as the last argument before Run is entered, so an exception from
            // it stops Execute before any test starts. All arguments are positional and must match
            // Run's parameter order.
            m_RunTestsBlock.Run(m_Args.TestConfigurationName, 
                m_Args.TestClassNames, 
                m_Args.TestNamespaces, 
                m_Args.TestAssemblies, 
                m_Args.TestCategory,
                m_Args.TestegatorTestType,
                m_Args.ChunkSize,
                m_Args.IgnoreMissingResultsFile,
                m_SetEnvironmentVariableBlock.Parse(m_Args.EnvironmentVariables));
    }

        public string Name { get { return GetType().Name; } }
    }
}
