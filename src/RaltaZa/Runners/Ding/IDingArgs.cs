/*
 * Build settings plus two separate flags, On and Off.
 */
namespace RaltaZa.Runners.Ding
{
    public interface IDingArgs: IBuildInfo
    {
        bool On { get; }
        bool Off { get; }
    }
}
