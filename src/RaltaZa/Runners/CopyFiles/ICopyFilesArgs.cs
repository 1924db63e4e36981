/*
 * Build settings plus a brand, a target path and a copy-files XML path.
 */
using ValraLor.Infrastructure.Common.ConfigWizard;

namespace RaltaZa.Runners.CopyFiles
{
    public interface ICopyFilesArgs : IBuildInfo
    {
        BrandName BrandName { get; }
        string TargetPath { get; }
        string CopyFilesXmlPath { get; }
    }
}
