/*
 * Writes a list of records of any type T to the given file path.
 */
using System.Collections.Generic;

namespace RaltaZa.Runners.BuildAnalyzer
{
    public interface ICsvFileGenerator
    {
        void GenerateCsvFile<T>(IList<T> records, string filePath);
    }
}
