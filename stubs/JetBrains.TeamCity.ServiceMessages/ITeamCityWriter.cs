// Stand-in for JetBrains.TeamCity.ServiceMessages' ITeamCityWriter: the service messages RaltaZa writes.
namespace JetBrains.TeamCity.ServiceMessages.Write.Special
{
    /// <summary>
    /// Only WriteBuildParameter here; the library's writer has many more messages and is
    /// IDisposable.
    /// </summary>
    public interface ITeamCityWriter
    {
        void WriteBuildParameter(string parameterName, string parameterValue);
    }
}
