/*
 * Runs an external executable to completion, merges its stdout and stderr, logs them, and returns
 * the exit code with the output. Failures are retried up to a given count. Each attempt builds a
 * RunProcessThread and blocks until the process ends.
 */
using System;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using ValraLor.Infrastructure.Common.Exceptions;
using ValraLor.Infrastructure.Common.Threading;
using RaltaZa.Logging;

namespace RaltaZa.Helpers
{
	/// <summary>
	/// Equality compares the exit code and the output by value.
	/// </summary>
	public class RunResult
	{
		public RunResult(int exitCode, string output)
		{
			ExitCode = exitCode;
			Output = output;
		}
		public int ExitCode { get; private set; }
		public string Output { get; private set; }

		public override bool Equals(object obj)
		{
			var r = obj as RunResult;
			return r != null && r.ExitCode == ExitCode && r.Output == Output;
		}
		public override int GetHashCode()
		{
			return ExitCode.GetHashCode() ^ Output.GetHashCode();
		}
	}

	public class ProcessRunnerHelper : IProcessRunnerHelper
	{
		private readonly IRaltaZaLogger m_Logger;

		public ProcessRunnerHelper(IRaltaZaLogger logger)
		{
			m_Logger = logger;
		}

		public RunResult Run(string execPath, string arguments, string workingDirectory = null, int retries = 0, bool throwIfFailed = true, bool logOutput = true)
		{
			// Makes retries + 1 attempts. With retries = 2, attempts 0 and 1 swallow a failure and
			// loop, and attempt 2 rethrows it. A stored run exception counts as a failure, and so
			// does a nonzero exit when throwIfFailed is set.
			for (int retryIndex = 0;; retryIndex++)
			{
				if (retryIndex > 0)
				{
					m_Logger.Warn("Retrying previous command ({0}/{1}).", retryIndex, retries);
				}
				try
				{
					m_Logger.Info("{0}> {1} {2} ", workingDirectory ?? "", execPath, arguments);

					var process = CreateProcess(execPath, arguments, workingDirectory);
					// Trim drops the joining newline when either stream is empty.
					var output = (process.ProcessOutput + Environment.NewLine + process.ProcessError).Trim();
					if (logOutput)
						m_Logger.Info(output);

					if (process.LastRunException != null)
						throw process.LastRunException;

					if (process.ExitCode != 0)
					{
						// With logging off, the output is still written when the exit code is
						// nonzero. With throwIfFailed false, a nonzero exit is returned rather
						// than thrown.
						if (!logOutput)
							m_Logger.Info(output);
						var errorMessage = string.Format("{0}: exit code {1}", Path.GetFileName(execPath), process.ExitCode);
						m_Logger.Error(errorMessage);
						if (throwIfFailed)
							throw new Exception(errorMessage);
					}

					return new RunResult(process.ExitCode, output);
				}
				catch
				{
					if (retryIndex == retries)
						throw;
				}
			}
		}

		private static RunProcessThread CreateProcess(string execPath, string arguments, string workingDirectory)
		{
			var process = new RunProcessThread(execPath, true) { ThrowExceptions = false };
			process.StartInfo.Arguments = arguments;
			// Without an explicit directory, the process starts in the executable's folder.
			process.StartInfo.WorkingDirectory = workingDirectory ?? Path.GetDirectoryName(execPath);
			process.Start();
			process.Join();
			return process;
		}
	}

	public class StartInformation
	{
		internal StartInformation()
		{
			EnvironmentVariables = new StringDictionary();
		}
		public string Arguments { get; set; }
		public string WorkingDirectory { get; set; }
		public string OutputFilename { get; set; }
		public StringDictionary EnvironmentVariables { get; set; }
	}
}
