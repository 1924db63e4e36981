/*
 * Keeps one TeamCity build configuration per test class of an assembly. Execute resolves
 * branch-specific IDs, loads the filtered test classes, and runs a Green pass over every class,
 * plus a Red pass when a Red project is given. In each pass the category decider says whether the
 * class has tests for that pass. CreateAndTriggerBuild then finds or creates the configuration by
 * name, sets its category filter, and either triggers or deletes it. TryGetBuildConfiguration
 * turns a 404 from the lookup into the create path.
 */
using System;
using System.IO;
using Castle.Core.Internal;
using TeamCitySharp;
using TeamCitySharp.ActionTypes;
using TeamCitySharp.DomainEntities;
using TeamCitySharp.Locators;
using System.Net;
using EasyHttp.Infrastructure;
using RaltaZa.Blocks.Tests;
using RaltaZa.Helpers.TeamCity;
using RaltaZa.Helpers.TeamCity.Domain;
using RaltaZa.Logging;
using ValraLor.Infrastructure.Common.Testegator;

namespace RaltaZa.Runners.BuildPerClassCopier
{
    public class BuildPerClassSplitRunner : IRunner
    {
        /// <summary>
        /// Category that selects methods for the Red pass and is excluded from Green.
        /// </summary>
        private const string StabilizationTestCategory = "Stabilization";
        /// <summary>
        /// Excluded from Green along with Stabilization; neither pass selects it.
        /// </summary>
        private const string Reservoir = "Reservoir";
        private readonly IBuildPerClassSplitArgs m_Args;
        private readonly IAssemblyTestClassesRetriever m_AssemblyTestClassesRetriever;
        private readonly ITeamCityClientFactory m_TeamCityClientFactory;
        private readonly ITestClassFilterFactory m_TestClassFilterFactory;
        private readonly ITestegatorTypeExtractor m_TestegatorTypeExtractor;
        private readonly ITeamCityConnectionDetails m_TeamCityConnectionDetails;
        private readonly IRaltaZaLogger m_RaltaZaLogger;
        private readonly IExecuteTestsByCategoryDecider m_ExecuteTestsByCategoryDecider;
        private readonly IBuildConfigIdForBranchCreator m_BuildConfigIdForBranchCreator;

        public BuildPerClassSplitRunner(IBuildPerClassSplitArgs args, ITeamCityClientFactory teamCityClientFactory,
            IAssemblyTestClassesRetriever assemblyTestClassesRetriever, ITestClassFilterFactory testClassFilterFactory,
            ITestegatorTypeExtractor testegatorTypeExtractor, ITeamCityConnectionDetails teamCityConnectionDetails,
            IRaltaZaLogger raltaZaLogger, IExecuteTestsByCategoryDecider executeTestsByCategoryDecider, IBuildConfigIdForBranchCreator buildConfigIdForBranchCreator)
        {
            
            m_Args = args;
            m_TeamCityClientFactory = teamCityClientFactory;
            m_AssemblyTestClassesRetriever = assemblyTestClassesRetriever;
            m_TestClassFilterFactory = testClassFilterFactory;
            m_TestegatorTypeExtractor = testegatorTypeExtractor;
            m_TeamCityConnectionDetails = teamCityConnectionDetails;
            m_RaltaZaLogger = raltaZaLogger;
            m_ExecuteTestsByCategoryDecider = executeTestsByCategoryDecider;
            m_BuildConfigIdForBranchCreator = buildConfigIdForBranchCreator;
        }

        /// <summary>
        /// Reports the runtime type name.
        /// </summary>
        public string Name => GetType().Name;

