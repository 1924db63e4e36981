/*
 * Reads the file at the given path into a list of IChangedFile entries.
 */
using System.Collections.Generic;
using RaltaZa.Runners.CanvasToScript.Domain;

namespace RaltaZa.Runners.CanvasToScript
{
    public interface IChangedFilesParser
    {
        IList<IChangedFile> ParseChangedFiles(string changedFilesPath);
    }
}
