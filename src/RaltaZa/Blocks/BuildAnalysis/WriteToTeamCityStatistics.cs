/*
 * Stores build analysis results as rows of an "AnalysisData" table through PetaPoco, with one row
 * per result. Each row combines the failing build's ids, the result's test, class, reason and
 * message, and the caller's stability flag and branch version. It also adds the investigator's
 * e-mail and display name, looked up in a directory service. A SqlException on one insert is
 * logged and the loop continues with the next result.
 */
using System.Collections.Generic;
using System.Data.SqlClient;
using FluentTc.Domain;
using PetaPoco;
using RaltaZa.Blocks.BuildAnalysis.Domain;
using RaltaZa.Runners.BuildAnalyzer;
using ValraLor.Infrastructure.Common.Authentication;

namespace RaltaZa.Blocks.BuildAnalysis
{
    public class WriteToTeamCityStatistics
    {
        private readonly IAnalyzerLogger m_Logger;
        private readonly IDirectoryServicesIntegrationServiceFactory m_DirectoryServicesIntegrationServiceFactory;

        public WriteToTeamCityStatistics(IAnalyzerLogger logger, IDirectoryServicesIntegrationServiceFactory directoryServicesIntegrationServiceFactory)
        {
            m_Logger = logger;
            m_DirectoryServicesIntegrationServiceFactory = directoryServicesIntegrationServiceFactory;
        }

        public void ProcessBuildAnalysisResult(IList<IBuildAnalysisResult> buildAnalysisResults, IBuild failingBuild, bool isStable, string binariesRoot,
            System.Version version, string branchVersion)
        {
            // Reads the "TeamCityStatistics" entry from the application config file. If that entry
            // is absent, the indexer returns null and this line throws before anything is written.
            var connectionString = System.Configuration.ConfigurationManager.ConnectionStrings["TeamCityStatistics"].ConnectionString;
            var providerName = "System.Data.SqlClient";
            var database = new Database(connectionString, providerName);

            foreach (var buildResult in buildAnalysisResults)
            {
                // A directory service is created for every result, and the lookup is keyed by the
                // result's investigator username.
                var directoryServicesIntegrationService = m_DirectoryServicesIntegrationServiceFactory.CreateDirectoryServicesIntegrationService("VALRALOR");
                var user = directoryServicesIntegrationService.GetUserDetails(buildResult.InvestigatorUsername);
                
                // When the lookup returns no user, Email and InvestigatorFullName are stored as
                // empty strings rather than null.
                AnalysisData analysisData = new AnalysisData
                {
                    BuildId = failingBuild.Id,
                    BuildConfigId = failingBuild.BuildConfiguration.Id,
                    ProjectId = failingBuild.BuildConfiguration.ProjectId,
                    TestName = buildResult.TestName,
                    InvestigatorUsername = buildResult.InvestigatorUsername,
                    Email = user == null ? "" : user.Email,
                    ClassName = buildResult.ClassName,
                    InvestigatorFullName = user == null ? "" : user.DisplayName,
                    Reason = buildResult.Reason,
                    IsStable = isStable,
                    Message = buildResult.Original.Message,
                    BranchVersion = branchVersion
                };

                try
                {
                    // Inserts into table "AnalysisData" with primary key column "Id", and the true
                    // flag marks that key as generated by the database.
                    database.Insert("AnalysisData", "Id", true, analysisData);
                }
                catch (SqlException e)
                {
                    m_Logger.Error("WriteToTeamCityStatistics insert failed", e);
                }
            }
        }
    }
}
