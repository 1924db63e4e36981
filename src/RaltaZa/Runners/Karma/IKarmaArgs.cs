/*
 * Build settings plus a settable configuration file path named ConfiguraionFile.
 */
namespace RaltaZa.Runners.Karma{

    public interface IKarmaArgs : IBuildInfo
    {
        string ConfiguraionFile { get; set; }
    }
}
