/*
 * Build settings plus a settable MtmResultsFolder path.
 */
namespace RaltaZa.Runners.InsertToMtm
{
    public interface IInsertToMtmArgs : IBuildInfo
    {
        string MtmResultsFolder { get; set; }
    }
}
