-- TeamCityStatistics database: TeamCity test results (TestData), the tests of the test assemblies (TestInfo) and the MTM test cases
-- (MtmTestCaseInfo) per branch, the view TestInformation the statistics mail reads (each test of the branch's latest run with the test case whose
-- Test Location, Class.Method, ends its full name, and with its latest TeamCity result, the TestData row whose TestName ends the same way)
-- and the mail's figures per run (ReportableStatistics; the view keeps the last two runs of a version).
CREATE TABLE TestData (
    Id INT IDENTITY(1,1) PRIMARY KEY,
    BuildId BIGINT NOT NULL,
    TestId NVARCHAR(256) NOT NULL,
    ProjectId NVARCHAR(256) NULL,
    Result NVARCHAR(50) NULL,
    BuildConfigId NVARCHAR(256) NULL,
    Start DATETIME NULL,
    [End] DATETIME NULL,
    TestName NVARCHAR(1000) NULL,
    StatusText NVARCHAR(MAX) NULL,
    InvestigatorName NVARCHAR(256) NULL,
    BranchVersion NVARCHAR(50) NULL,
    CONSTRAINT UQ_TestIdBuildId UNIQUE (TestId, BuildId)
);
CREATE TABLE TestInfo (
    Id INT IDENTITY(1,1) PRIMARY KEY,
    TestClass NVARCHAR(256) NULL,
    TestName NVARCHAR(256) NULL,
    IsWeb BIT NOT NULL,
    IsIntegration BIT NOT NULL,
    IsStabilization BIT NOT NULL,
    IsIgnored BIT NOT NULL,
    IsSmoke BIT NOT NULL,
    IsTryout BIT NOT NULL,
    IsReservoir BIT NOT NULL,
    IsSanity BIT NOT NULL,
    InsertionDate DATETIME NOT NULL,
    Branch NVARCHAR(50) NULL
);
CREATE TABLE MtmTestCaseInfo (
    Id INT IDENTITY(1,1) PRIMARY KEY,
    WorkItemId BIGINT NOT NULL,
    Title NVARCHAR(1000) NULL,
    LastTestOutcome NVARCHAR(50) NULL,
    TestLocation NVARCHAR(1000) NULL,
    Branch NVARCHAR(50) NULL,
    LastTestDate DATETIME NULL,
    InsertionDate DATETIME NOT NULL
);
CREATE VIEW TestInformation AS
SELECT t.TestClass, t.TestName, CONCAT(t.TestClass, '.', t.TestName) AS FullTestName, t.IsWeb, t.IsIntegration, t.IsStabilization, t.IsSmoke,
       t.IsSanity, t.IsTryout, t.IsIgnored, t.IsReservoir, m.WorkItemId, m.Title, m.LastTestOutcome, m.TestLocation, t.Branch, m.LastTestDate, t.InsertionDate,
       d.Result, d.StatusText, d.InvestigatorName, d.BuildId, d.TestId, d.ProjectId, d.BuildConfigId, d.TestName AS FullyQualifiedName, d.Start AS StartTime, d.[End] AS EndTime
FROM TestInfo t LEFT JOIN MtmTestCaseInfo m ON m.Branch = t.Branch AND CONCAT(t.TestClass, '.', t.TestName) LIKE CONCAT('%', m.TestLocation)
LEFT JOIN TestData d ON d.TestName LIKE CONCAT('%', t.TestClass, '.', t.TestName) AND NOT EXISTS (SELECT 1 FROM TestData n
    WHERE n.TestName LIKE CONCAT('%', t.TestClass, '.', t.TestName) AND (n.Start > d.Start OR (n.Start = d.Start AND n.Id > d.Id)))
WHERE t.InsertionDate = (SELECT MAX(i.InsertionDate) FROM TestInfo i WHERE i.Branch = t.Branch);
CREATE TABLE ReportableStatistics (
    Id INT IDENTITY(1,1) PRIMARY KEY,
    Name NVARCHAR(256) NOT NULL,
    Date DATETIME NOT NULL,
    Value BIGINT NOT NULL,
    Version NVARCHAR(50) NULL
);
CREATE VIEW ReportableStatisticsLastTwoDays AS
SELECT r.Name, r.Date, r.Value, r.Version FROM ReportableStatistics r
WHERE (SELECT COUNT(DISTINCT d.Date) FROM ReportableStatistics d WHERE d.Version = r.Version AND d.Date > r.Date) < 2;
