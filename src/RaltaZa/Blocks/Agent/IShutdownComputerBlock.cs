/*
 * Restart takes the TimeSpan to wait before shutdown; calls go through the LoggingInterceptor
 * proxy.
 */
using System;
using Autofac.Extras.DynamicProxy2;

namespace RaltaZa.Blocks.Agent
{
    [Intercept("LoggingInterceptor")]
    public interface IShutdownComputerBlock
    {
        void Restart(TimeSpan timeoutBeforeShutdown);
    }
}
