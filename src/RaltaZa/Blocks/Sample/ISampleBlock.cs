/*
 * Do takes one string argument and returns a string.
 */
using Autofac.Extras.DynamicProxy2;

namespace RaltaZa.Blocks.Sample
{
    [Intercept("LoggingInterceptor")]
    public interface ISampleBlock
    {
        string Do(string myArg1);
    }
}
