/*
 * Splits the configured source list on ';' and passes each folder to the archive block along with
 * the same target root. For an entry ending in '*', it passes each subfolder the file system
 * returns instead. No state is kept between folders, and each Archive call reads the target again
 * from the arguments.
 */
using System.IO;
using Autofac.Extras.DynamicProxy2;
using RaltaZa.Blocks.Agent;
using RaltaZa.Logging;
using ValraLor.Infrastructure.Common.FileSystem;

// ReSharper disable once CheckNamespace

namespace RaltaZa.Runners.ArchiveFolder
{
    [Intercept("LoggingInterceptor")]
    public class ArchiveFolderRunner : IRunner
    {
        private readonly IArchiveFolderArgs m_Args;
        private readonly IArchiveFolderBlock m_ArchiveFolderBlock;
        private readonly IRaltaZaLogger m_Logger;
        private readonly IFileSystem m_FileSystem;

        public ArchiveFolderRunner(IArchiveFolderArgs args, IArchiveFolderBlock archiveFolderBlock, IRaltaZaLogger logger, IFileSystem fileSystem)
        {
            m_Args = args;
            m_ArchiveFolderBlock = archiveFolderBlock;
            m_Logger = logger;
            m_FileSystem = fileSystem;
        }

        public void Execute()
        {
            var foldersString = m_Args.SourceFolders;
            // Split keeps empty entries, so "A;;B" gives three folders, one of them empty. The
            // count logged below includes such entries, and they reach Archive unchanged.
            var folders = foldersString.Split(';');
            m_Logger.Info("Archiving {0} folders ...", folders.Length);
            foreach (var folder in folders)
            {
                // For example, "D:\Out\*" becomes GetDirectories("D:\Out\", "*", false), and each
                // returned path is archived. TrimEnd strips every trailing '*', not just one.
                if (folder.EndsWith("*"))
                {
                    var subDirs = m_FileSystem.GetDirectories(folder.TrimEnd('*'), "*", false);
                    foreach (var subDir in subDirs)
                        Archive(subDir);
                }
                else
                {
                    Archive(folder);
                }
            }
        }

        private void Archive(string folder)
        {
            string target = m_Args.TargetRootFolder;
            m_ArchiveFolderBlock.Archive(folder, target);
        }

        public string Name { get { return GetType().Name; } }
    }
}
