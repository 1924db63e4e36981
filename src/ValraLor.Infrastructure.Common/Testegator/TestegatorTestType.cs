/*
 * Test categories that TestegatorTypeAttribute assigns to test classes; None is first, at zero.
 */
namespace ValraLor.Infrastructure.Common.Testegator
{
    public enum TestegatorTestType
    {
        None,
        All,
        Integration,
        Web
    }
}
