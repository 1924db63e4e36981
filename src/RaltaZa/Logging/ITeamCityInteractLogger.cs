/*
 * Contract for reporting progress messages, test pass or fail, imported result files, build status
 * and published artifacts.
 */
namespace RaltaZa.Logging
{
    public interface ITeamCityInteractLogger
    {
        void BuildProgress(string message);
        void BuildProgressStarted(string message);
        void BuildProgressEnded(string message);
        void TestPass(string testName);
        void TestFailed(string testName);
        void ImportTestResults(string resultsFilePath);
        ITeamCityProgressScope ProgressScope(string message);
        /// <summary>
        /// Both parameters default to null, and since defaults bind at the call site, any omitted
        /// one arrives as null through this interface.
        /// </summary>
        void ChangeBuildStatus(string status = null, string text = null);
        void PublishArtifacts(string filePath);
    }
}
