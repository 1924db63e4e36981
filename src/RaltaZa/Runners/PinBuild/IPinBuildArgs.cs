/*
 * Build settings plus credentials, a 64-bit build id and a tag.
 */
namespace RaltaZa.Runners.PinBuild
{
    public interface IPinBuildArgs : IBuildInfo
    {
        string User { get; }
        string Password { get; }
        long BuildId { get; }
        string Tag { get; }
    }
}
