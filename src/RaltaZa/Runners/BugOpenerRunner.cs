/*
 * Calls the bug creator once with a hand-built build and an empty analysis result list. The build
 * has id 1, success status, the current time for all three timestamps, an empty configuration id
 * and no changes. The investigator name, path, text and version are fixed literals, so nothing
 * from the runner's input or arguments is used.
 */
using System.Collections.Generic;
using FluentTc.Domain;
using FluentTc.Locators;
using RaltaZa.Blocks.BuildAnalysis.Domain;
using RaltaZa.Helpers;
using RaltaZa.Runners.BuildAnalyzer;

namespace RaltaZa.Runners
{
    public class BugOpenerRunner : IRunner
    {
        private readonly IBuildAnalyzerBugCreator m_BuildAnalyzerBugCreator;

        public BugOpenerRunner(IBuildAnalyzerBugCreator buildAnalyzerBugCreator)
        {
            m_BuildAnalyzerBugCreator = buildAnalyzerBugCreator;
        }

        public void Execute()
        {
            var build = new Build(1,"1",BuildStatus.Success, System.DateTime.Now, System.DateTime.Now, System.DateTime.Now, 
                new BuildConfiguration { Id = "" },null, new List<Change>(),"" );

            m_BuildAnalyzerBugCreator.CreateBug("Jane Doe",new List<IBuildAnalysisResult>(),build,@"C:\work\trunk\Valralor","testing", new System.Version(7,0,0,407));

        }

        /// <summary>
        /// Reports the runtime class name as the runner's name.
        /// </summary>
        public string Name { get { return GetType().Name; } }
    }
}
