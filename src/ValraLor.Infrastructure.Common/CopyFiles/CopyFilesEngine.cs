using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using ValraLor.Infrastructure.Common.ConfigWizard;

namespace ValraLor.Infrastructure.Common.CopyFiles
{
    /// <summary>
    /// Copies the files that a copy-files XML lists from a source root to a target root.
    /// <para>Format (example: CopyFiles/CopyFiles.example.xml):</para>
    /// <code>
    /// &lt;CopyFiles&gt;
    ///   &lt;Copy Source="bin\{Flavor}\A.dll" Target="lib" /&gt;
    ///   &lt;Copy Source="bin\{Flavor}\*.pdb" Target="lib" Flavor="Debug" Recursive="true" /&gt;
    ///   &lt;Copy Source="Config" Target="Config" Brand="CloudShell;ValraLor" Platform="Any CPU" /&gt;
    ///   &lt;Copy Source="Readme.txt" Target="." Name="ReadMe.txt" Optional="true" /&gt;
    /// &lt;/CopyFiles&gt;
    /// </code>
    /// <list type="bullet">
    /// <item>Source (required): a file, a directory (copied with everything under it into Target) or a file pattern
    /// with * and ? in its last part (Recursive="true" also searches sub-directories, keeping their relative paths).
    /// Relative sources are under the source root; when the source root is empty or not an existing directory
    /// (e.g. "NO SOURCE PATH"), under the XML file's directory.</item>
    /// <item>Target: the directory the files go to, relative to the target root; the target root itself when left out.
    /// Name renames a single copied file.</item>
    /// <item>Flavor, Platform, Brand: optional filters, lists separated by ';' or ','. An entry is skipped when the caller
    /// gives that value and the list does not hold it (case-insensitive; platforms compare without spaces, so "Any CPU" = "AnyCPU").
    /// BrandName.None and an empty platform mean "no filter".</item>
    /// <item>{Flavor}, {Platform} and {Brand} in Source and Target are replaced by the caller's values.</item>
    /// <item>Windows backslashes in every path (the XML path, the roots, Source and Target) are turned into the local separator;
    /// when a path does not exist exactly, a case-insensitive match is looked for (Windows-authored lists on Unix).</item>
    /// <item>A missing source throws <see cref="FileNotFoundException"/> naming it, unless the entry says Optional="true".
    /// Existing target files are overwritten (read-only ones too).</item>
    /// </list>
    /// </summary>
    public class CopyFilesEngine
    {
        private const string RootElementName = "CopyFiles";
        private const string CopyElementName = "Copy";
        private static readonly char[] m_ListSeparators = { ';', ',' };
        private static readonly char[] m_Wildcards = { '*', '?' };

        /// <summary>
        /// Runs the copy-files XML and returns the full paths of the files written, in order.
        /// </summary>
        /// <param name="copyFilesXmlPath">The copy-files XML.</param>
        /// <param name="sourceRoot">Root of relative sources; the XML's directory when empty or not a directory.</param>
        /// <param name="targetRoot">Root of relative targets (created when missing).</param>
        /// <param name="buildFlavor">Filters Flavor lists and fills {Flavor}; no flavor filter when null.</param>
        /// <param name="platform">Filters Platform lists and fills {Platform}; no platform filter when null or empty.</param>
        /// <param name="brandName">Filters Brand lists and fills {Brand}; no brand filter for BrandName.None.</param>
        public string[] CopyFiles(string copyFilesXmlPath, string sourceRoot, string targetRoot, BuildFlavor? buildFlavor = null,
                                  string platform = null, BrandName brandName = BrandName.None)
        {
            if (string.IsNullOrEmpty(copyFilesXmlPath))
            {
                throw new ArgumentNullException("copyFilesXmlPath");
            }

            if (string.IsNullOrEmpty(targetRoot))
            {
                throw new ArgumentNullException("targetRoot");
            }

            var xmlPath = ResolveExisting(Path.GetFullPath(Normalize(copyFilesXmlPath)));
            if (!File.Exists(xmlPath))
            {
                throw new FileNotFoundException("Copy-files XML not found: " + copyFilesXmlPath, copyFilesXmlPath);
            }

            var sourceBase = string.IsNullOrWhiteSpace(sourceRoot) ? null : ResolveExisting(Path.GetFullPath(Normalize(sourceRoot)));
            if (sourceBase == null || !Directory.Exists(sourceBase))
            {
                sourceBase = Path.GetDirectoryName(xmlPath);
            }

            var targetBase = Path.GetFullPath(Normalize(targetRoot));
            var context = new CopyContext(xmlPath, buildFlavor, platform, brandName);
            var copied = new List<string>();

            foreach (var entry in ReadEntries(xmlPath))
            {
                if (!context.Includes(entry))
                {
                    continue;
                }

                copied.AddRange(CopyEntry(entry, context, sourceBase, targetBase));
            }

            return copied.ToArray();
        }

