/*
 * Checks for WiX by giving the shared file-exists check the name "Wix" and the path of candle.exe
 * in the WiX v3.5 bin folder.
 */
using ValraLor.Infrastructure.Common.FileSystem;
using RaltaZa.Logging;

namespace RaltaZa.Blocks.Agent
{
    internal class VerifyWixBlock : VerifyApplicationExistsByFile, IVerifyWixBlock
    {
        public VerifyWixBlock(IFileSystem fileSystem, IRaltaZaLogger logger)
            : base(fileSystem, logger, "Wix",
            "C:\\Program Files (x86)\\Windows Installer XML v3.5\\bin\\candle.exe")
        {
        }
    }
}
