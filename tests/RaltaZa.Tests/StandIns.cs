using System.IO;

namespace RaltaZa.Tests
{
    /// <summary>
    /// Finds the stand-ins under the checkout's stubs/ folder.
    /// </summary>
    public static class StandIns
    {
        public static string Folder(string name)
        {
            var directory = new DirectoryInfo(Path.GetDirectoryName(typeof(StandIns).Assembly.Location));
            while (!Directory.Exists(Path.Combine(directory.FullName, "stubs")))
                directory = directory.Parent;
            return Path.Combine(directory.FullName, "stubs", name);
        }
    }
}
