/*
 * Deploys a script file by name and returns a string.
 */
using Autofac.Extras.DynamicProxy2;

namespace RaltaZa.Helpers.Vm
{
    [InterceptAttribute("LoggingInterceptor")]
    public interface IDeployFile
    {
        string DeployScriptFile(string filename);
    }
}
