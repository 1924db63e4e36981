-- PvReportingDB database: the work items of a stored TFS query that PvReport writes (WorkItemResultDbManager); /DbTable names the table.
CREATE TABLE AllBugsLife (
    Id INT NOT NULL,
    Priority INT NULL,
    InsertDate DATETIME NOT NULL,
    AssignedTo NVARCHAR(256) NULL,
    Team NVARCHAR(256) NULL,
    State NVARCHAR(50) NULL,
    CreateDate DATETIME NULL,
    ResolvedDate DATETIME NULL
);
