/*
 * Build returns a KnowledgeBaseOutput from solution and binaries roots; calls are intercepted.
 */
using Autofac.Extras.DynamicProxy2;

namespace RaltaZa.Blocks.KnowledgeBase
{
    [Intercept("LoggingInterceptor")]
    public interface IKnowledgeBaseCiBlock
    {
        KnowledgeBaseOutput Build(string solutionRoot, string binariesRoot);
    }
}
