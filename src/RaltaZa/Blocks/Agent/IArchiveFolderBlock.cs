/*
 * Archive takes a source folder and a target root folder and returns a bool; calls pass through
 * LoggingInterceptor.
 */
using Autofac.Extras.DynamicProxy2;

namespace RaltaZa.Blocks.Agent
{
    [Intercept("LoggingInterceptor")]
    public interface IArchiveFolderBlock
    {
        bool Archive(string sourceFolder, string targetRootFolder);
    }
}
