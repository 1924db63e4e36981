/*
 * Handle takes one test result's fields, including investigator, status, build and project ids and
 * the start and finish dates; HandleInfo takes any object and a table name; DeleteTableContent
 * takes an optional where statement.
 */
using System;

namespace RaltaZa.Blocks.TestStatistics
{
    public interface IInsertTestResultsToStatsDbBlock
    {
        void Handle(string investigatorName, string testId, string status, string testName, string buildConfigId, long buildId,
            string projectId, DateTime finishDate, DateTime startDate, string statusText, string buildHref, string branchVersion);
        void HandleInfo(object obj, string tableName);
        void DeleteTableContent(string tableName, string whereStatement = null);
    }
}
