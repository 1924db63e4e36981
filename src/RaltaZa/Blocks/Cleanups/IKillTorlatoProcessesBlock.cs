/*
 * Routes calls to the kill step through the interceptor registered as LoggingInterceptor.
 */
using Autofac.Extras.DynamicProxy2;

namespace RaltaZa.Blocks.Cleanups
{
    [Intercept("LoggingInterceptor")]
    public interface IKillTorlatoProcessesBlock
    {
        void Kill();
    }
}
