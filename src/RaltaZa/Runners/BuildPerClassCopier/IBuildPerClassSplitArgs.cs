/*
 * Build settings plus an assembly name, a Testegator test type, a build template id and current,
 * green and red project ids.
 */
using ValraLor.Infrastructure.Common.Testegator;

namespace RaltaZa.Runners.BuildPerClassCopier
{
    public interface IBuildPerClassSplitArgs : IBuildInfo
    {
        string AssemblyName { get; }
        TestegatorTestType TestegatorTestType { get; }
        string GreenProjectId { get; }
        string RedProjectId { get; }
        string BuildTemplateId { get; }
        string CurrentBuildProjectId { get; }
    }
}
