/*
 * Unit test arguments expose only the shared build information.
 */
namespace RaltaZa.Runners.UnitTests
{
    public interface IUnitTestsArgs : IBuildInfo
    {
    }
}
