/*
 * Generate takes a report path and an includeHiddenKeys flag; calls are marked for
 * LoggingInterceptor interception.
 */
using Autofac.Extras.DynamicProxy2;

namespace RaltaZa.Blocks.ConfigKeysDocGenerator
{
    [Intercept("LoggingInterceptor")]
    public interface IConfigKeysDocGeneratorBlock
    {
        void Generate(string reportPath, bool includeHiddenKeys);
    }
}
