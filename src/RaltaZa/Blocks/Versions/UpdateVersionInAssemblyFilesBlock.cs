/*
 * Stamps new version numbers into a set of source files, such as assembly info files and resource
 * scripts, after checking them out through the source control wrapper. Update first cuts the
 * assembly version to three parts. For each file it then runs five passes in turn. Each pass reads
 * the whole file, finds the first regex match for one kind of version entry, and writes the file
 * back only if it found a match, so each pass sees the previous pass's writes. Undo reverts the
 * checkout through the same wrapper.
 */
using System;
using System.Text.RegularExpressions;
using RaltaZa.Helpers;
using RaltaZa.Helpers.TeamFoundation;
using SystemInterface.IO;

namespace RaltaZa.Blocks.Versions
{
    public class UpdateVersionInAssemblyFilesBlock : IUpdateVersionInAssemblyFilesBlock
    {
        private readonly ITeamFoundationWrapper m_TeamFoundationWrapper;
        private readonly IVersionHelper m_VersionHelper;
        private readonly IFile m_File;

        public UpdateVersionInAssemblyFilesBlock(ITeamFoundationWrapper teamFoundationWrapper, IVersionHelper versionHelper, IFile file)
        {
            m_TeamFoundationWrapper = teamFoundationWrapper;
            m_VersionHelper = versionHelper;
            m_File = file;
        }

        public void Update(Version assemblyVersion, Version fileVersion, int hotfix, int changeset, string[] files)
        {
            assemblyVersion = new Version(assemblyVersion.Major, assemblyVersion.Minor, assemblyVersion.Build);

            // All files are checked out in one call before any of them is rewritten.
            m_TeamFoundationWrapper.Checkout(files);
            
            foreach (var file in files)
            {
                UpdateAssemblyVersionAttribute(file, assemblyVersion);
                UpdateProductVersion(file, fileVersion);
                UpdateAssemblyFileVersionAttribute(file, fileVersion);
                UpdateRcFileVersion(file, fileVersion);
                UpdateAssemblyInformationalVersionAttribute(file, fileVersion, hotfix, changeset);
            }
        }

        private void UpdateAssemblyInformationalVersionAttribute(string file, Version version, int hotfix, int changeset)
        {
            // The dot does not match a newline and .* is greedy, so a match runs from the
            // attribute name to the last ')' on the same line.
            const string informationalVersionAttributePattern = @"AssemblyInformationalVersion\(.*\)|AssemblyInformationalVersionAttribute\(.*\)";
            var attributeRegex = new Regex(informationalVersionAttributePattern);

            var text = m_File.ReadAllText(file);

            var match = attributeRegex.Match(text);
            var informationalVersionAttribute = string.Format(@"AssemblyInformationalVersionAttribute(""v{0}-{1}, c{2}"")", version, hotfix, changeset);

            if (!match.Success) return;

            // string.Replace swaps every occurrence of the matched text, not only the first regex
            // match.
            var replaced = text.Replace(match.Value, informationalVersionAttribute);
            m_File.WriteAllText(file, replaced);
        }

        private void UpdateRcFileVersion(string file, Version fileVersion)
        {
            var version = fileVersion.ToString();

            var fileVersionAttributePattern = @"FILEVERSION .*";
            var attributeRegex = new Regex(fileVersionAttributePattern);

            var text = m_File.ReadAllText(file);

            var match = attributeRegex.Match(text);
            var fileVersionAttribute = string.Format(@"FILEVERSION {0}", version.Replace(".", ","));

            if (match.Success)
            {
                var replaced = text.Replace(match.Value, fileVersionAttribute);
                m_File.WriteAllText(file, replaced);
            }
        }

        private void UpdateAssemblyFileVersionAttribute(string file, Version fileVersion)
        {
            var version = fileVersion.ToString();

            const string fileVersionAttributePattern = @"AssemblyFileVersion\(.*\)|AssemblyFileVersionAttribute\(.*\)";
            var attributeRegex = new Regex(fileVersionAttributePattern);

            var text = m_File.ReadAllText(file);

            var match = attributeRegex.Match(text);
            var fileVersionAttribute = string.Format(@"AssemblyFileVersionAttribute(""{0}"")", version);

            if (match.Success)
            {
                var replaced = text.Replace(match.Value, fileVersionAttribute);
                m_File.WriteAllText(file, replaced);
            }
        }

        private void UpdateProductVersion(string file, Version fileVersion)
        {
            var productVersionPattern = @"""ProductVersion"", .*";
            var attributeRegex = new Regex(productVersionPattern);

            var text = m_File.ReadAllText(file);

            var match = attributeRegex.Match(text);
            var productVersionEntry = string.Format(@"""ProductVersion"", ""{0}""", fileVersion);

            if (match.Success)
            {
                var replaced = text.Replace(match.Value, productVersionEntry);
                m_File.WriteAllText(file, replaced);
            }
        }

        /// <summary>
        /// Finds the attribute through VersionHelper, whose pattern skips commented-out lines and
        /// which throws FileNotFoundException for a missing file. A null result means no attribute,
        /// and the file is left untouched. With a three-part version the replacement reads
        /// AssemblyVersionAttribute("2.3.4").
        /// </summary>
        private void UpdateAssemblyVersionAttribute(string file, Version assemblyVersion)
        {
            var versionAttribute = m_VersionHelper.ReadAttributeFromAssemblyInfoFile(file);

            var text = m_File.ReadAllText(file);

            var versionAttributeFullValue = string.Format(@"AssemblyVersionAttribute(""{0}"")", assemblyVersion);

            if (versionAttribute != null)
            {
                var replaced = text.Replace(versionAttribute, versionAttributeFullValue);
                m_File.WriteAllText(file, replaced);
            }
        }

        public void Undo(string[] files)
        {
            m_TeamFoundationWrapper.Undo(files);
        }
    }
}
