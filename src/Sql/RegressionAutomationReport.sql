-- RegressionAutomationReport database: one row per automated regression test case (RegressionSummryData), written by
-- AutomationRegressionReporterRunner (TestCaseResultDbManager); the rows inserted in the last day make its Changes.csv.
CREATE TABLE RegressionSummryData (
    Id INT NOT NULL PRIMARY KEY,
    AutomationDeveloper NVARCHAR(256) NULL,
    AutomationState NVARCHAR(50) NULL,
    ImplementationMethond NVARCHAR(50) NULL,
    TestLocation NVARCHAR(1000) NULL,
    LastOutcome NVARCHAR(50) NULL,
    LastTestDate DATETIME NULL,
    Tags NVARCHAR(MAX) NULL,
    InsertTime DATETIME NOT NULL
);
