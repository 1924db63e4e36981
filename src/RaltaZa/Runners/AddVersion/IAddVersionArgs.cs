/*
 * Build settings plus a version string and a prefix.
 */
namespace RaltaZa.Runners.AddVersion
{
    public interface IAddVersionArgs : IBuildInfo
    {
        string Version { get; }
        string Prefix { get; }
    }
}
