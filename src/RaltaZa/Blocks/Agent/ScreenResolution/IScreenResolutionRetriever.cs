/*
 * Reports the screen width and height as ints through two separate intercepted calls.
 */
using Autofac.Extras.DynamicProxy2;

namespace RaltaZa.Blocks.Agent.ScreenResolution
{
    [Intercept("LoggingInterceptor")]
    public interface IScreenResolutionRetriever
    {
        int GetWidth();
        int GetHeight();
    }
}
