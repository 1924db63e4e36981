/*
 * Reads test names, or fuller TestInfo records, from the assembly at the given path.
 */
using System.Collections.Generic;
using RaltaZa.Blocks.TestStatistics;

namespace RaltaZa.Runners.TestsPipeline
{
    public interface IAssemblyTypeInNewDomainLoader
    {
        IList<string> GetTestsNames(string assemblyPath);
        IList<TestInfo> GetTestsInfos(string assemblyPath);
    }
}
