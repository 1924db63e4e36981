/*
 * Writes assembly and file versions, hotfix and changeset numbers into the given files; Undo takes
 * the same kind of file list.
 */
using System;
using Autofac.Extras.DynamicProxy2;

namespace RaltaZa.Blocks.Versions
{
    [InterceptAttribute("LoggingInterceptor")]
    public interface IUpdateVersionInAssemblyFilesBlock
    {
        void Update(Version assemblyVersion, Version fileVersion, int hotfix, int changeset, string[] files);
        void Undo(string[] files);
    }
}
