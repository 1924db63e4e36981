/*
 * Turns a changed files list into IChangedFile records, reading the file through the injected
 * IFileSystem.
 */
using System;
using System.Collections.Generic;
using System.IO.Abstractions;
using System.Linq;
using RaltaZa.Runners.CanvasToScript.Domain;

namespace RaltaZa.Runners.CanvasToScript
{
    /// <summary>
    /// Reads TeamCity's changed files list: one "relative/path:STATUS:revision" line a file.
    /// </summary>
    public class ChangedFilesParser : IChangedFilesParser
    {
        private readonly IFileSystem m_FileSystem;

        public ChangedFilesParser(IFileSystem fileSystem)
        {
            m_FileSystem = fileSystem;
        }

        public IList<IChangedFile> ParseChangedFiles(string changedFilesPath)
        {
            // Blank and whitespace-only lines are skipped, so an empty file gives an empty list.
            return m_FileSystem.File.ReadAllLines(changedFilesPath)
                .Where(line => !string.IsNullOrWhiteSpace(line))
                .Select(ParseLine)
                .ToList();
        }

        private static IChangedFile ParseLine(string line)
        {
            // Splits from the right, so colons inside the path survive. Example:
            // "C:/a.canvas:ADDED:77" splits into path "C:/a.canvas", status "ADDED" and revision
            // "77".
            var revisionSeparator = line.LastIndexOf(':');
            var statusSeparator = revisionSeparator > 0 ? line.LastIndexOf(':', revisionSeparator - 1) : -1;
            // A line with fewer than two colons, or whose last colon is its first character,
            // throws FormatException.
            if (statusSeparator < 0)
                throw new FormatException(string.Format("Changed file line '{0}' is not in the form path:STATUS:revision", line));

            // The status text is parsed ignoring case. Text that names no FileChangeStatus value
            // makes Enum.Parse throw.
            var status = (FileChangeStatus)Enum.Parse(typeof(FileChangeStatus), line.Substring(statusSeparator + 1, revisionSeparator - statusSeparator - 1), true);
            // The revision is kept as text, with no check that it is a number.
            return new ChangedFile(line.Substring(0, statusSeparator), status, line.Substring(revisionSeparator + 1));
        }
    }
}
