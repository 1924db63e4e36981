/*
 * Network share paths: a file server root, a builds folder beneath it, and a tests folder beneath
 * that.
 */
namespace RaltaZa.Helpers
{
    internal static class Constants
    {
        public const string QsNas1Root = @"\\fileserver.example";
        public const string QsNas1Builds = @"\\fileserver.example\Engineering\Builds";
        public const string QsNas1BuildsTests = @"\\fileserver.example\Engineering\Builds\Tests";
    }
}
