/*
 * Parameterless Install contract, marked for Autofac interception by LoggingInterceptor.
 */
using Autofac.Extras.DynamicProxy2;

namespace RaltaZa.Blocks.DevEnv
{
    [Intercept("LoggingInterceptor")]
    public interface ILangGeneratorInstallBlock
    {
        void Install();
    }
}
