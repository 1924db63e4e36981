namespace ValraLor.Infrastructure.Common.FileSystem
{
    /// <summary>
    /// How <see cref="IFileSystem.CompareFiles"/> decides that two files are equal.
    /// </summary>
    public enum FileSystemCompareMode
    {
        /// <summary>Same length and same bytes.</summary>
        CompareContent
    }
}
