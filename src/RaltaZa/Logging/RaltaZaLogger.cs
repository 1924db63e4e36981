/*
 * log4net-backed logger that filters messages by build verbosity and, on TeamCity builds, wraps
 * them as TeamCity service messages before writing them to both log4net and Trace. Debug is
 * emitted only at Max verbosity, Info at Default or above, and warnings and errors always. Text
 * that is already a TeamCity interaction is passed through without being wrapped again.
 */
using System;
using System.Diagnostics;
using log4net;
using log4net.Config;
using RaltaZa.Runners;
using ValraLor.Infrastructure.Common.Attributes;

namespace RaltaZa.Logging
{
    public class RaltaZaLogger : IRaltaZaLogger
    {
        private readonly bool m_IsTeamCityBuild;
        private readonly BuildVerbosity m_Verbosity;
        private readonly ILog m_InnerLogger;

        public RaltaZaLogger(IBuildInfo buildInfo)
            : this(buildInfo.IsTeamCity, buildInfo.Verbosity)
        {
        }

        /// <summary>
        /// Lets callers without an IBuildInfo set the flags directly. log4net is configured again
        /// from the application config each time a logger is constructed.
        /// </summary>
        internal RaltaZaLogger(bool isTeamCityBuild, BuildVerbosity verbosity)
        {
            m_IsTeamCityBuild = isTeamCityBuild;
            m_Verbosity = verbosity;
            XmlConfigurator.Configure();
            m_InnerLogger = LogManager.GetLogger("RaltaZa");
        }

        /// <summary>
        /// Keeps text that is already a TeamCity service message from being wrapped a second time.
        /// </summary>
        private bool ShouldInteractWithTeamCity(string msg)
        {
            return m_IsTeamCityBuild && !TeamCityInteractLogger.IsTeamCityInteract(msg);
        }

        [DebuggerStepThrough]
        [StringFormatMethod("msg")]
        public void Debug(string msg, params object[] args)
        {
            // If the build is not verbose we ignore this call
            if (m_Verbosity != BuildVerbosity.Max)
                return;

            msg = FormatMessage(msg, args);

            if (ShouldInteractWithTeamCity(msg))
                msg = TeamCityInteractLogger.FormatInteract("message", "text='{0}'", msg);

            m_InnerLogger.Debug(msg);
            Trace.WriteLine(msg);
        }

        [DebuggerStepThrough]
        [StringFormatMethod("msg")]
        public void Info(string msg, params object[] args)
        {
            // If the build is not verbose we ignore this call
            if (m_Verbosity < BuildVerbosity.Default)
                return;

            msg = FormatMessage(msg, args);

            if (ShouldInteractWithTeamCity(msg))
                msg = TeamCityInteractLogger.FormatInteract("message", "text='{0}'", msg);

            m_InnerLogger.Info(msg);
            Trace.WriteLine(msg);
        }

        [DebuggerStepThrough]
        [StringFormatMethod("msg")]
        public void Warn(string msg, params object[] args)
        {
            msg = FormatMessage(msg, args);

            if (ShouldInteractWithTeamCity(msg))
                msg = TeamCityInteractLogger.FormatInteract("message", "text='{0}' status='WARNING'", msg);

            m_InnerLogger.Warn(msg);
            Trace.WriteLine(msg);
        }

        [DebuggerStepThrough]
        [StringFormatMethod("msg")]
        public void ErrorFormat(string msg, params object[] args)
        {
            msg = FormatMessage(msg, args);

            if (ShouldInteractWithTeamCity(msg))
                msg = TeamCityInteractLogger.FormatInteract("message", "text='{0}' status='ERROR'", msg);

            m_InnerLogger.Error(msg);
            Trace.WriteLine(msg);
        }

        /// <summary>
        /// Unlike the other methods, the message is never run through string.Format, so braces stay
        /// literal. When an exception is given, log4net receives it separately from the text.
        /// </summary>
        [DebuggerStepThrough]
        public void Error(object msg, Exception exception = null)
        {
            if (ShouldInteractWithTeamCity(msg.ToString()))
                msg = TeamCityInteractLogger.FormatInteract("message", "text='{0}' status='ERROR'", msg);

            if (exception == null)
                m_InnerLogger.Error(msg);
            else m_InnerLogger.Error(msg, exception);

            Trace.WriteLine(msg);
        }

        /// <summary>
        /// Formats only when arguments are given, so text with braces and no arguments passes
        /// through as is. A bad pattern does not throw. For example, "Value {0" with one argument
        /// becomes "Error while trying to format message 'Value {0': " followed by the exception's
        /// message.
        /// </summary>
        [DebuggerStepThrough]
        [StringFormatMethod("msg")]
        private static string FormatMessage(string msg, object[] args)
        {
            // Verify the message needs to be formatted
            if (args.Length > 0)
            {
                try
                {
                    msg = string.Format(msg, args);
                }
                catch (Exception ex)
                {
                    msg = string.Format("Error while trying to format message '{0}': {1}", msg, ex.Message);
                }
            }
            return msg;
        }
    }
}
