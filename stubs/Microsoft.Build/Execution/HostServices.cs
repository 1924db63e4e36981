// Replacement for Microsoft.Build: host objects for a build request; Mono's xbuild engine takes none.
namespace Microsoft.Build.Execution
{
    public class HostServices
    {
    }
}
