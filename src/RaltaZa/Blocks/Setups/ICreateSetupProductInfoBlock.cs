/*
 * Parameterless Create contract, marked for LoggingInterceptor interception.
 */
using Autofac.Extras.DynamicProxy2;

namespace RaltaZa.Blocks.Setups
{
    [Intercept("LoggingInterceptor")]
    public interface ICreateSetupProductInfoBlock
    {
        void Create();
    }
}
