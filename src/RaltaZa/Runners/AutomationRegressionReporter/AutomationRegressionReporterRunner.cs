/*
 * Syncs regression test cases from Team Foundation into a results store. It moves regression cases
 * into the Automation Regression team and reads that team's UnitTest cases. Each case is credited
 * to the user who set it to UnitTest, merged with test-class attributes from the test assembly,
 * and inserted into the store. Execute runs these steps in a fixed order, and the static helpers
 * share the static work item retriever. When SummaryCSV is set, the store's last changes go to
 * Changes.csv and are published to TeamCity.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using BizArk.Core.Extensions.ArrayExt;
using Microsoft.TeamFoundation.Client;
using Microsoft.TeamFoundation.WorkItemTracking.Client;
using RaltaZa.Logging;
using RaltaZa.Runners.BuildAnalyzer;
using ValraLor.Infrastructure.Common.Helpers;
using RaltaZa.Helpers;


namespace RaltaZa.Runners.AutomationRegressionReporter
{
	public class AutomationRegressionReporterRunner : IRunner
	{
		private readonly IRegressionTestCasesRetriever m_RegressionTestCasesRetriever;
		/// <summary>
		/// Static so the static query helpers can use it, which means each new runner replaces it
		/// for every instance.
		/// </summary>
		private static ITfsWorkItemRetriever m_TfsWorkItemRetriever;
		private readonly ITestCaseResultDbManager m_TestCaseResultDbManager;
		private readonly ICsvFileGenerator m_CsvFileGenerator;
		private readonly IRaltaZaLogger m_BuildLogger;
		private readonly ITeamCityInteractLogger m_CityInteractLogger;
		private readonly IAutomationRegressionReporterArgs m_AutomationRegressionReporterArgs;
		public static string HttpTeamTfsTorlatoCollection => "http://team.example:8080/tfs/Torlato-Collection";
		/// <summary>
		/// Matches locations that end in two dot-separated word segments, so "Suite.LoginTests.Run"
		/// passes and "Run" fails.
		/// </summary>
		private static Regex Regex => new Regex(@"\w+\.\w+$");

		public AutomationRegressionReporterRunner(IRegressionTestCasesRetriever regressionTestCasesRetriever,
			ITfsWorkItemRetriever tfsWorkItemRetriever, ITestCaseResultDbManager testCaseResultDbManager,
			ICsvFileGenerator csvFileGenerator,  IRaltaZaLogger buildLogger,
			ITeamCityInteractLogger cityInteractLogger, IAutomationRegressionReporterArgs automationRegressionReporterArgs)
		{
			m_RegressionTestCasesRetriever = regressionTestCasesRetriever;
			m_TfsWorkItemRetriever = tfsWorkItemRetriever;
			m_TestCaseResultDbManager = testCaseResultDbManager;
			m_CsvFileGenerator = csvFileGenerator;
			m_BuildLogger = buildLogger;
			m_CityInteractLogger = cityInteractLogger;
			m_AutomationRegressionReporterArgs = automationRegressionReporterArgs;
		}

		public void Execute()
		{
			m_BuildLogger.Info("Starting to Run:");
			var nonAutomationRegressionTestCases = GetNonAutomationRegressionTestCases(m_RegressionTestCasesRetriever.AllRegressionTestCases());
			m_BuildLogger.Info("Update Regression Test Cases:");
			// The team must be updated before the team query below so that the moved cases are
			// included in it.
			UpdateAllRegressionTestCasesWithTeam(nonAutomationRegressionTestCases);
			var oldTestcasesResults = GetAllTestCasesFromTeam("Automation Regression");
			m_BuildLogger.Info("Validations:");
			// Validation logs every case, before cases without a current UnitTest revision run are
			// dropped.
			TestCasesValidation(oldTestcasesResults);
			oldTestcasesResults = SearchForLastAutomationStatusUpdater(oldTestcasesResults);
			m_BuildLogger.Info("Get Automation Test Names:");
			var testsPlaces = oldTestcasesResults.Select(x => x.TestLocation).ToArray();
			var testClassAttributesRetriever = new TestClassAttributesRetriever();
			m_BuildLogger.Info("Get Tests Attributes:");
			var results = testClassAttributesRetriever.GetTestClassAttributes(
				Path.Combine(m_AutomationRegressionReporterArgs.BinariesRoot, m_AutomationRegressionReporterArgs.TestAssemblie),
				testsPlaces.RemoveEmpties() );
			// Each result is rebuilt with the attributes of every lookup entry whose
			// ExtendedTestName equals its TestLocation, ignoring case. A result with no match gets
			// an empty array.
			var testcasesResults = oldTestcasesResults
				.Select(x => new TestCaseResult(x.SystemId, x.AutomationDeveloper, x.AutomationState,
					x.ImplementationMethond, x.TestLocation, x.LastOutcome, x.LastTestDate, results.Where(r => r.ExtendedTestName.Equals(x.TestLocation, StringComparison.InvariantCultureIgnoreCase)  && !r.ExtendedTestName.IsNullOrEmpty()).SelectMany(t => t.Attributes).ToArray())).ToList();
			foreach (var testCaseResult in testcasesResults)
			{
				m_TestCaseResultDbManager.InsertData(testCaseResult);
			}

			if (m_AutomationRegressionReporterArgs.SummaryCSV)
			{
				m_BuildLogger.Info("Process Reportable Tests:");
				ProcessReportableTests(m_TestCaseResultDbManager.LastChangesRetriver(),
					m_AutomationRegressionReporterArgs.SolutionRoot);
			}
		}

		private void  ProcessReportableTests(List<TestCaseResult> testCaseResult, string solutionRoot)
		{
			// Each step has its own try, so a failed CSV still leads to a publish attempt. Neither
			// failure stops the run, and both are only logged.
			var outputPathFile = Path.Combine(solutionRoot, "Changes.csv");
			try
			{
				m_CsvFileGenerator.GenerateCsvFile(testCaseResult, outputPathFile);
			}
			catch (Exception exp)
			{
				m_BuildLogger.Error("Error creating csv", exp);
			}

			try
			{
				m_CityInteractLogger.PublishArtifacts(outputPathFile);
			}
			catch (Exception exp)
			{
				m_BuildLogger.Error("Error publishing csv to Team City", exp);
			}
			
		}

		/// <summary>
		/// Connects to the collection on every call, so the loop below opens one connection per
		/// test case.
		/// </summary>
		private static WorkItem GetWorkItemDetails(int id)
		{
			var tfs = TfsTeamProjectCollectionFactory.GetTeamProjectCollection(new Uri(HttpTeamTfsTorlatoCollection));
			var wiStore = tfs.GetService<WorkItemStore>();
			return wiStore.GetWorkItem(id);
		}

		/// <summary>
		/// Replaces each case's developer with the Changed by user of the revision that began the
		/// latest unbroken run of UnitTest states. Revisions are walked from last to first,
		/// stopping at the first state that is not UnitTest. For states None, UnitTest, UnitTest,
		/// the walk passes both UnitTest revisions and keeps the earlier one. A case whose last
		/// revision is not UnitTest has no updater and is left out of the result.
		/// </summary>
		private static IList<ITestCaseResult> SearchForLastAutomationStatusUpdater(IList<ITestCaseResult> oldTestcasesResults)
		{
			IList<ITestCaseResult> result = new List<ITestCaseResult>();
			foreach (var testCaseResult in oldTestcasesResults)
			{
				var workItem = GetWorkItemDetails(testCaseResult.SystemId);
				Revision updater = null;
				foreach (Revision revision in workItem.Revisions.Cast<Revision>().Reverse())
				{
					if (Convert.ToString(revision.Fields["Automation State"].Value) != "UnitTest")
						break;
					updater = revision;
				}
				if (updater != null)
					result.Add(new TestCaseResult(testCaseResult.SystemId, updater.Fields["Changed by"].Value.ToString(),
						testCaseResult.AutomationState, testCaseResult.ImplementationMethond, testCaseResult.TestLocation,
						testCaseResult.LastOutcome, testCaseResult.LastTestDate, testCaseResult.StabilizationTags));
			}
			return result;
		}

		private void TestCasesValidation( IEnumerable<ITestCaseResult> testCasesResult)
		{
			foreach (var workItem in testCasesResult)
			{
				if (workItem.ImplementationMethond == "None")
				{
					m_BuildLogger.Info("Test Case: " + workItem.SystemId + " Doesn't have Implementation Method");
				}
				// The query converts fields with Convert.ToString, which turns a missing location
				// into an empty string, so this check catches it.
				if (workItem.TestLocation == "")
				{
					m_BuildLogger.Info("Test Case: " + workItem.SystemId + " Doesn't have Test Location");
				}
				if (!workItem.TestLocation.IsNullOrEmpty() && !Regex.IsMatch(workItem.TestLocation))
				{
					m_BuildLogger.Info("Location of Test Case Number " + workItem.SystemId + " is not valid");
				}
				
			}
		}

		private static IList<ITestCaseResult> GetAllTestCasesFromTeam(string team)
		{
			// Only cases in the given team whose Automation State is UnitTest are read, so that
			// field always has a value for ToString.
			string queryAutomationRegressionItem = "Select [ID], [State], [Title] From WorkItems " +
													"Where [Team] = '"+ team + "' AND [Automation State] = 'UnitTest' Order By [State] Asc, [Changed Date] Desc";
			IList<ITestCaseResult> testCasesResult = new List<ITestCaseResult>();

			List<WorkItem> workItems = m_TfsWorkItemRetriever.QueryTfsWorkItems(queryAutomationRegressionItem);
			foreach (var workItem in workItems)
			{
				// Developer and stabilization tags stay null until later steps fill them. A
				// missing LastTestDate becomes DateTime.MinValue through Convert.ToDateTime.
				testCasesResult.Add(new TestCaseResult(workItem.Id, null, workItem.Fields["Automation State"].Value.ToString(),
					Convert.ToString(workItem.Fields["Implementation Method"].Value), Convert.ToString(workItem.Fields["Test Location"].Value),Convert.ToString(workItem.Fields["LastTestOutcome"].Value), Convert.ToDateTime(workItem.Fields["LastTestDate"].Value), null));
			}
			return testCasesResult;
		}
		private static List<WorkItem> GetNonAutomationRegressionTestCases(List<int> ids)
		{
			// An empty id list returns an empty list, and no query is sent.
			if (!ids.Any())
				return new List<WorkItem>();
			// Ids are joined with commas, so [12, 34] gives in (12,34).
			string queryNonAutomationRegressionItem =
				"Select [ID], [State], [Title] From WorkItems " + "Where [ID] in (" + string.Join(",", ids.ToArray()) + ")" +
				"AND [Team] <> 'Automation Regression'";
			return m_TfsWorkItemRetriever.QueryTfsWorkItems(queryNonAutomationRegressionItem);
		}

		private static void UpdateAllRegressionTestCasesWithTeam(List<WorkItem> workItems)
		{
			// The items come from a query that excludes this team, so each one is opened, given
			// the team and saved.
			foreach (WorkItem workItem in workItems)
			{
				if (Convert.ToString(workItem.Fields["Team"].Value) != "Automation Regression")
					workItem.Open();
				workItem.Fields["Team"].Value = "Automation Regression";
				workItem.Save();
			}
		}

		public string Name
		{
			// Reports the runtime type name.
			get { return GetType().Name; }
		}
	}
}
