/*
 * Adds an "ANALYZER: " prefix to each message before passing it to the main logger, so
 * build-analysis entries stand out in the log.
 */
using System;
using RaltaZa.Logging;
using RaltaZa.Runners;

namespace RaltaZa.Blocks.BuildAnalysis
{
    public class AnalyzerLogger : IAnalyzerLogger
    {
        private const string Prefix = "ANALYZER: ";
        private readonly IRaltaZaLogger m_Logger;

        public AnalyzerLogger(IRaltaZaLogger logger)
        {
            m_Logger = logger;
        }

        public void Info(string message, params object[] args)
        {
            m_Logger.Info(Prefix + message, args);
        }

        public void Warn(string message, params object[] args)
        {
            m_Logger.Warn(Prefix + message, args);
        }

        /// <summary>
        /// Formats and logs the error at once but only returns the exception, so the caller writes
        /// "throw logger.TerminateWithError(...)". The failure reason becomes the exception's
        /// message, and the formatted text goes only to the log.
        /// </summary>
        public Exception TerminateWithError(
            string failureReason, string message, params object[] messageArgs)
        {
            m_Logger.Error(Prefix + string.Format(message, messageArgs));
            return new RaltaZaFailedException(failureReason);
        }

        public void Error(string message, Exception exception)
        {
            m_Logger.Error(Prefix + message, exception);
        }
    }
}
