/*
 * Reports build progress, test results, status and artifacts either as TeamCity service messages
 * or, outside TeamCity, as plain log lines, both through the same logger. FormatInteract builds
 * the ##teamcity[command args] text, escaping substituted values. TeamCityProgressScope pairs a
 * start and finish message around a using block. ImportTestResults and PublishArtifacts emit the
 * service message even outside TeamCity.
 */
using System;
using System.Diagnostics;
using System.IO.Abstractions;
using System.Linq;
using RaltaZa.Runners;

namespace RaltaZa.Logging
{
    public class TeamCityInteractLogger : ITeamCityInteractLogger
    {
        private const string InteractConsolePrefix = "##teamcity";
        private readonly IRaltaZaLogger m_Logger;
        private readonly bool m_IsTeamCity;
        private readonly IFileSystem m_FileSystem;

        public TeamCityInteractLogger(IBuildInfo buildInfo, IRaltaZaLogger logger, IFileSystem fileSystem)
                : this(buildInfo.IsTeamCity, logger, fileSystem)
        {
        }

        internal TeamCityInteractLogger(bool isTeamCity, IRaltaZaLogger logger, IFileSystem fileSystem)
        {
            m_Logger = logger;
            m_FileSystem = fileSystem;
            m_IsTeamCity = isTeamCity;
        }

        [DebuggerStepThrough]
        public static string FormatInteract(string command, string commandArgs, params object[] argsValues)
        {
            string commandArgsString;

            // With no values the args text is used as is, so its braces and quotes are neither
            // formatted nor escaped.
            if (argsValues.Length == 0)
                commandArgsString = commandArgs;
            else
            {
                // Only substituted values are escaped; a message it's done] becomes it|'s done|]
                // so it cannot end the quoted value or the bracket early.
                var escapedArgsValues = argsValues.Select(x => Escape(x.ToString())).Cast<object>().ToArray();
                commandArgsString = string.Format(commandArgs, escapedArgsValues);
            }

            return string.Format("{0}[{1} {2}]", InteractConsolePrefix, command, commandArgsString);
        }

        private static string Escape(string output)
        {
            if (output == null) return null;

            // The pipe is doubled first so the bars added by later replacements are not doubled
            // again.
            return output.Replace("|", "||").Replace("'", "|'").Replace("]", "|]").Replace("\n", "|n").Replace("\r", "|r");
        }

        [DebuggerStepThrough]
        private void Interact(string command, string commandArgs, params object[] argsValues)
            => m_Logger.Info(FormatInteract(command, commandArgs, argsValues));

        /// <summary>
        /// Matches the prefix anywhere in the text, not just at the start.
        /// </summary>
        [DebuggerStepThrough]
        public static bool IsTeamCityInteract(string text) => text.Contains(InteractConsolePrefix);

        [DebuggerStepThrough]
        public void BuildProgress(string message)
        {
            if (m_IsTeamCity)
                Interact("progressMessage", "'{0}'", message);
            else
                m_Logger.Info(message);
        }

        [DebuggerStepThrough]
        public void BuildProgressStarted(string message)
        {
            if (m_IsTeamCity)
                Interact("progressStart", "'{0}'", message);
            else
                m_Logger.Info(message + " Started.");
        }

        [DebuggerStepThrough]
        public void BuildProgressEnded(string message)
        {
            if (m_IsTeamCity)
                Interact("progressFinish", "'{0}'", message);
            else
                m_Logger.Info(message + " Ended.");
        }

        [DebuggerStepThrough]
        public void TestPass(string testName)
        {
            // The name is interpolated straight into the args text, so Escape is not applied to
            // it.
            if (m_IsTeamCity)
                Interact("testFinished", $"name='{testName}'");
            else
                m_Logger.Info("Test passed: " + testName);
        }

        [DebuggerStepThrough]
        public void TestFailed(string testName)
        {
            if (m_IsTeamCity)
                Interact("testFailed", $"name='{testName}'");
            else
                m_Logger.Info("Test failed: " + testName);
        }

        [DebuggerStepThrough]
        public void ImportTestResults(string resultsFilePath)
        {
            // The results are copied to a fresh .trx-named temp path, which is what the message
            // points to.
            var tempFile = m_FileSystem.Path.ChangeExtension(m_FileSystem.Path.GetTempFileName(), ".trx");
            m_FileSystem.File.Copy(resultsFilePath, tempFile);
            Interact("importData", "type='mstest' path='{0}'", tempFile);
        }

        [DebuggerStepThrough]
        public ITeamCityProgressScope ProgressScope(string message)
            => new TeamCityProgressScope(this, message);

        [DebuggerStepThrough]
        public void ChangeBuildStatus(string status = null, string text = null)
        {
            if (m_IsTeamCity)
            {
                var args = string.Empty;
                // With both set, args become status='X' text='Y'; with only text, a leading space
                // remains.
                if (status != null) args = $"status='{status}'";
                if (text != null) args += $" text='{text}'";

                Interact("buildStatus", args);
            }
            else
            {
                m_Logger.Info(status + " " + text);
            }
        }

        /// <summary>
        /// Sent without checking m_IsTeamCity, unlike the progress and test methods.
        /// </summary>
        public void PublishArtifacts(string filePath) => Interact("publishArtifacts", "'{0}'", filePath);
    }

    /// <summary>
    /// Created by ProgressScope; construction sends the start message and Dispose the finish with
    /// the same text, so nested using blocks give properly paired messages.
    /// </summary>
    internal class TeamCityProgressScope : ITeamCityProgressScope
    {
        private readonly TeamCityInteractLogger m_InteractLogger;
        private readonly string m_Message;

        [DebuggerStepThrough]
        public TeamCityProgressScope(TeamCityInteractLogger interactLogger, string message)
        {
            m_InteractLogger = interactLogger;
            m_Message = message;

            m_InteractLogger.BuildProgressStarted(m_Message);
        }

        [DebuggerStepThrough]
        public void Dispose()
        {
            m_InteractLogger.BuildProgressEnded(m_Message);
        }
    }
}
