/*
 * Rewrites a file in place through the abstracted file system, replacing every occurrence of one
 * string with another, then logs the change.
 */
using System.IO;
using System.IO.Abstractions;
using RaltaZa.Logging;

namespace RaltaZa.Helpers
{
    public class ReplaceInFile : IReplaceInFile
    {
        private readonly IRaltaZaLogger m_Logger;

        private readonly IFileSystem m_FileSystem;

        public ReplaceInFile(IRaltaZaLogger logger, IFileSystem fileSystem)
        {
            this.m_Logger = logger;
            this.m_FileSystem = fileSystem;
        }

        public void Replace(string path, string oldString, string newString)
        {
            // A missing file throws before any read or write.
            if (!m_FileSystem.File.Exists(path))
                throw new FileNotFoundException($"File '{path}' not found");

            var text = m_FileSystem.File.ReadAllText(path);
            // Ordinal replace of all matches. With no match the unchanged text is still written
            // back, and an empty oldString makes string.Replace throw.
            text = text.Replace(oldString, newString);
            m_FileSystem.File.WriteAllText(path, text);

            this.m_Logger.Info($"Replaced '{oldString}' with '{newString}' in file '{path}'");
        }
    }
}
