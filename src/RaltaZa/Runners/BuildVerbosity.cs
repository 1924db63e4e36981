/*
 * Verbosity levels valued Min=0, Normal=1, Max=2.
 */
namespace RaltaZa.Runners
{
    public enum BuildVerbosity
    {
        Min,
        Normal,
        Max,
        /// <summary>
        /// Default shares Normal's value 1, so ToString on that value may give either name.
        /// </summary>
        Default = Normal
    }
}
