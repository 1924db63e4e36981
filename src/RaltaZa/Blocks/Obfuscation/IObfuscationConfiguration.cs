namespace RaltaZa.Blocks.Obfuscation
{
    public interface IObfuscationConfiguration
    {
        /// <summary>
        /// Read-only; FilePaths and DestinationPath are arrays.
        /// </summary>
        string MapFilePath { get; }
        string VerifiedFilePath { get; }
        string ConfigurationFilePath { get; }
        string[] FilePaths { get; }
        string[] DestinationPath { get; }
        string BinariesRoot { get; }
        string SolutionRoot { get; }
    }
}
