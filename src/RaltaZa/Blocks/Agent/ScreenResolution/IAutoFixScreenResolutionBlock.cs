/*
 * AutoFix takes a tcAgentName string; calls are marked for LoggingInterceptor interception.
 */
using Autofac.Extras.DynamicProxy2;

namespace RaltaZa.Blocks.Agent.ScreenResolution
{
    [Intercept("LoggingInterceptor")]
    public interface IAutoFixScreenResolutionBlock
    {
        void AutoFix(string tcAgentName);
    }
}
