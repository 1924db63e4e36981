/*
 * Build settings plus one settable string, MyArg1.
 */
namespace RaltaZa.Runners.Sample
{
    public interface ISampleArgs : IBuildInfo
    {
        string MyArg1 { get; set; }
    }
}
