// Stand-in for System.ServiceProcess.ServiceController over the services that the sc.exe stand-in (stubs/WindowsTools) keeps
// where Windows does, in the registry key HKLM\SYSTEM\CurrentControlSet\Services\<name> (under Mono, its file registry:
// MONO_REGISTRY_PATH). Besides Windows' values the key holds "ServiceName" (Mono's registry lowers the key names),
// "DisplayName" and the running state "State" (ServiceControllerStatus; none: stopped), which sc start/stop set too.
using System.Linq;
using System.Threading;
using Microsoft.Win32;

namespace System.ServiceProcess
{
    public class ServiceController : IDisposable
    {
        private const string ServicesKey = @"SYSTEM\CurrentControlSet\Services";

        public ServiceController(string name)
        {
            ServiceName = name;
        }

        public string ServiceName { get; private set; }

        public string DisplayName
        {
            get { return (string)ReadValue("DisplayName") ?? ServiceName; }
        }

        public ServiceControllerStatus Status
        {
            get { return (ServiceControllerStatus)Convert.ToInt32(ReadValue("State") ?? ServiceControllerStatus.Stopped); }
        }

        public static ServiceController[] GetServices()
        {
            using (var services = Registry.LocalMachine.OpenSubKey(ServicesKey))
            {
                if (services == null)
                    return new ServiceController[0];
                return services.GetSubKeyNames().Select(name =>
                {
                    using (var service = services.OpenSubKey(name))
                    {
                        return new ServiceController((string)service.GetValue("ServiceName") ?? name);
                    }
                }).ToArray();
            }
        }

        /// <summary>
        /// Start and Stop write the final state at once, so no pending state is ever seen, and
        /// starting a running or stopping a stopped service does not throw
        /// InvalidOperationException as Windows' ServiceController does.
        /// </summary>
        public void Start()
        {
            WriteState(ServiceControllerStatus.Running);
        }

        public void Stop()
        {
            WriteState(ServiceControllerStatus.Stopped);
        }

        public void WaitForStatus(ServiceControllerStatus desiredStatus, TimeSpan timeout)
        {
            var end = DateTime.UtcNow + timeout;
            while (Status != desiredStatus)
            {
                if (DateTime.UtcNow >= end)
                    throw new TimeoutException(string.Format("Time out has expired and the operation has not been completed: service '{0}' is not {1}.", ServiceName, desiredStatus));
                Thread.Sleep(250);
            }
        }

        public void Dispose()
        {
        }

        private RegistryKey OpenKey(bool writable)
        {
            var key = Registry.LocalMachine.OpenSubKey(ServicesKey + @"\" + ServiceName, writable);
            if (key == null)
                throw new InvalidOperationException(string.Format("Service {0} was not found on computer '.'.", ServiceName));
            return key;
        }

        private object ReadValue(string name)
        {
            using (var key = OpenKey(false))
            {
                return key.GetValue(name);
            }
        }

        private void WriteState(ServiceControllerStatus status)
        {
            using (var key = OpenKey(true))
            {
                key.SetValue("State", (int)status);
            }
        }
    }
}
