/*
 * Parameterless Verify contract whose calls Autofac routes through LoggingInterceptor.
 */
using Autofac.Extras.DynamicProxy2;

namespace RaltaZa.Blocks.Agent
{
    [Intercept("LoggingInterceptor")]
    public interface IVerifyWixBlock
    {
        void Verify();
    }
}
