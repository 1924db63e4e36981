/*
 * Loads every embedded resource in this assembly whose name starts with this namespace plus the
 * given folder name. Each resource is turned into frames by the subclass's ConvertStreamToAscii
 * and exposed as a named AsciiFile. Loading happens in the base constructor, so the override runs
 * before the subclass constructor's own body.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace RaltaZa.Blocks.ParallelBuild.Logging.Console.Ascii
{
    /// <summary>
    /// All files in the folder with the resources with the name <see cref="folderName"/> should be considered as .yml files with Ascii frames in them
    /// </summary>
    internal abstract class AsciiLibraryBase
    {
        public List<AsciiFile> Files { get; private set; }

        protected AsciiLibraryBase(string embeddedResourcesFolderName)
        {
            Load(embeddedResourcesFolderName);
        }

        private void Load(string embeddedResourcesFolderName)
        {
            var resourcesPrefix = typeof(AsciiLibraryBase).Namespace + "." + embeddedResourcesFolderName + ".";

            var executingAssembly = Assembly.GetExecutingAssembly();

            var resourcesNames = executingAssembly.GetManifestResourceNames()
                                                  .Where(x => x.StartsWith(resourcesPrefix));
            var files = new List<AsciiFile>();
            foreach (var resourceName in resourcesNames)
            {
                using (var resourceStream = executingAssembly.GetManifestResourceStream(resourceName))
                {
                    // Streams are converted and disposed one at a time. The name kept is the
                    // segment just before the extension, so ...Powershell.yml gives Powershell,
                    // without the namespace or folder.
                    var frames = ConvertStreamToAscii(resourceStream);

                    //e.g. gif.Powershell.yml
                    var fileName = resourceName.Split('.').Reverse().Skip(1).Take(1).Single();
                    
                    files.Add(new AsciiFile(fileName,frames));
                }
            }

            Files = files;
        }

        /// <summary>
        /// Must return one string array per frame. The caller disposes the stream after this
        /// returns.
        /// </summary>
        protected abstract string[][] ConvertStreamToAscii(Stream resourceStream);
    }
}
