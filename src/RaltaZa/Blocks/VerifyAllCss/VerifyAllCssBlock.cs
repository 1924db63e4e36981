using System.IO;
using System.Linq;
using ValraLor.Infrastructure.Common.FileSystem;
using RaltaZa.Logging;
using RaltaZa.Runners;

namespace RaltaZa.Blocks.VerifyAllCss
{
    /// <summary>
    /// Fails unless all.css is listed as Content in QS.Portal.csproj and is not a read-only file on
    /// disk.
    /// </summary>
    public class VerifyAllCssBlock : IVerifyAllCssBlock
    {
        private readonly IRaltaZaLogger m_Logger;
        private readonly IFileSystem m_FileSystem;

        private const string HowToFix =
            "\nTo fix this problem, make sure that:\n" +
            "1. The file *is not* checked-in to source control.\n" +
            "2. The file *is* specified as 'Content' in 'QS.Portal.csproj' project.";

        public VerifyAllCssBlock(IRaltaZaLogger logger, IFileSystem fileSystem)
        {
            m_Logger = logger;
            m_FileSystem = fileSystem;
        }

        public void Verify(string solutionRoot)
        {
            // C:\Projects\develop_git_test\Portal\WebSite\QS.Portal.csproj
            var portalProjectFilePath = Path.Combine(solutionRoot, "Portal", "WebSite", "QS.Portal.csproj");

            // C:\Projects\develop_git_test\Portal\WebSite\Content\all.css
            var allCssFilePath = Path.Combine(solutionRoot, "Portal", "WebSite", "Content", "all.css");

            // A missing project file is an error; a missing all.css is not, since the read-only
            // check runs only when the file exists.
            if (!m_FileSystem.FileExists(portalProjectFilePath))
            {m_Logger.ErrorFormat($"File not found: {portalProjectFilePath}");
                throw new RaltaZaFailedException($"QS.Portal.csproj was not found");
            }

            VerifyFileInProject(portalProjectFilePath, "all.css");

            EnsureFileNotInSourceControl(allCssFilePath);
        }

        private void EnsureFileNotInSourceControl(string allCssFilePath)
        {
            // The read-only attribute is taken as the sign that the file is under source control.
            if (m_FileSystem.FileExists(allCssFilePath) &&
                (m_FileSystem.GetFileAttributes(allCssFilePath) & FileAttributes.ReadOnly) ==
                FileAttributes.ReadOnly)
            {
                m_Logger.ErrorFormat($"File exists in source control: {allCssFilePath}" + HowToFix);
                throw new RaltaZaFailedException($"{Path.GetFileName(allCssFilePath)} was checked-in to source control.");
            }
        }

        private void VerifyFileInProject(string portalProjectFilePath, string filename)
        {
            // Line-based text search: the include and "<Content" must be on one line, and
            // SingleOrDefault throws if more than one line matches.
            var contentEntry = System.IO.File.ReadAllLines(portalProjectFilePath).SingleOrDefault(x => x.Contains($"\"Content\\{filename}\"") && x.Contains("<Content"));

            if (contentEntry == null)
            {
                m_Logger.ErrorFormat("Could not find entry '{0}' in '<Content Include=\"Content\\{1}\" />: " + HowToFix, portalProjectFilePath, filename);
                throw new RaltaZaFailedException($"{filename} is missing from QS.Portal.csproj.");
            }
        }
    }
}
