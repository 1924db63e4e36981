/*
 * Drives the TFS-facing classes against state held as XML and plain files in a temporary folder:
 * the check-in block, get, the work item store, the test management updaters and the build
 * definition. The constructor publishes that folder in the environment variable TFS_STANDIN_ROOT,
 * and Dispose clears it, so each test gets its own folder. Each test seeds files, runs the code
 * and then checks the files left behind. The seeded files include workspaces.xml,
 * vc/<project>/..., wit/<project>/WorkItemTypes/<type>.xml, workitems/<id>.xml, tcm/<project>.xml
 * and build.xml.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Microsoft.TeamFoundation.TestManagement.Client;
using RaltaZa.Blocks.Tests.Mtm;
using RaltaZa.Blocks.TfsCheckIn;
using RaltaZa.Blocks.TFS;
using RaltaZa.Helpers.TeamFoundation;
using RaltaZa.Logging;
using RaltaZa.Runners;
using Xunit;

namespace RaltaZa.Tests.Helpers
{
    public class TeamFoundationHelperTests : IDisposable
    {
        /// <summary>
        /// A Bug type whose Stability field allows only Stable and Unstable, which the
        /// failing-create test relies on.
        /// </summary>
        private const string BugType = @"<WORKITEMTYPE name=""Bug""><FIELDS>
  <FIELD name=""Type"" /><FIELD name=""Version"" /><FIELD name=""Automatic Task"" /><FIELD name=""Effort - Microsoft Visual Studio Scrum 2_2"" />
  <FIELD name=""Stability""><ALLOWEDVALUES><LISTITEM value=""Stable"" /><LISTITEM value=""Unstable"" /></ALLOWEDVALUES></FIELD>
</FIELDS></WORKITEMTYPE>";

        /// <summary>
        /// xUnit builds a new instance, and so a new folder, for each test and calls Dispose after
        /// it.
        /// </summary>
        private readonly TempFolder m_TfsState = new TempFolder();

        public TeamFoundationHelperTests()
        {
            // The variable is process-wide; AssemblyInfo turns off test parallelization, so
            // classes that also set it, such as MsTestSolution, never run at the same time as
            // these tests.
            Environment.SetEnvironmentVariable("TFS_STANDIN_ROOT", m_TfsState.Path);
        }

        public void Dispose()
        {
            // Cleared before the folder is deleted, so no later code sees a path to a folder that
            // is gone.
            Environment.SetEnvironmentVariable("TFS_STANDIN_ROOT", null);
            m_TfsState.Dispose();
        }

        [Fact]
        public void TfsCheckInBlock_ChecksInTheNewVersionOfAMappedFolder()
        {
            var local = MapRelease();
            // The server copy (vc/Proj/Release) and the local copy (ws/Release) start out
            // identical.
            foreach (var folder in new[] { "vc/Proj/Release", "ws/Release" })
            {
                m_TfsState.Write(folder + "/a.txt", "old a");
                m_TfsState.Write(folder + "/b.txt", "old b");
            }
            // The new version changes a, drops b and adds c.
            m_TfsState.Write("new/a.txt", "new a");
            m_TfsState.Write("new/c.txt", "c");
            var retriever = new TeamFoundationWorkspaceRetriever();
            var wrapper = new TeamFoundationWrapper(new TeamFoundationCheckin(retriever), new TeamFoundationCheckout(retriever),
                new TeamFoundationGet(retriever), new TeamFoundationUndo(retriever), new TeamFoundationExtras(), retriever);

            // Compares the new folder with the mapped local folder and checks in the differences.
            new TfsCheckInBlock(wrapper, retriever).CheckFilesForChange(Path.Combine(m_TfsState.Path, "new"), local);

            var server = Path.Combine(m_TfsState.Path, "vc", "Proj", "Release");
            // On the server side b is gone, c has been added and a holds the new text.
            Assert.Equal(new[] { "a.txt", "c.txt" }, Directory.GetFiles(server).Select(Path.GetFileName).OrderBy(n => n));
            Assert.Equal("new a", File.ReadAllText(Path.Combine(server, "a.txt")));
            // One changeset for each kind of change, in the order add, remove, change.
            Assert.Equal(new[] { "Added new files", "Files were removed from the last version", "Changed files" },
                XDocument.Load(Path.Combine(m_TfsState.Path, "changesets.xml")).Root.Elements().Select(c => (string)c.Attribute("comment")));
            // No pending changes remain in the workspace once all three are checked in.
            Assert.Empty(wrapper.GetStatus(local));
        }

        [Fact]
        public void TfsCheckInBlock_AddsTheFirstVersionToTheEmptyMappedFolder_ThenKeepsTheBytesOfTheChangedArchive()
        {
            var local = MapRelease();
            // The local folder exists but is empty, and the server path holds no files yet.
            Directory.CreateDirectory(local);
            m_TfsState.Write("v1/lib.zip", "PK");
            // Binary content; the byte comparison below fails if the check-in passes it through
            // any conversion that alters bytes.
            var archive = new byte[] { 0x50, 0x4B, 0x03, 0x04, 0xC8, 0x00, 0xFF };
            // Writing empty text creates the file and its folders and returns the path; the bytes
            // then replace the content.
            File.WriteAllBytes(m_TfsState.Write("v2/lib.zip", ""), archive);
            var retriever = new TeamFoundationWorkspaceRetriever();
            var block = new TfsCheckInBlock(new TeamFoundationWrapper(new TeamFoundationCheckin(retriever), new TeamFoundationCheckout(retriever),
                new TeamFoundationGet(retriever), new TeamFoundationUndo(retriever), new TeamFoundationExtras(), retriever), retriever);

            // The first call adds the v1 file ("First time add"); the second replaces it with v2
            // ("Changed files").
            block.CheckFilesForChange(Path.Combine(m_TfsState.Path, "v1"), local);
            block.CheckFilesForChange(Path.Combine(m_TfsState.Path, "v2"), local);

            Assert.Equal(archive, File.ReadAllBytes(Path.Combine(m_TfsState.Path, "vc", "Proj", "Release", "lib.zip")));
            Assert.Equal(new[] { "First time add", "Changed files" },
                XDocument.Load(Path.Combine(m_TfsState.Path, "changesets.xml")).Root.Elements().Select(c => (string)c.Attribute("comment")));
        }

        [Fact]
        public void TeamFoundationGet_FetchesTheLatestVersionOfTheFile()
        {
            // The server holds "server" and the mapped local copy holds "old"; Get must bring the
            // local file to the server's text.
            MapRelease();
            m_TfsState.Write("vc/Proj/Release/out.html", "server");
            var file = m_TfsState.Write("ws/Release/out.html", "old");

            new TeamFoundationGet(new TeamFoundationWorkspaceRetriever()).Get(new[] { file });

            Assert.Equal("server", File.ReadAllText(file));
        }

        [Fact]
        public void CreatedBug_IsFoundByTheBugsQuery()
        {
            m_TfsState.Write("wit/Proj/WorkItemTypes/Bug.xml", BugType);
            // The attached file keeps its name under the new work item's folder, as the last
            // assertion expects.
            var attachment = m_TfsState.Write("crash.log", "stack");

            // Creates a Bug titled "Crash" in Proj with the log attached and returns its id.
            var id = new TeamFoundationWorkItemsStoreFactory().GetWorkItemStoreWrapper().CreateWorkItem(
                "Proj", "Bug", "Crash", "on start", "me", "Bug", "Stable", "1.0", "Proj", "Proj", attachments: new[] { attachment });
            var bugs = new TeamFoundationWorkItemsRetriever(new QueryWorkItem()).GetAllBugs();

            // The query must return exactly the one bug just created.
            Assert.Equal(new[] { id }, bugs.Select(b => b.Id));
            Assert.Equal("Crash", bugs[0].Title);
            Assert.Equal("stack", File.ReadAllText(Path.Combine(m_TfsState.Path, "workitems", id.ToString(), "crash.log")));
        }

        [Fact]
        public void CreateWorkItem_WithAValueOutsideTheAllowedValues_Fails()
        {
            m_TfsState.Write("wit/Proj/WorkItemTypes/Bug.xml", BugType);

            // "Sometimes" is outside the Stability list, so creation throws a plain Exception
            // whose message names the field and its allowed values.
            var exception = Assert.Throws<Exception>(() => new TeamFoundationWorkItemsStoreFactory().GetWorkItemStoreWrapper().CreateWorkItem(
                "Proj", "Bug", "Crash", "on start", "me", "Bug", "Sometimes", "1.0", "Proj", "Proj"));

            Assert.Contains("Field Stability is InvalidListValue Allowed values: Stable, Unstable", exception.Message);
            // The failed create leaves no workitems folder, so nothing was saved.
            Assert.False(Directory.Exists(Path.Combine(m_TfsState.Path, "workitems")));
        }

        /// <summary>
        /// The branch name serves as both the plan name and the root suite title, once as a plain
        /// word and once with a space and a dot.
        /// </summary>
        [Theory]
        [InlineData("Trunk")]
        [InlineData("Release 7.0")]
        public void MtmCustomFieldsUpdater_CopiesTheLastResultOfTheBranchPlanToTheTestCase(string branchName)
        {
            // The Test Case type declares exactly the three fields the updater is expected to
            // write.
            m_TfsState.Write("wit/Valralor/WorkItemTypes/Test Case.xml",
                "<WORKITEMTYPE name=\"Test Case\"><FIELDS><FIELD name=\"LastTestDate\" /><FIELD name=\"LastTestOutcome\" /><FIELD name=\"QS.LastTestExecutedBy\" /></FIELDS></WORKITEMTYPE>");
            m_TfsState.Write("workitems/7.xml", "<WorkItem project=\"Valralor\" type=\"Test Case\"><Revision><Field name=\"Title\">Login</Field></Revision></WorkItem>");
            // The plan is named after the branch, and its root suite holds test case 7 through
            // test point 1. Run 1 holds a completed, failed result for that point, run by ann.
            m_TfsState.Write("tcm/Valralor.xml", "<TestManagement><TestPlan PlanId=\"1\" PlanName=\"" + branchName + "\" RootSuiteId=\"1\" />" +
                "<TestSuite SuiteId=\"1\" PlanId=\"1\" ParentId=\"0\" Title=\"" + branchName + "\"><Entry TestCaseId=\"7\" /></TestSuite>" +
                "<TestPoint PointId=\"1\" PlanId=\"1\" SuiteId=\"1\" TestCaseId=\"7\" ConfigurationId=\"0\" />" +
                "<TestRun RunId=\"1\" PlanId=\"1\" Title=\"Login\"><TestResult TestPointId=\"1\" TestCaseId=\"7\" State=\"Completed\" Outcome=\"Failed\" RunBy=\"ann\" LastUpdated=\"2026-12-01T10:00:00\" /></TestRun></TestManagement>");

            new MtmCustomFieldsUpdater(new RaltaZaLogger(false, BuildVerbosity.Normal)).UpdateTestOutcome(branchName);

            // Reads the fields of the last Revision element of work item 7, where the updated
            // values are expected.
            var fields = XDocument.Load(Path.Combine(m_TfsState.Path, "workitems", "7.xml")).Root.Elements("Revision").Last().Elements("Field")
                .ToDictionary(f => (string)f.Attribute("name"), f => f.Value);
            Assert.Equal("Failed", fields["LastTestOutcome"]);
            Assert.Equal("ann", fields["QS.LastTestExecutedBy"]);
            // Only the prefix is compared, so the stored date may carry more after the seconds.
            Assert.StartsWith("2026-12-01T10:00:00", fields["LastTestDate"]);
        }

        [Fact]
        public void MtmServiceManager_RecordsTheResultOfATestCaseInASuiteUnderThePlan()
        {
            m_TfsState.Write("wit/ValraLor/WorkItemTypes/Test Case.xml", "<WORKITEMTYPE name=\"Test Case\"><FIELDS><FIELD name=\"QS.TestLocation\" /></FIELDS></WORKITEMTYPE>");
            // Work item 7 carries QS.TestLocation "LoginTests.Logs", the same string UpdateMtm is
            // called with below.
            m_TfsState.Write("workitems/7.xml", "<WorkItem project=\"ValraLor\" type=\"Test Case\"><Revision><Field name=\"Title\">Login</Field><Field name=\"QS.TestLocation\">LoginTests.Logs</Field></Revision></WorkItem>");
            // Plan Main has root suite 1, which holds suite 2, which holds test case 7 with test
            // point 1; no test run exists yet.
            m_TfsState.Write("tcm/ValraLor.xml", "<TestManagement><TestPlan PlanId=\"1\" PlanName=\"Main\" RootSuiteId=\"1\" />" +
                "<TestSuite SuiteId=\"1\" PlanId=\"1\" ParentId=\"0\" Title=\"Main\"><Entry SuiteId=\"2\" /></TestSuite>" +
                "<TestSuite SuiteId=\"2\" PlanId=\"1\" ParentId=\"1\" Title=\"Portal\"><Entry TestCaseId=\"7\" /></TestSuite>" +
                "<TestPoint PointId=\"1\" PlanId=\"1\" SuiteId=\"2\" TestCaseId=\"7\" ConfigurationId=\"0\" /></TestManagement>");
            var report = new MtmUpdateReport();

            // UpdateMtm is given the test location, not an id, so the test passes only if that
            // location leads to test case 7 through the field above.
            new MtmServiceManager("Main", new RaltaZaLogger(false, BuildVerbosity.Normal)).UpdateMtm("LoginTests.Logs", TestOutcome.Passed, report);

            // An empty MissingLocations means the location was matched to a test case.
            Assert.Empty(report.MissingLocations);
            // A completed, passed result for test case 7 is expected in the test management file.
            Assert.Contains("TestCaseId=\"7\" State=\"Completed\" Outcome=\"Passed\"", File.ReadAllText(Path.Combine(m_TfsState.Path, "tcm", "ValraLor.xml")));
        }

        [Fact]
        public void BuildDefinition_WithoutTheDefaultDefinition_CreatesItOnAFakeControllerOfASavedHost()
        {
            // Only a process template for Valralor exists; there is no definition, controller or
            // service host.
            m_TfsState.Write("build.xml", "<Builds><ProcessTemplate teamProject=\"Valralor\" type=\"Upgrade\" serverPath=\"$/Valralor/Upgrade.xaml\" /></Builds>");

            new BuildDefinition().CreateManualBuild("1.0.7");

            // CreateManualBuild must add a definition holding a build numbered 1.0.7, plus a
            // controller and a service host, both named fake.
            var builds = XDocument.Load(Path.Combine(m_TfsState.Path, "build.xml")).Root;
            Assert.Equal("1.0.7", (string)builds.Element("Definition").Element("Build").Attribute("number"));
            Assert.Equal("fake", (string)builds.Element("Definition").Attribute("controller"));
            Assert.Equal("fake", (string)builds.Element("Controller").Attribute("serviceHost"));
            Assert.Equal("fake", (string)builds.Element("ServiceHost").Attribute("name"));
        }

        /// <summary>
        /// Writes a single workspace "ws" that maps $/Proj/Release to ws/Release under the state
        /// folder and returns that local path; the local folder itself is not created here.
        /// </summary>
        private string MapRelease()
        {
            var local = Path.Combine(m_TfsState.Path, "ws", "Release");
            m_TfsState.Write("workspaces.xml", "<Workspaces><Workspace name=\"ws\"><Mapping serverItem=\"$/Proj/Release\" localItem=\"" + local + "\" /></Workspace></Workspaces>");
            return local;
        }
    }
}
