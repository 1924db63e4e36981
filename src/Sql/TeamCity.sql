-- TeamCity database: one row per user result of the permission tests (PermissionTestResultToDatabaseSaver).
CREATE TABLE PermissionsAutomation (
    ScenarioName NVARCHAR(256) NOT NULL,
    UserType NVARCHAR(256) NOT NULL,
    TestResult NVARCHAR(50) NOT NULL,
    Error NVARCHAR(MAX) NULL,
    ChangeSetNumber NVARCHAR(50) NULL,
    Duration_ms NVARCHAR(50) NULL
);
