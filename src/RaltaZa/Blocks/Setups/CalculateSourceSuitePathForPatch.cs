/*
 * Finds the installer folder of an earlier suite release, or of an earlier patch, under a folder
 * of releases whose names carry the version in square brackets. Calc resolves the suite folder,
 * then the brand folder, then its Installer subfolder. CalcPreviousMsiOrMspRoot builds on Calc
 * and, for later patches, looks in the sibling Patches folder instead.
 */
using System;
using System.IO;
using System.Linq;
using ValraLor.Infrastructure.Common.ConfigWizard;
using RaltaZa.Logging;
using SystemInterface.IO;

namespace RaltaZa.Blocks.Setups
{
    public class CalculateSourceSuitePathForPatch : ICalculateSourceSuitePathForPatch
    {
        private readonly IRaltaZaLogger m_Logger;
        private readonly IDirectory m_Directory;

        public CalculateSourceSuitePathForPatch(IRaltaZaLogger logger, IDirectory directory)
        {
            m_Logger = logger;
            m_Directory = directory;
        }

        public string Calc(string suiteVersion, string sourceSuitePath, BrandName brandName)
        {
            m_Logger.Info("SourceSuitePath: {0}", sourceSuitePath);
            // A missing source path or no matching version folder gives null rather than an error,
            // but more than one match throws.
            if (m_Directory.Exists(sourceSuitePath) == false) return null;

            var dirs = m_Directory.GetFileSystemEntries(sourceSuitePath
                                                         , "*[" + suiteVersion + "]*").ToList();
            if (dirs.Count > 1)
                throw new Exception("more than one folder with the version: " + suiteVersion + " under \"" + sourceSuitePath + "\"");

            var prevSuiteFolder = dirs.Count == 0 ? null: dirs.Single();
            if (prevSuiteFolder == null) return null;

            // The brand folder is the single entry whose path contains the brand name, matched
            // case-sensitively. SingleOrDefault throws if several entries match.
            var resellerFolder = m_Directory.GetFileSystemEntries(prevSuiteFolder).SingleOrDefault(x => x.Contains(brandName.ToString()));
            if (resellerFolder == null)
                throw new Exception(string.Format("Missing folder for brand {0} under {1}", brandName, prevSuiteFolder));

            var previousSuiteInstallation = Path.Combine(resellerFolder, "Installer");

            if (!m_Directory.Exists(previousSuiteInstallation))
                throw new Exception(string.Format("Missing Installer folder under {0}", previousSuiteInstallation));
            m_Logger.Info("CalculateSourceSuitePathForPatch: {0}", previousSuiteInstallation);
            return previousSuiteInstallation;
        }

        public string CalcPreviousMsiOrMspRoot(Version version, Version patchVersion, string sourceSuitePath, BrandName brandName)
        {
            var previousSuiteInstallerRoot = Calc(version.ToString(), sourceSuitePath, brandName);
            // Revision 1 is the first patch, so it is built against the suite's installer folder
            // itself.
            if (patchVersion.Revision == 1) return previousSuiteInstallerRoot;

            var previousPatchVersion = string.Format("{0}.{1}.{2}.{3}"
                , patchVersion.Major, patchVersion.Minor, patchVersion.Build, patchVersion.Revision - 1);
            var prevPatchRootPath = Path.Combine(Path.GetDirectoryName(previousSuiteInstallerRoot), "Patches");
            return m_Directory.GetDirectories(prevPatchRootPath, "*[" + previousPatchVersion + "]*").Single();
        }
    }
}