        private static IEnumerable<XElement> ReadEntries(string xmlPath)
        {
            XDocument document;
            try
            {
                document = XDocument.Load(xmlPath, LoadOptions.SetLineInfo);
            }
            catch (XmlException ex)
            {
                throw new InvalidDataException(string.Format("Copy-files XML '{0}' is not valid XML: {1}", xmlPath, ex.Message), ex);
            }

            var root = document.Root;
            if (root == null || root.Name.LocalName != RootElementName)
            {
                throw new InvalidDataException(string.Format("Copy-files XML '{0}' must have a <{1}> root element.", xmlPath, RootElementName));
            }

            foreach (var element in root.Elements())
            {
                if (element.Name.LocalName != CopyElementName)
                {
                    throw new InvalidDataException(string.Format("{0}({1}): unknown element <{2}>; only <{3}> is allowed.",
                        xmlPath, LineOf(element), element.Name.LocalName, CopyElementName));
                }

                if (string.IsNullOrWhiteSpace((string)element.Attribute("Source")))
                {
                    throw new InvalidDataException(string.Format("{0}({1}): <{2}> needs a Source.", xmlPath, LineOf(element), CopyElementName));
                }

                yield return element;
            }
        }

        private static IEnumerable<string> CopyEntry(XElement entry, CopyContext context, string sourceBase, string targetBase)
        {
            var source = context.Expand(entry, (string)entry.Attribute("Source"));
            var target = context.Expand(entry, (string)entry.Attribute("Target") ?? string.Empty);
            var newName = (string)entry.Attribute("Name");
            var optional = IsTrue(entry, "Optional");
            var recursive = IsTrue(entry, "Recursive");

            var sourcePath = Path.Combine(sourceBase, Normalize(source));
            var targetDirectory = Path.GetFullPath(Path.Combine(targetBase, Normalize(target)));

            var files = FindSourceFiles(entry, context, source, sourcePath, recursive);
            if (files.Count == 0)
            {
                if (optional)
                {
                    return Enumerable.Empty<string>();
                }

                throw new FileNotFoundException(string.Format("{0}({1}): source not found: {2} ({3})",
                    context.XmlPath, LineOf(entry), source, sourcePath), sourcePath);
            }

            if (!string.IsNullOrEmpty(newName) && files.Count != 1)
            {
                throw new InvalidDataException(string.Format("{0}({1}): Name can only rename a single file, but '{2}' gives {3} files.",
                    context.XmlPath, LineOf(entry), source, files.Count));
            }

            var copied = new List<string>();
            foreach (var file in files)
            {
                var relativeTarget = string.IsNullOrEmpty(newName) ? file.Value : Path.Combine(Path.GetDirectoryName(file.Value) ?? string.Empty, newName);
                var targetFile = Path.Combine(targetDirectory, relativeTarget);
                CopyFile(file.Key, targetFile);
                copied.Add(targetFile);
            }

            return copied;
        }

