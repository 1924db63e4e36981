/*
 * Build settings plus two settable skip flags, SkipR and SkipLang.
 */
namespace RaltaZa.Runners.PrepareDevEnv
{
    public interface IPrepareDevEnvArgs : IBuildInfo
    {
        bool SkipR { get; set; }
        bool SkipLang { get; set; }
    }
}
