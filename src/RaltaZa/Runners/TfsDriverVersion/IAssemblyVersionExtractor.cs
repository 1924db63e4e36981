/*
 * Reads a System.Version from the file at the given path.
 */
using System;

namespace RaltaZa.Runners.TfsDriverVersion
{
    public interface IAssemblyVersionExtractor
    {
        Version ExtractVersion(String file);
    }
}
