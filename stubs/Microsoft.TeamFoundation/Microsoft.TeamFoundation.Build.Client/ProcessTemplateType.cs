// Stand-in for Microsoft.TeamFoundation.Build.Client: ProcessTemplateType.

namespace Microsoft.TeamFoundation.Build.Client
{
    public enum ProcessTemplateType
    {
        Custom = 0,
        Default = 1,
        Upgrade = 2
    }
}
