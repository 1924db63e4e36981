using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using RaltaZa.Runners;
using RaltaZa.Runners.AllBugs;
using ValraLor.Infrastructure.Common.CopyFiles;
using Xunit;

namespace RaltaZa.Tests.Runners
{
    public class WorkItemRunnerTests : IDisposable
    {
        private readonly TempFolder m_TfsState = new TempFolder();

        public WorkItemRunnerTests()
        {
            Environment.SetEnvironmentVariable("TFS_STANDIN_ROOT", m_TfsState.Path);
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("TFS_STANDIN_ROOT", null);
            m_TfsState.Dispose();
        }

        [Fact]
        public void AllBugs_ListsTheBugThatBreaksARule_AndMailsItsCreator()
        {
            // Only bug 1 has the bare project as its area, which breaks a rule; bug 2, in a
            // sub-area, passes, so the CSV has one data row.
            WriteBug(1, "ValraLor", "Jane Doe");
            WriteBug(2, @"ValraLor\Web Portal", "John Roe");
            // Only the first creator has an identity with a mail address, so the mail goes to that
            // address.
            m_TfsState.Write("identities.xml", "<Identities><Identity displayName=\"Jane Doe\"><Property name=\"Mail\" value=\"jdoe@localhost\" /></Identity></Identities>");
            var args = new AllBugsArgs { SolutionRoot = m_TfsState.Path, BuildFlavor = BuildFlavor.Debug, SendMail = true };
            string lines;
            // The sink listens before the run starts so the runner's connection is accepted;
            // leaving the using block stops the listener.
            using (var sink = new SmtpSink())
            {
                RunManager.GetRunner(args, typeof(AllBugsRunner)).Execute();
                // Waits up to ten seconds for the session and returns null if none finished.
                lines = sink.Mail();
            }

            // A header line, then one row per rule-breaking bug with its id, creator and error
            // count.
            Assert.Equal(new[] { "WorkItemId,CreatedBy,ErrorCount", "1,Jane Doe,1" }, File.ReadAllLines(Path.Combine(m_TfsState.Path, "AllBugsResults.csv")));
            Assert.Contains("RCPT TO:<jdoe@localhost>", lines);
            // Each broken rule is listed in the mail on its own tab-indented line.
            Assert.Contains("\t'Area Path' should not be 'ValraLor'", lines);
        }

        [Fact]
        public void AllBugs_ListsTheBugOfACreatorWithoutATfsIdentity()
        {
            WriteBug(1, "ValraLor", "Former Worker");
            // No identities exist, yet the bug is still listed; SendMail is false, so no sink is
            // needed.
            m_TfsState.Write("identities.xml", "<Identities />");
            var args = new AllBugsArgs { SolutionRoot = m_TfsState.Path, BuildFlavor = BuildFlavor.Debug, SendMail = false };

            RunManager.GetRunner(args, typeof(AllBugsRunner)).Execute();

            Assert.Equal(new[] { "WorkItemId,CreatedBy,ErrorCount", "1,Former Worker,1" }, File.ReadAllLines(Path.Combine(m_TfsState.Path, "AllBugsResults.csv")));
        }

        [Fact]
        public void BugOpener_CreatesTheBugForTheDirectoryUser_AndAddsTheVersion()
        {
            // An empty global list that the run must fill with exactly one version item.
            m_TfsState.Write("globallists.xml", "<gl:GLOBALLISTS xmlns:gl=\"http://schemas.microsoft.com/VisualStudio/2005/workitemtracking/globallists\"><GLOBALLIST name=\"ValralorVersions\" /></gl:GLOBALLISTS>");
            m_TfsState.Write("wit/ValraLor/WorkItemTypes/Bug.xml", "<WORKITEMTYPE name=\"Bug\"><FIELDS><FIELD name=\"Type\" /><FIELD name=\"Stability\" /><FIELD name=\"Version\" /><FIELD name=\"Automatic Task\" />" +
                "<FIELD name=\"Effort - Microsoft Visual Studio Scrum 2_2\" /><FIELD name=\"Priority\" /><FIELD name=\"Tags (QS_Tags)\" /></FIELDS></WORKITEMTYPE>");

            // Default args: every value asserted below comes from the runner itself.
            RunManager.GetRunner(new BugOpenerArgs(), typeof(BugOpenerRunner)).Execute();

            // The created bug is work item 1; its fields are mapped by name to value, and
            // ToDictionary throws if a name appears twice.
            var fields = XDocument.Load(Path.Combine(m_TfsState.Path, "workitems", "1.xml")).Descendants("Field").ToDictionary(f => (string)f.Attribute("name"), f => f.Value);
            Assert.Equal("testing", fields["Title"]);
            // The assignee must be written last name first, separated by a comma.
            Assert.Equal("Doe, Jane", fields["Assigned To"]);
            Assert.Equal(@"ValraLor\Release 7.0\New", fields["Iteration Path"]);
            Assert.Equal("7.0.0.0407", (string)XDocument.Load(Path.Combine(m_TfsState.Path, "globallists.xml")).Descendants("LISTITEM").Single().Attribute("value"));
        }

        private void WriteBug(int id, string area, string createdBy)
        {
            // The link id is 3 - id, so bug 1 links to 2 and bug 2 to 1; Created Date is the
            // current time in sortable "s" format.
            m_TfsState.Write("workitems/" + id + ".xml", "<WorkItem project=\"ValraLor\" type=\"Bug\"><Revision>" +
                string.Concat(new Dictionary<string, string>
                {
                    { "Title", "Bug " + id }, { "State", "New" }, { "Work Item Type", "Bug" }, { "Area Path", area }, { "Iteration Path", @"ValraLor\Release 7.0" },
                    { "Created By", createdBy }, { "Created Date", DateTime.Now.ToString("s") }, { "Assigned To", "Ann" }, { "Priority", "2" }, { "Team", "Red" }
                }.Select(f => string.Format("<Field name=\"{0}\">{1}</Field>", f.Key, f.Value))) +
                "</Revision><Link relatedId=\"" + (3 - id) + "\" /></WorkItem>");
        }
    }
}
