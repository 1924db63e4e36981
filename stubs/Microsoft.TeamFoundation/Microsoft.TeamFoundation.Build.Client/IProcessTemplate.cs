// Stand-in for Microsoft.TeamFoundation.Build.Client: IProcessTemplate.

namespace Microsoft.TeamFoundation.Build.Client
{
    public interface IProcessTemplate
    {
    }
}