        /// <summary>
        /// The files a source stands for: full source path -> path relative to the target directory.
        /// </summary>
        private static List<KeyValuePair<string, string>> FindSourceFiles(XElement entry, CopyContext context, string source, string sourcePath, bool recursive)
        {
            var result = new List<KeyValuePair<string, string>>();
            var pattern = Path.GetFileName(sourcePath);
            var directory = Path.GetDirectoryName(sourcePath);

            if (directory != null && directory.IndexOfAny(m_Wildcards) >= 0)
            {
                throw new InvalidDataException(string.Format("{0}({1}): wildcards are only allowed in the last part of Source: {2}",
                    context.XmlPath, LineOf(entry), source));
            }

            if (pattern.IndexOfAny(m_Wildcards) >= 0)
            {
                var resolvedDirectory = ResolveExisting(Path.GetFullPath(directory));
                if (!Directory.Exists(resolvedDirectory))
                {
                    return result;
                }

                var option = recursive ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly;
                foreach (var file in Directory.GetFiles(resolvedDirectory, pattern, option).OrderBy(f => f, StringComparer.Ordinal))
                {
                    result.Add(new KeyValuePair<string, string>(file, MakeRelative(resolvedDirectory, file)));
                }

                return result;
            }

            var resolved = ResolveExisting(Path.GetFullPath(sourcePath));
            if (File.Exists(resolved))
            {
                result.Add(new KeyValuePair<string, string>(resolved, Path.GetFileName(resolved)));
            }
            else if (Directory.Exists(resolved))
            {
                foreach (var file in Directory.GetFiles(resolved, "*", SearchOption.AllDirectories).OrderBy(f => f, StringComparer.Ordinal))
                {
                    result.Add(new KeyValuePair<string, string>(file, MakeRelative(resolved, file)));
                }
            }

            return result;
        }

        private static void CopyFile(string sourceFile, string targetFile)
        {
            var directory = Path.GetDirectoryName(targetFile);
            if (!string.IsNullOrEmpty(directory))
            {
                Directory.CreateDirectory(directory);
            }

            if (File.Exists(targetFile))
            {
                var attributes = File.GetAttributes(targetFile);
                if ((attributes & FileAttributes.ReadOnly) != 0)
                {
                    File.SetAttributes(targetFile, attributes & ~FileAttributes.ReadOnly);
                }
            }

            File.Copy(sourceFile, targetFile, true);
        }

        private static string MakeRelative(string directory, string file)
        {
            var root = directory.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
            return file.StartsWith(root, StringComparison.Ordinal) ? file.Substring(root.Length) : Path.GetFileName(file);
        }

        private static string Normalize(string path)
        {
            return Path.DirectorySeparatorChar == '\\' ? path.Replace('/', '\\') : path.Replace('\\', Path.DirectorySeparatorChar);
        }

        /// <summary>
        /// The path itself when it exists; otherwise the path with each part matched case-insensitively
        /// against what exists, as far as it can be matched.
        /// </summary>
        private static string ResolveExisting(string fullPath)
        {
            if (fullPath == null || File.Exists(fullPath) || Directory.Exists(fullPath))
            {
                return fullPath;
            }

            var root = Path.GetPathRoot(fullPath);
            if (string.IsNullOrEmpty(root))
            {
                return fullPath;
            }

            var current = root;
            var parts = fullPath.Substring(root.Length).Split(new[] { Path.DirectorySeparatorChar }, StringSplitOptions.RemoveEmptyEntries);
            for (var i = 0; i < parts.Length; i++)
            {
                var exact = Path.Combine(current, parts[i]);
                if (File.Exists(exact) || Directory.Exists(exact))
                {
                    current = exact;
                    continue;
                }

                var match = Directory.Exists(current)
                    ? Directory.GetFileSystemEntries(current).FirstOrDefault(e => string.Equals(Path.GetFileName(e), parts[i], StringComparison.OrdinalIgnoreCase))
                    : null;
                if (match == null)
                {
                    return fullPath;
                }

                current = match;
            }

            return current;
        }