        public void Execute()
        {
            // The result is used below as the project ID that holds the per-class configurations.
            var greenBuildConfigId = m_BuildConfigIdForBranchCreator.GetBuildConfigIdForBranch(m_Args.CurrentBuildProjectId, m_Args.GreenProjectId);
            // An empty value means there is no Red pass; the check further down relies on it
            // staying empty when RedProjectId is unset.
            var redBuildConfigId = string.Empty;

            if (!m_Args.RedProjectId.IsNullOrEmpty())
                redBuildConfigId = m_BuildConfigIdForBranchCreator.GetBuildConfigIdForBranch(m_Args.CurrentBuildProjectId, m_Args.RedProjectId);
            
            var teamCityClient = m_TeamCityClientFactory.CreateTeamCityClient(m_TeamCityConnectionDetails);
            var testClassFilterByTestegatorType = m_TestClassFilterFactory.CreateTestClassFilter(m_Args.TestegatorTestType);
            // The test assembly path is BinariesRoot joined with AssemblyName. The filter built
            // from TestegatorTestType is applied inside the retriever.
            var testClasses = m_AssemblyTestClassesRetriever.RetrieveTestClasses(Path.Combine(m_Args.BinariesRoot, m_Args.AssemblyName), testClassFilterByTestegatorType);

            // run all tests without Stabilization test category on Green
            foreach (var testClass in testClasses)
            {
                // Green runs the class unless every test method carries Stabilization. A class
                // whose test methods all carry it gets its Green configuration deleted.
                var shouldRun = m_ExecuteTestsByCategoryDecider.ShouldRunOnlyWithoutCategory(testClass, StabilizationTestCategory);
                var newConfigurationName = NewConfigurationName(testClass);
                // The filter "!Stabilization&!Reservoir" excludes both categories. Passing true
                // marks these configurations analyzable when they are created.
                CreateAndTriggerBuild(teamCityClient, newConfigurationName, testClass, greenBuildConfigId, $"!{StabilizationTestCategory}&!{Reservoir}", shouldRun, true);
            }

            // run only tests with Stabilization test category on Red
            if (!string.IsNullOrEmpty(redBuildConfigId))
            {
                foreach (var testClass in testClasses)
                {
                    // Red runs the class only if some test method carries Stabilization; otherwise
                    // its Red configuration is deleted.
                    var shouldRun = m_ExecuteTestsByCategoryDecider.ShouldRunOnlyWithCategory(testClass, StabilizationTestCategory);
                    var newConfigurationName = NewConfigurationName(testClass);
                    // Both passes use the same configuration name, so the project alone separates
                    // a class's Green and Red configurations. Red ones are created with
                    // conf.analyzable set to False.
                    CreateAndTriggerBuild(teamCityClient, newConfigurationName, testClass, redBuildConfigId, StabilizationTestCategory, shouldRun, false);
                }
            }
        }

        private string NewConfigurationName(Type testClass)
        {
            var testegatorType = m_TestegatorTypeExtractor.GetTestegatorType(testClass);
            // For example, a type value Api and class OrderTests give "Api Tests
            // Template_OrderTests". Only the simple class name is used, so same-named classes in
            // different namespaces map to one configuration.
            return $"{testegatorType} Tests Template_{testClass.Name}";
        }

        private void CreateAndTriggerBuild(ITeamCityClient teamCityClient, string newConfigurationName, Type testClass, 
            string projectId, string testCategoriesString, bool shouldRun, bool isAnalyzable)
        {
            BuildConfig buildConfig;
            // Creation, template attachment, the class name and the analyzable flag happen only
            // when no configuration has this name. An existing configuration keeps the values it
            // already has.
            if (!TryGetBuildConfiguration(teamCityClient, projectId, newConfigurationName, out buildConfig))
            {
                var buildTemplateId = m_BuildConfigIdForBranchCreator.GetBuildConfigIdForBranch(m_Args.CurrentBuildProjectId, m_Args.BuildTemplateId);
                buildConfig = teamCityClient.BuildConfigs.CreateConfiguration(ProjectLocator.WithId(projectId), newConfigurationName);
                teamCityClient.BuildConfigs.AttachToTemplate(BuildTypeLocator.WithId(buildConfig.Id), buildTemplateId);
                teamCityClient.BuildConfigs.SetConfigurationParameter(BuildTypeLocator.WithId(buildConfig.Id), "raltaza.TestClassNames", testClass.Name);
                // bool.ToString writes "True" or "False".
                teamCityClient.BuildConfigs.SetConfigurationParameter(BuildTypeLocator.WithId(buildConfig.Id), "conf.analyzable", isAnalyzable.ToString());
                m_RaltaZaLogger.Info("Creating build configuration {0}: {1}", newConfigurationName, buildConfig.WebUrl);
            }

            // The category filter is written on every call, so it stays current even for
            // configurations that already existed.
            teamCityClient.BuildConfigs.SetConfigurationParameter(BuildTypeLocator.WithId(buildConfig.Id), "raltaza.TestCategories", testCategoriesString);
            if (shouldRun)
            {
                m_RaltaZaLogger.Info("Running build configuration {0}: {1}", newConfigurationName, buildConfig.WebUrl);
                teamCityClient.BuildConfigs.TriggerBuildConfiguration(buildConfig.Id);
            }
            else
            {
                // This also deletes a configuration created a moment earlier, so a class with
                // nothing to run in this pass ends up with no configuration in that project.
                m_RaltaZaLogger.Info("Deleting build configuration {0}: {1}", newConfigurationName, buildConfig.WebUrl);
                teamCityClient.BuildConfigs.DeleteConfiguration(BuildTypeLocator.WithId(buildConfig.Id));
            }
        }

        private static bool TryGetBuildConfiguration(ITeamCityClient teamCityClient, string projectId, string newConfigurationName, out BuildConfig buildConfig)
        {
            try
            {
                buildConfig = teamCityClient.BuildConfigs.ByProjectIdAndConfigurationName(projectId, newConfigurationName);
                return true;
            }
            catch (HttpException httpException)
            {
                // Only 404 counts as "not found". Any other HTTP error is rethrown with its
                // original stack trace, which ends Execute for all remaining classes.
                if (httpException.StatusCode == HttpStatusCode.NotFound)
                {
                    buildConfig = null;
                    return false;
                }

                throw;
            }
        }
    }
}
