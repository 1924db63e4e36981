/*
 * Verifies CSS across a solution root, behind the logging interceptor.
 */
using Autofac.Extras.DynamicProxy2;

namespace RaltaZa.Blocks.VerifyAllCss
{
    [InterceptAttribute("LoggingInterceptor")]
    public interface IVerifyAllCssBlock
    {
        void Verify(string solutionRoot);
    }
}
