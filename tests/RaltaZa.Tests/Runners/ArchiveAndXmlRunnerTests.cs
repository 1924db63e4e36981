/*
 * Checks two runners on files in a temp folder. ArchiveFolder moves each folder matched by a
 * starred source path under the target root. XmlToHtml applies an XSLT to an XML file and fills in
 * the given version.
 */
using System.IO;
using RaltaZa.Runners.ArchiveFolder;
using RaltaZa.Runners.XmlToHtml;
using ValraLor.Infrastructure.Common.CopyFiles;
using Xunit;

namespace RaltaZa.Tests.Runners
{
    public class ArchiveAndXmlRunnerTests
    {
        [Fact]
        public void ArchiveFolder_MovesEveryFolderOfAStarredSourceUnderTheTargetRoot()
        {
            using (var folder = new TempFolder())
            {
                folder.Write("builds/b1/a.txt", "1");
                folder.Write("builds/b2/sub/b.txt", "2");
                var args = new ArchiveFolderArgs { SolutionRoot = folder.Path, BuildFlavor = BuildFlavor.Debug,
                                                   SourceFolders = Path.Combine(folder.Path, "builds") + "/*", TargetRootFolder = Path.Combine(folder.Path, "archive") };

                RunManager.GetRunner(args, typeof(ArchiveFolderRunner)).Execute();

                Assert.Equal("1", File.ReadAllText(Path.Combine(folder.Path, "archive", "b1", "a.txt")));
                Assert.Equal("2", File.ReadAllText(Path.Combine(folder.Path, "archive", "b2", "sub", "b.txt")));
                // builds keeps no subfolders, which shows the folders were moved rather than
                // copied.
                Assert.Empty(Directory.GetDirectories(Path.Combine(folder.Path, "builds")));
            }
        }

        [Fact]
        public void XmlToHtml_TransformsTheXmlAndFillsInTheVersion()
        {
            using (var folder = new TempFolder())
            {
                // TargetHtml already holds old, so the check below only passes if the runner
                // overwrites it.
                var args = new XmlToHtmlArgs
                {
                    SourceXml = folder.Write("in.xml", "<r><n>hi</n></r>"),
                    XsltPath = folder.Write("t.xslt", @"<xsl:stylesheet version=""1.0"" xmlns:xsl=""http://www.w3.org/1999/XSL/Transform"">
<xsl:template match=""/""><html><body><xsl:value-of select=""r/n""/> v%VERSION%</body></html></xsl:template></xsl:stylesheet>"),
                    TargetHtml = folder.Write("out.html", "old"),
                    Version = "7.1"
                };

                RunManager.GetRunner(args, typeof(XmlToHtmlRunner)).Execute();

                // hi comes from r/n in the input, and the %VERSION% placeholder that the
                // stylesheet emits reads 7.1.
                Assert.Contains("<body>hi v7.1</body>", File.ReadAllText(args.TargetHtml));
            }
        }
    }
}
