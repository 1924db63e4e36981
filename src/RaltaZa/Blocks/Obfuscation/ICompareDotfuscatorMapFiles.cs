/*
 * Execute takes a map file path and a verified map file path.
 */
namespace RaltaZa.Blocks.Obfuscation
{
    public interface ICompareDotfuscatorMapFiles
    {
        void Execute(string dotfuscatorMapPath, string verifiedDotfuscatorMapPath);
    }
}
