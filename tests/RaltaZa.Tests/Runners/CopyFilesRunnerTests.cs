/*
 * Runs CopyFilesRunner on a copy XML written into a temp folder, with sources placed under
 * Binaries/Debug and arguments from CreateArgs (Debug flavor, CloudShell brand). The first test
 * expects three things: entries whose Flavor, Brand and Platform attributes are absent or match
 * are copied, a Source of "{Flavor}.txt" resolves to Debug.txt, and the remaining entries are
 * skipped. The second test expects a missing source to throw FileNotFoundException with its name
 * in the message.
 */
using System.IO;
using RaltaZa.Runners.CopyFiles;
using ValraLor.Infrastructure.Common.ConfigWizard;
using ValraLor.Infrastructure.Common.CopyFiles;
using Xunit;

namespace RaltaZa.Tests.Runners
{
    public class CopyFilesRunnerTests
    {
        /// <summary>
        /// Expected for Debug/CloudShell: Debug.txt goes to "all", debug-only.txt to "flavored",
        /// and the Config folder's content to "config". The test expects the "Any CPU" entry to be
        /// copied and the "x64" one skipped, although CreateArgs sets no platform. The release-only
        /// source is never written, so copying it would throw.
        /// </summary>
        private const string CopyFilesXml = @"<CopyFiles>
  <Copy Source=""{Flavor}.txt"" Target=""all"" />
  <Copy Source=""debug-only.txt"" Target=""flavored"" Flavor=""Debug"" />
  <Copy Source=""release-only.txt"" Target=""flavored"" Flavor=""Release"" />
  <Copy Source=""Config"" Target=""config"" Brand=""CloudShell"" Platform=""Any CPU"" />
  <Copy Source=""Config"" Target=""other-brand"" Brand=""ValraLor"" />
  <Copy Source=""x64.txt"" Target=""x64"" Platform=""x64"" />
</CopyFiles>";

        [Fact]
        public void CopyFiles_CopiesTheEntriesOfTheFlavorPlatformAndBrand()
        {
            using (var folder = new TempFolder())
            {
                folder.Write(@"Binaries/Debug/Debug.txt", "flavor");
                folder.Write(@"Binaries/Debug/debug-only.txt", "debug");
                folder.Write(@"Binaries/Debug/Config/app.config", "config");
                // Write returns the path it wrote, which is passed as the XML path.
                var args = CreateArgs(folder, folder.Write("copy.xml", CopyFilesXml));

                RunManager.GetRunner(args, typeof(CopyFilesRunner)).Execute();

                var target = args.TargetPath;
                Assert.Equal("flavor", File.ReadAllText(Path.Combine(target, "all", "Debug.txt")));
                Assert.Equal("debug", File.ReadAllText(Path.Combine(target, "flavored", "debug-only.txt")));
                Assert.Equal("config", File.ReadAllText(Path.Combine(target, "config", "app.config")));
                // Skipped because its Brand is ValraLor while the arguments name CloudShell.
                Assert.False(Directory.Exists(Path.Combine(target, "other-brand")));
                Assert.False(Directory.Exists(Path.Combine(target, "x64")));
            }
        }

        [Fact]
        public void CopyFiles_MissingSource_FailsNamingIt()
        {
            using (var folder = new TempFolder())
            {
                var args = CreateArgs(folder, folder.Write("copy.xml", @"<CopyFiles><Copy Source=""absent.dll"" Target=""lib"" /></CopyFiles>"));
                // Creates the binaries folder so that only the file is missing.
                Directory.CreateDirectory(args.BinariesRoot);

                var exception = Assert.Throws<FileNotFoundException>(() => RunManager.GetRunner(args, typeof(CopyFilesRunner)).Execute());

                Assert.Contains("absent.dll", exception.Message);
            }
        }

        /// <summary>
        /// CopyFilesXmlPath takes the full path returned by Write, while the targets resolve under
        /// TargetPath.
        /// </summary>
        private static CopyFilesArgs CreateArgs(TempFolder folder, string xmlPath)
        {
            return new CopyFilesArgs
            {
                SolutionRoot = folder.Path,
                BuildFlavor = BuildFlavor.Debug,
                TargetPath = Path.Combine(folder.Path, "target"),
                CopyFilesXmlPath = xmlPath,
                BrandName = BrandName.CloudShell
            };
        }
    }
}
