/*
 * Builds the command line argument string for a suite path.
 */
namespace RaltaZa.Blocks.VmWare
{
    public interface IInstallationFlowRunnerArgsFormatter
    {
        string GetCommandLineArgs(string suitePath);
	}
}
