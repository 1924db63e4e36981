/*
 * Files a Team Foundation bug from build analysis results and returns a link to it. CreateBug
 * first registers the version in the versions global list and uses the version that call returns.
 * It then builds a description and writes one text attachment per result under the binaries root.
 * Only after that does it create the work item, using the user's display name looked up through a
 * directory service.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using FluentTc.Domain;
using RaltaZa.Blocks.BuildAnalysis.Domain;
using RaltaZa.Helpers;
using RaltaZa.Helpers.TeamFoundation;
using ValraLor.Infrastructure.Common.Authentication;
using ValraLor.Infrastructure.Common.Helpers;
using System;

using IFileSystem = System.IO.Abstractions.IFileSystem;

namespace RaltaZa.Runners.BuildAnalyzer
{
	public class BuildAnalyzerBugCreator : IBuildAnalyzerBugCreator
	{
		private readonly ITeamFoundationWorkItemsStoreFactory m_FoundationWorkItemsStoreFactory;
		private readonly IObjectFormatter m_ObjectFormatter;
		private readonly IFileSystem m_FileSystem;
		private readonly ITeamFoundationVersionUpdater m_TeamFoundationVersionUpdater;
		private readonly IDirectoryServicesIntegrationServiceFactory m_DirectoryServicesIntegrationServiceFactory;

		public BuildAnalyzerBugCreator(ITeamFoundationWorkItemsStoreFactory foundationWorkItemsStoreFactory,
			IObjectFormatter objectFormatter, IFileSystem fileSystem, ITeamFoundationVersionUpdater teamFoundationVersionUpdater, IDirectoryServicesIntegrationServiceFactory directoryServicesIntegrationServiceFactory)
		{
			m_FoundationWorkItemsStoreFactory = foundationWorkItemsStoreFactory;
			m_ObjectFormatter = objectFormatter;
			m_FileSystem = fileSystem;
			m_TeamFoundationVersionUpdater = teamFoundationVersionUpdater;
			m_DirectoryServicesIntegrationServiceFactory = directoryServicesIntegrationServiceFactory;
		}

		public string CreateBug(string username, IList<IBuildAnalysisResult> analysisResults, IBuild failingBuild, string binariesRoot, string subject, Version version)
		{
			var updateGlobalListResult = m_TeamFoundationVersionUpdater.UpdateVersionsGlobalList(version.ToString(), null);
			var torlatoVersion = updateGlobalListResult.Version;
			var storeWrapper = m_FoundationWorkItemsStoreFactory.GetWorkItemStoreWrapper();
			var description = BuildDescription(analysisResults, failingBuild);

			// Passing the index gives results that share a test name separate files.
			string[] attachmentFilePaths = analysisResults.Select((r, i) => CreateAttachmentFile(binariesRoot, r, i)).ToArray();

			var directoryServicesIntegrationService = m_DirectoryServicesIntegrationServiceFactory.CreateDirectoryServicesIntegrationService("VALRALOR");

			var userDetails = directoryServicesIntegrationService.GetUserDetails(username);
			int bugId = storeWrapper.CreateWorkItem("ValraLor", "Bug", subject, description, userDetails.DisplayName,
				 "Functional", "Stable", torlatoVersion, $"ValraLor\\Release {version.Major}.{version.Minor}\\New",
				 "ValraLor\\Web Portal", "0", "CiAnalysis".AsArray(), attachmentFilePaths);
			// The link opens the new bug by its id in the triage edit view.
			var bugLink =
				$"http://team.example:8080/tfs/Torlato-Collection/ValraLor/_workitems#id={bugId}&triage=true&_a=edit";

			return bugLink;
		}

		/// <summary>
		/// The failing build's web URL comes first, then each result as the object formatter
		/// renders it, each followed by a blank line.
		/// </summary>
		private string BuildDescription(IList<IBuildAnalysisResult> analysisResults, IBuild failingBuild)
		{
			StringBuilder stringBuilder = new StringBuilder();
			stringBuilder.AppendLine(failingBuild.WebUrl);
			foreach (var analysisResult in analysisResults)
			{
				stringBuilder.AppendLine(m_ObjectFormatter.Format(analysisResult)).AppendLine();
			}
			return stringBuilder.ToString();
		}

		private string CreateAttachmentFile(string binariesRoot, IBuildAnalysisResult buildAnalysisResult, int attachmentIndex)
		{
			// The file name is the test name plus the index and .txt, such as LoginTest_0.txt.
			// File.Create replaces any file already at that path.
			var path = m_FileSystem.Path.Combine(binariesRoot, buildAnalysisResult.TestName + "_" + attachmentIndex);
			path = path + ".txt";
			using (var attachmentFileStream = m_FileSystem.File.Create(path))
			{
				// Disposing the writer flushes the text before the path is returned.
				using (var attachmentStreamWriter = new StreamWriter(attachmentFileStream))
				{
					// The lines are the Class.Test name, then the original result's output,
					// message and stack trace.
					attachmentStreamWriter.WriteLine("{0}.{1}",buildAnalysisResult.ClassName,buildAnalysisResult.TestName );
					attachmentStreamWriter.WriteLine( buildAnalysisResult.Original.StdOut );
					attachmentStreamWriter.WriteLine( buildAnalysisResult.Original.Message);
					attachmentStreamWriter.WriteLine( buildAnalysisResult.Original.StackTrace);
				}
			}
			return path;
		}
	}
}
