/*
 * Gets the default SQL Server instance on an agent ready and checks that it is usable. Prepare
 * first sets the MSSQLSERVER service to delayed automatic start and sets its recovery actions. It
 * then runs a series of checks that all append to one shared StringBuilder: the service is
 * running, any named MSSQL$ instances are stopped and disabled, and the version is at least 11.0.
 * The connection and permission test runs only when those checks found nothing. Any collected text
 * is logged and turned into one failure exception.
 */
using System;
using System.Linq;
using System.ServiceProcess;
using System.Text;
using ValraLor.Infrastructure.Common.Utilities;
using RaltaZa.Helpers;
using RaltaZa.Helpers.Sql;
using RaltaZa.Logging;
using RaltaZa.Runners;

namespace RaltaZa.Blocks.Agent
{
    public class PrepareSqlServicesBlock : IPrepareSqlServicesBlock
    {
        private const string ServiceName = "MSSQLSERVER";
        private readonly IWindowsServiceHelper m_WindowsServiceHelper;
        private readonly IRaltaZaLogger m_Logger;
        private readonly ISqlDbManager m_SqlDbManager;


        public PrepareSqlServicesBlock(IWindowsServiceHelper windowsServiceHelper, IRaltaZaLogger logger, ISqlDbManager sqlDbManager)
        {
            m_WindowsServiceHelper = windowsServiceHelper;
            m_Logger = logger;
            m_SqlDbManager = sqlDbManager;
        }

        public void Prepare()
        {
            SetServiceAutomaticDelayedStart();
            SetServiceAutoRecovery();

            var errors = new StringBuilder();
            VerifyServiceIsRunning(errors);
            VerifyNoneDefaultInstancesAreDisabled(errors);
            VerifyVersion(errors);
            // The connection test is skipped when earlier checks already failed, so a stopped
            // service or a wrong version does not also produce a misleading connection error.
            if (errors.Length == 0)
            {
                string error;
                if (!m_SqlDbManager.TestDbConnectionAndPermissions(out error)) errors.AppendLine(error);
            }

            if (errors.Length > 0)
            {
                m_Logger.ErrorFormat(errors.ToString());
                throw new RaltaZaFailedException("SQL Server not ready");
            }
        }

        private void SetServiceAutomaticDelayedStart()
        {
            var serviceInfo = new WindowsServiceInfo(ServiceName);
            // The helper is called when either the startup type is not Auto or delayed start is
            // off; a service that is already Auto with delayed start is left alone.
            if (serviceInfo.StartupType != WindowsServiceStartupType.Auto || serviceInfo.DelayedAutostart == false)
            {
                serviceInfo.StartupType = WindowsServiceStartupType.Auto;
                m_WindowsServiceHelper.SetDelayedAutostart(ServiceName);
            }
        }

        private void SetServiceAutoRecovery()
        {
            // Three restart actions, each paired with 60000, and the failure count resets after
            // one day.
            m_WindowsServiceHelper.SetRecoveryOptions(
                ServiceName, 
                actions: "restart/60000/restart/60000/restart/60000",
                resetTimeout: TimeSpan.FromDays(1));
        }

        private static void VerifyServiceIsRunning(StringBuilder errors)
        {
            using (var sqlService = new ServiceController(ServiceName))
            {
                if (sqlService.Status != ServiceControllerStatus.Running)
                    errors.AppendLine("Service is not started: MSSQLSERVER");
            }
        }

        private static void VerifyNoneDefaultInstancesAreDisabled(StringBuilder errors)
        {
            var services = ServiceController.GetServices();
            // Named instances have service names of the form MSSQL$<instance>. The default
            // instance, MSSQLSERVER, does not match this prefix and is not checked here.
            var sqlServices = services.Where(x => x.ServiceName.StartsWith("MSSQL$"));
            foreach (var service in sqlServices)
            {
                var serviceInfo = new WindowsServiceInfo(service.ServiceName);
                // An instance passes only when it is both stopped and disabled. A stopped instance
                // with Manual startup is still reported.
                if (service.Status != ServiceControllerStatus.Stopped || serviceInfo.StartupType != WindowsServiceStartupType.Disabled)
                    errors.AppendLine(String.Format(
                        "Service '{0}' must be stopped and disabled.", service.DisplayName));
            }
            // Every ServiceController returned by GetServices is disposed here, not only the
            // MSSQL$ ones that were checked.
            foreach (var service in services)
                service.Dispose();
        }

        /// <summary>
        /// A failure while reading the version is not thrown. Its message becomes one more error
        /// line, so Prepare still reports every problem together.
        /// </summary>
        private void VerifyVersion(StringBuilder errors)
        {
            try
            {
                var actualVersion = m_SqlDbManager.GetSqlServerVersion();
                var minVersion = new Version(11, 0);
                if (actualVersion < minVersion)
                    errors.AppendLine(string.Format("SQL Server version should be at least {0}. Actual is {1} ",
                                                    minVersion, actualVersion));
            }
            catch (Exception ex)
            {
                errors.AppendLine(ex.Message);
            }
        }
    }
}
