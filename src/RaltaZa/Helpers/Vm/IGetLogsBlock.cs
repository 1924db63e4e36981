/*
 * Gets logs, reading them from the given path.
 */
using Autofac.Extras.DynamicProxy2;

namespace RaltaZa.Helpers.Vm
{
    [InterceptAttribute("LoggingInterceptor")]
    public interface IGetLogsBlock
    {
        void GetLogs(string PathToReadLogs);
    }
}
