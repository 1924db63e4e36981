/*
 * Analyzer logging: formatted Info and Warn, Error with an exception, and TerminateWithError,
 * which returns an Exception that callers can throw.
 */
using System;

namespace RaltaZa.Blocks.BuildAnalysis
{
    public interface IAnalyzerLogger
    {
        void Info(string message, params object[] args);
        void Warn(string message, params object[] args);

        Exception TerminateWithError(string failureReason, string message, params object[] messageArgs);
        void Error(string message, Exception exception);
    }
}
