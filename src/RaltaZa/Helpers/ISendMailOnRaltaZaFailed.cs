/*
 * Takes an Action to run inside a wrapper, behind the logging interceptor.
 */
using System;
using Autofac.Extras.DynamicProxy2;

namespace RaltaZa.Helpers
{
    [InterceptAttribute("LoggingInterceptor")]
    public interface ISendMailOnRaltaZaFailed
    {
        void WrapAction(Action action);
    }
}
