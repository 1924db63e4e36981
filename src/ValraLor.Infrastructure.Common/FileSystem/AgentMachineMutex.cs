using System;
using System.Collections.Generic;
using System.IO;

namespace ValraLor.Infrastructure.Common.FileSystem
{
    /// <summary>
    /// A machine-wide "only one at a time" guard for agent maintenance: the first instance on the machine takes
    /// an exclusive lock on a file in the temp folder and keeps it until it is disposed or the process ends;
    /// <see cref="IsFirstMutex"/> tells whether this instance got it. The lock is an OS file lock
    /// (LockFile on Windows, fcntl under Mono on Unix), so it is seen by other processes and freed when the holder dies.
    /// </summary>
    public sealed class AgentMachineMutex : IDisposable
    {
        private const string LockFileName = "ValraLor.AgentMachineMutex.lock";

        private static readonly object m_HeldPathsLock = new object();
        private static readonly HashSet<string> m_HeldPaths = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        private FileStream m_LockStream;

        public AgentMachineMutex()
            : this(Path.Combine(Path.GetTempPath(), LockFileName))
        {
        }

        public AgentMachineMutex(string lockFilePath)
        {
            LockFilePath = Path.GetFullPath(lockFilePath);

            // file locks do not exclude threads of the same process (fcntl), so the process keeps its own list
            lock (m_HeldPathsLock)
            {
                if (m_HeldPaths.Contains(LockFilePath))
                {
                    IsFirstMutex = false;
                    return;
                }

                IsFirstMutex = TryLock();
                if (IsFirstMutex)
                {
                    m_HeldPaths.Add(LockFilePath);
                }
            }
        }

        public string LockFilePath { get; private set; }

        /// <summary>
        /// True when this instance holds the machine-wide lock (no other holder was alive when it was created).
        /// </summary>
        public bool IsFirstMutex { get; private set; }

        public void Dispose()
        {
            if (m_LockStream == null)
            {
                return;
            }

            try
            {
                m_LockStream.Unlock(0, 1);
            }
            catch (IOException)
            {
            }

            m_LockStream.Dispose();
            m_LockStream = null;

            lock (m_HeldPathsLock)
            {
                m_HeldPaths.Remove(LockFilePath);
            }
        }

        private bool TryLock()
        {
            var stream = new FileStream(LockFilePath, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.ReadWrite | FileShare.Delete);
            try
            {
                stream.Lock(0, 1);
                m_LockStream = stream;
                return true;
            }
            catch (IOException)
            {
                stream.Dispose();
                return false;
            }
        }
    }
}
