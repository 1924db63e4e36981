// Stand-in for System.ServiceProcess.ServiceControllerStatus: the states the project asks for, with Windows' numbers
// (SERVICE_STOPPED, SERVICE_RUNNING), as the value "State" of a service's registry key holds them.
namespace System.ServiceProcess
{
    public enum ServiceControllerStatus
    {
        Stopped = 1,
        Running = 4
    }
}
