/*
 * Execute takes a config file and a binaries folder and returns a string array.
 */
namespace RaltaZa.Blocks.Obfuscation
{
    public interface ICreateDotfuscatorConfig
    {
        string[] Execute(string dotFuscatorConfigFile, string allBinariesFolder);
    }
}
