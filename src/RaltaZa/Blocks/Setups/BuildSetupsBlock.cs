/*
 * Builds one setup per distinct product by running a WiX MSBuild project in process, and
 * separately checks that a generated .wxs file points into a given drop root. BuildSetups filters
 * the product list and hands each entry to BuildSetup. BuildSetup gets its MSBuild global
 * properties from the argument generator and throws RaltaZaFailedException when the build fails.
 * VerifyFilesWxsFromSameBranch has no part in the build path and only reads the file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Build.BuildEngine;
using Microsoft.Build.Execution;
using RaltaZa.Logging;
using RaltaZa.Runners;

namespace RaltaZa.Blocks.Setups
{
    public class BuildSetupsBlock : IBuildSetupsBlock
    {
        private readonly IBuildInfo m_BuildInfo;
        private readonly IRaltaZaLogger m_Logger;
        private readonly IWixBuildArgumentGenerator m_WixBuildArgumentGenerator;

        public BuildSetupsBlock(IBuildInfo buildInfo, IRaltaZaLogger logger, IWixBuildArgumentGenerator wixBuildArgumentGenerator)
        {
            m_BuildInfo = buildInfo;
            m_Logger = logger;
            m_WixBuildArgumentGenerator = wixBuildArgumentGenerator;
        }

        public void BuildSetups(Version version, Version patchVersion, bool buildPatch, String sourceSuitePath, string wixBaseProject, string addRemoveIconPath,
                                IEnumerable<SetupProductInfo> setupProductInfos)
        {
            // The list is reduced with DistinctBrandlessProducts before building, so one MSBuild
            // run is made for each remaining entry, in order.
            IEnumerable<SetupProductInfo> distinctProducts = setupProductInfos.DistinctBrandlessProducts();
            foreach (SetupProductInfo setupProductInfo in distinctProducts)
                BuildSetup(setupProductInfo, version, patchVersion, buildPatch, sourceSuitePath, wixBaseProject, addRemoveIconPath);
        }

        private void BuildSetup(SetupProductInfo setupProductInfo, Version version, Version patchVersion, bool buildPatch, 
            string sourceSuitePath, string wixBaseProject, string addRemoveIconPath)
        {
            if (buildPatch) throw new NotImplementedException("Patch not supported");
            
            m_Logger.Info("RootPath is empty, returning a new Guid productCode and an empty PathToFilesWXSFolder");
            // Each build gets a freshly generated product code and an empty files folder path, so
            // every build has its own product code.
            var productCode = Guid.NewGuid().ToString();
            var filesFolderPath = string.Empty;

            IDictionary<string, string> properties = m_WixBuildArgumentGenerator.CreateArgumentsForBuildingWixProject(setupProductInfo, 
                version, productCode, buildPatch, filesFolderPath, addRemoveIconPath);
            // Build output goes only to a console logger.
            var buildParameters =
                new BuildParameters {Loggers = new[] {new ConsoleLogger()}};

            using (var buildmanager = new BuildManager())
            {
                // The generator's dictionary becomes the global properties. "4.0" is the tools
                // version, and the empty target list builds the project's default targets. Only an
                // overall Failure result counts as an error.
                var buildRequestData = new BuildRequestData(wixBaseProject, properties, "4.0", new string[0], null);
                var buildResult = buildmanager.Build(buildParameters, buildRequestData);
                if (buildResult.OverallResult == BuildResultCode.Failure)
                    throw new RaltaZaFailedException("Build setup failed.");
            }
        }

        /// <summary>
        /// Only the first line whose trimmed text starts with &lt;Directory&gt; is checked. It
        /// passes if it contains dropRoot, ignoring case (e.g.
        /// &lt;Directory&gt;X:\ws\main\drop\…&lt;/Directory&gt; with dropRoot x:\WS\main), and
        /// otherwise throws RaltaZaFailedException. A file with no such line also throws, after the
        /// loop ends.
        /// </summary>
        public void VerifyFilesWxsFromSameBranch(string pathToFilesWxs, string dropRoot)
        {
            using (var reader = new FileStream(pathToFilesWxs, FileMode.Open, FileAccess.Read))
            {
                using (var sr = new StreamReader(reader))
                {
                    string content;
                    while ((content = sr.ReadLine()) != null)
                    {
                        var trimedLine = content.Trim();
                        if (trimedLine.StartsWith("<Directory>"))
                        {
                            if (trimedLine.ToLower().Contains(dropRoot.ToLower()) == false)
                            {
                                var msg =
                                    string.Format(
                                        "File '{0}' was created from a different branch (the file is pointing to a different workspace), cannot build patch.",
                                        pathToFilesWxs);
                                m_Logger.ErrorFormat(msg);
                                throw new RaltaZaFailedException("Cannot create path from a different branch");
                            }
                            return;
                        }
                    }
                }
            }
            m_Logger.ErrorFormat("Could not find the <Directory> element in file: " + pathToFilesWxs);
            throw new RaltaZaFailedException("Invalid file: " + Path.GetFileName(pathToFilesWxs));
        }
    }
}
