/*
 * Compile accepts any number of solutions through params, including none; calls are intercepted.
 */
using Autofac;
using Autofac.Extras.DynamicProxy2;
using RaltaZa.Helpers;

namespace RaltaZa.Blocks.Compile
{
    [Intercept("LoggingInterceptor")]
    public interface ICompileBlock
    {
        void Compile(params string[] solutionsToBuild);
    }
}