        private static bool IsTrue(XElement entry, string attributeName)
        {
            var value = (string)entry.Attribute(attributeName);
            return value != null && (value.Trim().Equals("true", StringComparison.OrdinalIgnoreCase) || value.Trim() == "1");
        }

        private static int LineOf(XElement element)
        {
            return ((IXmlLineInfo)element).LineNumber;
        }

        private static string[] SplitList(string value)
        {
            return value.Split(m_ListSeparators, StringSplitOptions.RemoveEmptyEntries).Select(v => v.Trim()).Where(v => v.Length > 0).ToArray();
        }

        private sealed class CopyContext
        {
            private readonly BuildFlavor? m_BuildFlavor;
            private readonly string m_Platform;
            private readonly BrandName m_BrandName;

            public CopyContext(string xmlPath, BuildFlavor? buildFlavor, string platform, BrandName brandName)
            {
                XmlPath = xmlPath;
                m_BuildFlavor = buildFlavor;
                m_Platform = string.IsNullOrWhiteSpace(platform) ? null : platform.Trim();
                m_BrandName = brandName;
            }

            public string XmlPath { get; private set; }

            public bool Includes(XElement entry)
            {
                var flavors = (string)entry.Attribute("Flavor");
                if (m_BuildFlavor.HasValue && !string.IsNullOrWhiteSpace(flavors)
                    && !SplitList(flavors).Any(f => string.Equals(f, m_BuildFlavor.Value.ToString(), StringComparison.OrdinalIgnoreCase)))
                {
                    return false;
                }

                var platforms = (string)entry.Attribute("Platform");
                if (m_Platform != null && !string.IsNullOrWhiteSpace(platforms)
                    && !SplitList(platforms).Any(p => string.Equals(Compact(p), Compact(m_Platform), StringComparison.OrdinalIgnoreCase)))
                {
                    return false;
                }

                var brands = (string)entry.Attribute("Brand");
                if (m_BrandName != BrandName.None && !string.IsNullOrWhiteSpace(brands)
                    && !SplitList(brands).Any(IsCallerBrand))
                {
                    return false;
                }

                return true;
            }

            public string Expand(XElement entry, string value)
            {
                value = Replace(entry, value, "{Flavor}", m_BuildFlavor.HasValue ? m_BuildFlavor.Value.ToString() : null);
                value = Replace(entry, value, "{Platform}", m_Platform);
                value = Replace(entry, value, "{Brand}", m_BrandName == BrandName.None ? null : m_BrandName.ToString());
                return value;
            }

            private string Replace(XElement entry, string value, string placeholder, string replacement)
            {
                if (value.IndexOf(placeholder, StringComparison.OrdinalIgnoreCase) < 0)
                {
                    return value;
                }

                if (replacement == null)
                {
                    throw new InvalidDataException(string.Format("{0}({1}): '{2}' uses {3}, but no value was given for it.",
                        XmlPath, LineOf(entry), value, placeholder));
                }

                var index = value.IndexOf(placeholder, StringComparison.OrdinalIgnoreCase);
                while (index >= 0)
                {
                    value = value.Substring(0, index) + replacement + value.Substring(index + placeholder.Length);
                    index = value.IndexOf(placeholder, index + replacement.Length, StringComparison.OrdinalIgnoreCase);
                }

                return value;
            }

            private bool IsCallerBrand(string name)
            {
                BrandName brand;
                return Enum.TryParse(name, true, out brand) && brand == m_BrandName;
            }

            private static string Compact(string platform)
            {
                return platform.Replace(" ", string.Empty);
            }
        }
    }
}
