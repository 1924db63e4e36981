/*
 * Requires the TypeScript 1.4 compiler to exist at its fixed SDK path, relying only on the
 * inherited file-existence check.
 */
using ValraLor.Infrastructure.Common.FileSystem;
using RaltaZa.Logging;

namespace RaltaZa.Blocks.Agent
{
    public class VerifyTypeScript : VerifyApplicationExistsByFile, IVerifyTypeScript
    {
        public VerifyTypeScript(IFileSystem fileSystem, IRaltaZaLogger logger) : base(fileSystem, logger, "TypeScript 1.4", @"C:\Program Files (x86)\Microsoft SDKs\TypeScript\1.4\tsc.exe")
        {
        }
    }
}
