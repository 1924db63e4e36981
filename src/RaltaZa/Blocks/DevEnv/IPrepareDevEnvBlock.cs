/*
 * Prepare takes skipReSharper and skipLang flags; calls are marked for interception.
 */
using Autofac.Extras.DynamicProxy2;

namespace RaltaZa.Blocks.DevEnv
{
    [Intercept("LoggingInterceptor")]
    public interface IPrepareDevEnvBlock
    {
        void Prepare(bool skipReSharper, bool skipLang);
    }
}
