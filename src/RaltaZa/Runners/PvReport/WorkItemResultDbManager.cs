/*
 * Writes a snapshot of one TFS work item as a new row in a caller-named table of the database
 * configured as PvReportingDB. OpenConnection supplies an open connection for each insert.
 * InsertData maps the item's id, priority, team, assignee, state and dates to parameters and
 * stamps the row with the local time of insertion.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using Microsoft.TeamFoundation.WorkItemTracking.Client;

namespace RaltaZa.Runners.PvReport
{
    public class WorkItemResultDbManager : IWorkItemResultDbManager
    {
        private static SqlConnection OpenConnection()
        {
            var cs = System.Configuration.ConfigurationManager.ConnectionStrings["PvReportingDB"].ConnectionString;
            var connection = new SqlConnection(cs);
            try
            {
                connection.Open();
            }
            catch (Exception ex)
            {
                // The rethrown exception names the server from the connection string and keeps the
                // original as its inner exception.
                throw new Exception(string.Format("Error opening connection [{0}]: {1}", connection.DataSource, ex.Message), ex);
            }
            return connection;
        }
        public void InsertData(WorkItem workItem, string tableName)
        {
            // tableName is spliced into the SQL text as is, so it must be a valid table name; the
            // values go through parameters.
            string sqlString = "BEGIN " +
                               "INSERT INTO " + tableName + "(Id, Priority, InsertDate, AssignedTo, Team, State, CreateDate, ResolvedDate) " +
                               "VALUES (@Id, @Priority, @InsertDate, @AssignedTo, @Team, @State, @CreateDate, @ResolvedDate)" +
                               "END";

            using (var connection = OpenConnection())
            {
                var command = new SqlCommand(sqlString, connection);
                command.Parameters.Add("Id", SqlDbType.Int).Value = workItem.Id;
                // Fields that may be empty on the work item are sent as DBNull, which gives SQL
                // NULL; Id, State and CreatedDate are sent without that fallback.
                command.Parameters.Add("Priority", SqlDbType.Int).Value = workItem.Fields["Priority"].Value ?? DBNull.Value;
                command.Parameters.Add("Team", SqlDbType.NVarChar).Value = workItem.Fields["Team"].Value ?? DBNull.Value;
                command.Parameters.Add("AssignedTo", SqlDbType.NVarChar).Value = workItem.Fields["Assigned To"].Value ?? DBNull.Value;
                command.Parameters.Add("State", SqlDbType.NVarChar).Value = workItem.State;
                command.Parameters.Add("InsertDate", SqlDbType.DateTime).Value = DateTime.Now;
                command.Parameters.Add("CreateDate", SqlDbType.DateTime).Value = workItem.CreatedDate;
                command.Parameters.Add("ResolvedDate", SqlDbType.DateTime).Value = workItem.Fields["Resolved Date"].Value ?? DBNull.Value;
                command.ExecuteNonQuery();
            }
        }
    }
}
