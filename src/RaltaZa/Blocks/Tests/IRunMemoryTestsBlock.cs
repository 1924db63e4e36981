/*
 * Parameterless Run contract, marked for LoggingInterceptor interception.
 */
using Autofac.Extras.DynamicProxy2;

namespace RaltaZa.Blocks.Tests
{
    [Intercept("LoggingInterceptor")]
    public interface IRunMemoryTestsBlock
    {
        void Run();
    }
}
