/*
 * Deletes a file if it exists, retrying with growing waits while deletion throws IOException.
 */
using System;
using System.IO.Abstractions;
using Polly;

namespace RaltaZa.Blocks.Tests
{
    public class FileDeleter : IFileDeleter
    {
        private readonly IFileSystem m_FileSystem;

        public FileDeleter(IFileSystem fileSystem)
        {
            m_FileSystem = fileSystem;
        }

        public void DeleteFile(string filePath)
        {
            // Up to five retries wait 1, 2, 3, 4 and 5 seconds, 15 seconds in all; each retry
            // callback also tries the delete and swallows its own IOException, and if the final
            // attempt still fails the IOException reaches the caller. Other exception types are
            // not handled and propagate at once.
            Policy.Handle<System.IO.IOException>()
                .WaitAndRetry(new[]
                {
                    TimeSpan.FromSeconds(1),
                    TimeSpan.FromSeconds(2),
                    TimeSpan.FromSeconds(3),
                    TimeSpan.FromSeconds(4),
                    TimeSpan.FromSeconds(5)
                },
                (e, c) =>
                {
                    try
                    {
                        if (m_FileSystem.File.Exists(filePath))
                        {
                            m_FileSystem.File.Delete(filePath);
                        }
                    }
                    catch (System.IO.IOException)
                    {
                        // still locked: the policy waits and deletes again
                    }
                })
                .Execute(() =>
                {
                    // The existence check lets a repeated attempt finish without work when the
                    // retry callback has already removed the file.
                    if (m_FileSystem.File.Exists(filePath))
                    {
                        m_FileSystem.File.Delete(filePath);
                    }
                });
        }

    }
}
