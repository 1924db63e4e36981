-- MTM database: the .trx results (compressed) that MtmResultsDb stores per build configuration, version and TFS root.
CREATE TABLE TrxData (
    BuildConfigurationId NVARCHAR(256) NOT NULL,
    Version NVARCHAR(50) NOT NULL,
    TfsRoot NVARCHAR(400) NOT NULL,
    Data IMAGE NULL,
    UpdateDate BIGINT NOT NULL,
    AgentName NVARCHAR(256) NULL,
    UserName NVARCHAR(256) NULL
);
