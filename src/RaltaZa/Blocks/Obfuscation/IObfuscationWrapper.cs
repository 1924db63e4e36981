namespace RaltaZa.Blocks.Obfuscation
{
    public interface IObfuscationWrapper
    {
        /// <summary>
        /// Takes the map and config files first, then the two roots.
        /// </summary>
        void Obfuscate(string mapFile, string configFile, string solutionRoot, string binariesRoot);
    }
}
