namespace RaltaZa.Blocks.Obfuscation
{
    /// <summary>
    /// Where the Dotfuscator project, its map and the verified map are, and where the obfuscated assemblies go.
    /// </summary>
    public class ObfuscationConfiguration : IObfuscationConfiguration
    {
        public string MapFilePath { get; set; }
        public string VerifiedFilePath { get; set; }
        public string ConfigurationFilePath { get; set; }
        public string[] FilePaths { get; set; }
        public string[] DestinationPath { get; set; }
        public string BinariesRoot { get; set; }
        public string SolutionRoot { get; set; }
    }
}
