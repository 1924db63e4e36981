/*
 * Run takes build items, a catalog, a core count and a color flag, and returns a bool.
 */
using Autofac.Extras.DynamicProxy2;

namespace RaltaZa.Blocks.ParallelBuild
{
    [Intercept("LoggingInterceptor")]
    public interface IParallelBuildBlock
    {
        bool Run(string[] buildItems, string catalog, int cores, bool color);
    }
}
