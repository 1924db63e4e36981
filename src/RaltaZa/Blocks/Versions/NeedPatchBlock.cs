/*
 * Decides whether the next build should be a patch and which version it gets. Prepare returns
 * early when patching is off or the version already carries a positive revision. Otherwise it
 * asks, for each brand, whether a suite for this version already exists. If one does, it scans
 * that suite's Patches folder for the highest patch version and adds one. All brands must reach
 * the same answer.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using RaltaZa.Blocks.Setups;
using RaltaZa.Helpers;
using RaltaZa.Runners;
using ValraLor.Infrastructure.Common.ConfigWizard;
using SystemInterface.IO;

namespace RaltaZa.Blocks.Versions
{
    public class NeedPatchBlock : INeedPatchBlock
    {
        private readonly ICalculateSourceSuitePathForPatch m_CalculateSourceSuitePathForPatch;
        private readonly IVersionHelper m_VersionHelper;
        private readonly IDirectory m_Directory;

        public NeedPatchBlock(IDirectory directory, ICalculateSourceSuitePathForPatch calculateSourceSuitePathForPatch, IVersionHelper versionHelper)
        {
            m_CalculateSourceSuitePathForPatch = calculateSourceSuitePathForPatch;
            m_VersionHelper = versionHelper;
            m_Directory = directory;
        }

        public NeedPatchOutput Prepare(Version version, bool canCreatePatch, string sourceSuitePath, BrandName[] brands)
        {
            if (!canCreatePatch) 
                return new NeedPatchOutput(false, version.ToString());

            // A zero revision is first handed to the version helper. Only if the result has a
            // positive revision is it returned directly by the next check.
            if (version.Revision == 0)
                version = m_VersionHelper.RemovePatchNumber(version);

            // A positive revision means the version already names a patch, so it is used as is. A
            // three-part version has revision -1 and goes on to the brand checks.
            if (version.Revision > 0) 
                return new NeedPatchOutput(true, version.ToString());

            // decide if should build patch only by if can find any brand suite with the current version:
            //      for every brand: if can find the current suite version -> we have already built the suite
            //      if we have already built, that means that we should build a patch
            //            find directories whit the current version and use the biggest revision++ 

            var outputs = new List<NeedPatchOutput>();
            foreach (var brand in brands)
            {
                // A null suite path means no suite for this version was found for the brand, so
                // that brand needs no patch.
                string suite = m_CalculateSourceSuitePathForPatch.Calc(version.ToString(), sourceSuitePath, brand);
                var canFindSuite = suite != null;

                if (canFindSuite)
                {
                    // we have already built this suite in the past
                    var versionToPatch = CalculateLatestPatchVersion(version.ToString(), suite);
                    outputs.Add(new NeedPatchOutput(true, versionToPatch));
                }
                else
                {
                    outputs.Add(new NeedPatchOutput(false, version.ToString()));
                }
            }

            // Every brand must agree on both fields. For example, one brand with an existing suite
            // and one without give two BuildPatch values and throw. An empty brands array leaves
            // outputs empty, and First then throws.
            var distinctPatch = outputs.Select(x => x.BuildPatch).Distinct().Count();
            var distinctVersion = outputs.Select(x => x.VersionToPatch).Distinct().Count();
            ///if there is more then one distinctVersion for case return exception
            if (distinctPatch > 1 || distinctVersion > 1)
                throw new Exception("not all brands have the directories to build a patch");

            return outputs.First();
        }
        /// <summary>
        /// Returns the version with patch number 1 when there is no Patches folder next to the
        /// suite or no matching folder in it. Otherwise it takes the highest version found in the
        /// folder names and increments its last part.
        /// </summary>
        private string CalculateLatestPatchVersion(string suiteVersion, string sourceSuitePath)
        {
            // If we only support one suite build per version - there are no patches
            if (sourceSuitePath == null) 
                return ReplaceVersionPatchNumber(suiteVersion, 1);

            var suiteFolderPath = Path.GetDirectoryName(sourceSuitePath);
            var suiteFolder = suiteFolderPath ?? string.Empty;
            var patchesFolder = Path.Combine(suiteFolder, "Patches");

            if (!m_Directory.Exists(patchesFolder)) 
                return ReplaceVersionPatchNumber(suiteVersion, 1);
                
            var patches = m_Directory.GetDirectories(patchesFolder, string.Format("*[{0}.*]*", suiteVersion)).ToList();
            if (patches.Any())
            {
                var maximalVersion = patches.Select(x =>
                                                        {
                                                            var folderName = Path.GetFileName(x);
                                                            if (folderName == null)
                                                                throw new RaltaZaFailedException("should contain version on format [X.Y.Z]");
                                                            
                                                            var vesionString = folderName.Substring(folderName.IndexOf("[" + suiteVersion + ".") + 1).Split(']')[0];

                                                            return new Version(vesionString);
                                                        }).Max();
            

                return ReplaceVersionPatchNumber(maximalVersion.ToString(), maximalVersion.Revision+1);
            }

            return ReplaceVersionPatchNumber(suiteVersion, 1);
        }

        private static string ReplaceVersionPatchNumber(string versionString, int patchNumber)
        {
            var version = Version.Parse(versionString);
            return string.Format("{0}.{1}.{2}.{3}", version.Major, version.Minor, version.Build, patchNumber);
        }
    }
}
