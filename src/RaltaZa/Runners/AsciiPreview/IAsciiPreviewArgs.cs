/*
 * Build settings extended by a single AsciiName value.
 */
namespace RaltaZa.Runners.AsciiPreview
{
    public interface IAsciiPreviewArgs : IBuildInfo
    {
        string AsciiName { get; }
    }
}
