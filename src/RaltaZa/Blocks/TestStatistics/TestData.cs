/*
 * Holds one test execution record: build and test identifiers, project and build configuration,
 * result and status text, start and end times, investigator and branch version, with no behaviour
 * of its own.
 */
using System;

namespace RaltaZa.Blocks.TestStatistics
{
    internal class TestData
    { 
        public Int64 Id { get; set; }
        public Int64 BuildId { get; set; } 
        public string TestId { get; set; } 
        public string ProjectId { get; set; } 
        public String Result { get; set; } 
        public String BuildConfigId { get; set; } 
        public DateTime Start { get; set; } 
        public DateTime End { get; set; } 
        public String TestName { get; set; } 
        public String StatusText { get; set; } 
        public String InvestigatorName { get; set; }
        public string BranchVersion { get; set; }
    }
}
