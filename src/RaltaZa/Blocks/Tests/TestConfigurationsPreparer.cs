/*
 * Declares an internal class with no members, so it has no behaviour.
 */
namespace RaltaZa.Blocks.Tests
{
    class TestConfigurationsPreparer
    {
    }
}
