/*
 * Parameterless Prepare contract, marked for Autofac interception by LoggingInterceptor.
 */
using Autofac.Extras.DynamicProxy2;

namespace RaltaZa.Blocks.Compile
{
    [Intercept("LoggingInterceptor")]
    public interface IPrepare3RdPartyBlock
    {
        void Prepare();
    }
}
