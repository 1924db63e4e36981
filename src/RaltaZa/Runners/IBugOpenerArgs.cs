/*
 * Bug opener arguments expose only the shared build information.
 */
namespace RaltaZa.Runners
{
    public interface IBugOpenerArgs : IBuildInfo
    {
    }
}
