/*
 * Counts the supplied tests into fifteen named totals, stores them as rows stamped with one
 * timestamp and the version, reads back the last two days of stored totals for that version and
 * renders them as an HTML table of yesterday against today for an email. Init supplies the tests
 * and the version and must run before GenerateMailReport, which counts, inserts, queries and
 * renders in that order. SummaryStatisticsItem carries one name with its two values for the table,
 * and ReportableStatisticsItem is the row both written to and read from the statistics database.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValraLor.Infrastructure.Common.FileSystem;  
using RaltaZa.Blocks.Tests;
using RaltaZa.Helpers;  
using ValraLor.Infrastructure.Common.Helpers;
namespace RaltaZa.Blocks.TestStatistics
{
    public class ReportableTestCasesStatistics : IReportableTestCasesStatistics
    {
        private readonly IFileSystem m_FileSystem;
        /// <summary>
        /// Taken once at construction, so every item this instance creates carries the same Date,
        /// however long the run takes.
        /// </summary>
        private readonly DateTime m_now;
        /// <summary>
        /// Filled by GetTestsStatisticsData and never cleared, so a second GenerateMailReport call
        /// on the same instance appends another fifteen items and inserts all of them again.
        /// </summary>
        private readonly List<ReportableStatisticsItem> m_reportableStatisticsItems;
        private List<TestInformation> m_allTestsInformation;
        private string m_version;
        private readonly IInsertTestResultsToStatsDbBlock m_insertTestResultsToStatsDbBlock;
        private readonly IDatabasePocoHelper m_DatabasePocoHelper;

        public ReportableTestCasesStatistics(IInsertTestResultsToStatsDbBlock insertTestResultsToStatsDbBlock, IDatabasePocoHelper databasePocoHelper, IFileSystem fileSystem)
        {
            m_FileSystem = fileSystem;
            m_version = null;
            m_insertTestResultsToStatsDbBlock = insertTestResultsToStatsDbBlock;
            m_DatabasePocoHelper = databasePocoHelper;
            m_reportableStatisticsItems = new List<ReportableStatisticsItem>();
            m_now = DateTime.Now;
        }

        /// <summary>
        /// Stores the tests and version used by every later step; without this call
        /// m_allTestsInformation is null and counting throws, and items get a null Version.
        /// </summary>
        public void Init(List<TestInformation> testInformations, string version)
        {
            m_allTestsInformation = testInformations;
            m_version = version;
        }

        /// <summary>
        /// Read from the application config entry named TeamCityStatistics once, when the type is
        /// first used, so that entry must exist before any instance can work.
        /// </summary>
        private static readonly string ConnectionString =
System.Configuration.ConfigurationManager.ConnectionStrings["TeamCityStatistics"].ConnectionString;

        /// <summary>
        /// Inserting before querying lets the read-back include the totals just computed as today's
        /// values; the returned string is the filled template.
        /// </summary>
        public string GenerateMailReport()
        {
            GetTestsStatisticsData();

            InsertToStatisticsDatabase();

            return GenerateHtmlEmailBody(GetStatisticsItemsFromDatabase());
        }

        /// <summary>
        /// A test counts as linked when WorkItemId is non-zero and as unlinked when it is zero. The
        /// counts overlap rather than split the tests: a test that is both ignored and in
        /// stabilization appears in both counts, and reservoir tests still count as valid.
        /// </summary>
        private void GetTestsStatisticsData()
        {
            CreateReportableStatisticsItem(m_allTestsInformation.Count(),
                                           "All Test Cases");
            CreateReportableStatisticsItem(m_allTestsInformation.Count(x => x.WorkItemId != 0),
                                           "All MTM Test Cases");
            CreateReportableStatisticsItem(
                m_allTestsInformation.Count(x => x.WorkItemId != 0 && !x.IsIgnored && !x.IsStabilization),
                "All MTM Valid Test Cases");
            CreateReportableStatisticsItem(m_allTestsInformation.Count(x => x.WorkItemId != 0 && x.LastTestOutcome== "Passed"),
                                           "Passed MTM Test Cases");
            CreateReportableStatisticsItem(m_allTestsInformation.Count(x => x.WorkItemId != 0 && x.LastTestOutcome == "Failed"),
                                           "Failed MTM Test Cases");
            CreateReportableStatisticsItem(m_allTestsInformation.Count(x => x.WorkItemId != 0 && x.IsIgnored),
                                           "Ignored MTM Test Cases");
            CreateReportableStatisticsItem(m_allTestsInformation.Count(x => x.WorkItemId != 0 && x.IsStabilization),
                               "Stabilization MTM Test Cases");
            CreateReportableStatisticsItem(m_allTestsInformation.Count(x => x.WorkItemId != 0 && x.IsReservoir),
                   "Reservoir MTM Test Cases");
            CreateReportableStatisticsItem(m_allTestsInformation.Count(x => x.WorkItemId == 0),
                                           "All UNLINKED Test Cases");
            CreateReportableStatisticsItem(m_allTestsInformation.Count(x => x.WorkItemId == 0 && !x.IsIgnored && !x.IsStabilization),
                               "All UNLINKED Valid Test Cases");
            // Unlinked outcomes come from Result with SUCCESS and FAILURE, while linked ones use
            // LastTestOutcome with Passed and Failed; a test with any other value is in neither
            // count.
            CreateReportableStatisticsItem(m_allTestsInformation.Count(x => x.WorkItemId == 0 && x.Result == "SUCCESS"),
                                           "Passed UNLINKED Test Cases (From TeamCity Data)");
            CreateReportableStatisticsItem(m_allTestsInformation.Count(x => x.WorkItemId == 0 && x.Result=="FAILURE"),
                                           "Failed UNLINKED Test Cases (From TeamCity Data)");
            CreateReportableStatisticsItem(m_allTestsInformation.Count(x => x.WorkItemId == 0 && x.IsIgnored),
                                           "Ignored UNLINKED Test Cases");
            CreateReportableStatisticsItem(m_allTestsInformation.Count(x => x.WorkItemId == 0 && x.IsStabilization),
                                           "Stabilization UNLINKED Test Cases");
            CreateReportableStatisticsItem(m_allTestsInformation.Count(x => x.WorkItemId == 0 && x.IsReservoir),
                                           "Reservoir UNLINKED Test Cases");
        }

        private void InsertToStatisticsDatabase()
        {
            foreach (var statisticsItem in m_reportableStatisticsItems)
            {
                m_insertTestResultsToStatsDbBlock.HandleInfo(statisticsItem, "ReportableStatistics");
            }
        }

        private string GenerateHtmlEmailBody(List<SummaryStatisticsItem> items)
        {
            // The template path is relative, and the template must contain the {{{TableContent}}}
            // placeholder that is replaced at the end.
            var html = m_FileSystem.ReadAllText(System.IO.Path.Combine("Blocks", "TestStatistics", "EmailTemplate.html"));

            var emailTable = "";
            var props = items.First().GetType().GetProperties().OrderBy(x => x.Name);
            emailTable += "<tr><td>Name</td><td>Yesterday</td><td>Today</td></tr>";
            foreach (var item in items)
            {
                // Exactly one of the three comparisons holds, so each item adds one row; a changed
                // value gets a gold cell with the signed difference, e.g. Yestrday 10 and Today 7
                // render as 7(-3), and 10 to 14 as 14(+4).
                if (item.Today == item.Yestrday)
                    emailTable += "<tr><td>" + item.Name + "</td><td>" + item.Yestrday + "</td><td>" + item.Today + "</td></tr>";
                if (item.Today > item.Yestrday)
                    emailTable += "<tr><td>" + item.Name + "</td><td>" + item.Yestrday + "</td><td bgcolor=\"#ffd700\">" + item.Today + "(+" + (item.Today - item.Yestrday) + ")</td></tr>";
                if (item.Today < item.Yestrday)
                    emailTable += "<tr><td>" + item.Name + "</td><td>" + item.Yestrday + "</td><td bgcolor=\"#ffd700\">" + item.Today + "(-" + (item.Yestrday - item.Today) + ")</td></tr>";
            }

            return html.Replace("{{{TableContent}}}", emailTable);
        }

        private List<SummaryStatisticsItem> GetStatisticsItemsFromDatabase()
        {
            // Single quotes in the version are doubled so it stays one SQL string literal; a null
            // version becomes Version = '' in the query.
            var query = $"SELECT *  FROM ReportableStatisticsLastTwoDays WHERE Version = '{m_version?.Replace("'", "''")}'";
            var rows = m_DatabasePocoHelper.Query<ReportableStatisticsItem>(ConnectionString, query, null, 300).ToList();
            var sortedRows = rows.OrderByDescending(o => o.Date);
            var groupedData = sortedRows.GroupBy(x => x.Name);
            var summaryItems = new List<SummaryStatisticsItem>();
            foreach (var group in groupedData)
                summaryItems.Add(new SummaryStatisticsItem() { Name = group.Key, Today = group.First().Value, Yestrday = group.Last().Value });

            return summaryItems;
        }

        /// <summary>
        /// Each item records the shared timestamp and the current version with the count; the int
        /// from Count is widened to long here.
        /// </summary>
        private  void CreateReportableStatisticsItem(long value, string name)
        {
            m_reportableStatisticsItems.Add(new ReportableStatisticsItem()
            {
                Name = name,
                Date = m_now,
                Value = value,
                Version = m_version
            });
        }
    }

    public class SummaryStatisticsItem
    {
        public string Name { get; set; }
        public long Today { get; set; }
        public long Yestrday { get; set; }
    }

    public class ReportableStatisticsItem
    {
        public string Name { get; set; }
        public DateTime Date { get; set; }
        public long Value { get; set; }
        public string Version { get; set; }
    }
}
