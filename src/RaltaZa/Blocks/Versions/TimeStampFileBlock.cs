/*
 * Writes and reads a build stamp file: an XML record of version, patch version, source control
 * root, solution root, changeset and local time, kept under a fixed file name inside a given
 * folder. CreateTimeStampFile makes sure the folder exists and removes any earlier stamp. It then
 * fills a TimeStampInfo and serializes it. ReadTimeStampFile deserializes the same type from the
 * same path. Both methods build the path through GetTimeStampFilePath, so writer and reader agree
 * on the name. Every file operation goes through the injected file system abstraction.
 */
using System.IO;
using System.Xml.Serialization;
using RaltaZa.Runners;
using ValraLor.Infrastructure.Common.FileSystem;

namespace RaltaZa.Blocks.Versions
{
    public class TimeStampFileBlock : ITimeStampFileBlock
    {
        private readonly IBuildInfo m_BuildInfo;
        private readonly IFileSystem m_FileSystem;

        public const string TimeStampFilename = "TimeStamp.txt";

        public TimeStampFileBlock(IBuildInfo buildInfo, IFileSystem fileSystem)
        {
            m_BuildInfo = buildInfo;
            m_FileSystem = fileSystem;
        }

        /// <summary>
        /// version and patchVersion must not be null, because ToString is called on each of them.
        /// </summary>
        public void CreateTimeStampFile(string timeStampFolder, System.Version version, System.Version patchVersion, string sourceControlRoot, int changeset)
        {
            // The folder is created first so that the open below has a directory to write into.
            m_FileSystem.CreateDirectory(timeStampFolder);

            var timeStampFilePath = GetTimeStampFilePath(timeStampFolder);

            // Any stamp left from an earlier run is deleted, so the file holds only this call's
            // record.
            if (m_FileSystem.FileExists(timeStampFilePath))
                m_FileSystem.DeleteFile(timeStampFilePath, false);

            // DateTime.Now is local time, so the stamp records the writing machine's clock rather
            // than UTC.
            var timeStampInfo = new TimeStampInfo
                                    {
                                        Version = version.ToString(),
                                        PatchVersion = patchVersion.ToString(),
                                        SourceControlRoot = sourceControlRoot,
                                        SolutionRoot = m_BuildInfo.SolutionRoot,
                                        Changeset = changeset,
                                        DateTime = System.DateTime.Now,
                                     };

            var ser = new XmlSerializer(typeof(TimeStampInfo));
            // FileShare.None keeps other handles out while the XML is written. The using block
            // closes the stream even if serialization throws.
            using (var stream = m_FileSystem.Open(timeStampFilePath, FileMode.Create, FileAccess.ReadWrite, FileShare.None, 4096, FileOptions.None))
            {
                ser.Serialize(stream, timeStampInfo);
            }
        }

        public TimeStampInfo ReadTimeStampFile(string timeStampFolder)
        {
            var timeStampFilePath = GetTimeStampFilePath(timeStampFolder);
            var ser = new XmlSerializer(typeof(TimeStampInfo));
            // FileMode.Open needs the file to exist. FileShare.ReadWrite lets the stamp be read
            // while another handle still has it open.
            using (var stream = m_FileSystem.Open(timeStampFilePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite, 4096, FileOptions.None))
            {
                var timeStamp = ser.Deserialize(stream);

                // The serializer was built for TimeStampInfo, so the deserialized object is cast
                // back to that type.
                return (TimeStampInfo)timeStamp;
            }
        }

        private string GetTimeStampFilePath(string timeStampFolder)
        {
            return m_FileSystem.Combine(timeStampFolder, TimeStampFilename);
        }
    }
}
