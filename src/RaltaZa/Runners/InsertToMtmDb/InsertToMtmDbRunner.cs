/*
 * Inserts unit-test results into the MTM database. It reads the version from the assembly named by
 * the arguments, picks the results folder and passes both, with the source-control root, to the
 * insert block.
 */
using System.IO;
using Autofac.Extras.DynamicProxy2;
using RaltaZa.Blocks.Tests;
using RaltaZa.Blocks.Tests.Mtm;
using RaltaZa.Helpers;

namespace RaltaZa.Runners.InsertToMtmDb
{
    [Intercept("LoggingInterceptor")]
    public class InsertToMtmDbRunner : IRunner
    {
        private readonly IInsertToMtmDbArgs m_Args;
        private readonly IInsertTestResultsToMtmDbBlock m_InsertTestResultsToMtmDbBlock;
        private readonly IVersionHelper m_VersionHelper;

        public InsertToMtmDbRunner(IInsertTestResultsToMtmDbBlock insertTestResultsToMtmDbBlock, IInsertToMtmDbArgs args, IVersionHelper versionHelper)
        {
            m_InsertTestResultsToMtmDbBlock = insertTestResultsToMtmDbBlock;
            m_Args = args;
            m_VersionHelper = versionHelper;
        }

        public void Execute()
        {
            var version = m_VersionHelper.ReadFileVersionFromDll(m_Args.PathToVersionAssembly);
            // The explicit path wins when it is set. For example, with TestsResultsPath empty and
            // SolutionRoot "C:\src", results are read from "C:\src\UnitTestResults".
            var resultsPath = !string.IsNullOrEmpty(m_Args.TestsResultsPath) ? m_Args.TestsResultsPath : Path.Combine(m_Args.SolutionRoot, "UnitTestResults");

            m_InsertTestResultsToMtmDbBlock.InsertResults(version, resultsPath, m_Args.TfsRoot, false);
        }

        public string Name
        {
            get { return GetType().Name; }
        }
    }
}
