using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;
using ValraLor.Infrastructure.Common.Exceptions;

namespace ValraLor.Infrastructure.Common.Threading
{
    /// <summary>
    /// Runs a process on a background thread: Start, then Join to wait for it. With captureOutput the process's
    /// standard output and error are read into <see cref="ProcessOutput"/> / <see cref="ProcessError"/>, raised line by line
    /// through <see cref="OnProcessOutput"/> and, when <see cref="RunProcessStartInfo.OutputFilename"/> is set, written to that file.
    /// A failure to run the process is kept in <see cref="LastRunException"/> and, when <see cref="ThrowExceptions"/> is set
    /// (the default), thrown from <see cref="Join"/>.
    /// </summary>
    public class RunProcessThread
    {
        private readonly string m_FileName;
        private readonly bool m_CaptureOutput;
        private readonly object m_OutputLock = new object();
        private readonly StringBuilder m_Output = new StringBuilder();
        private readonly StringBuilder m_Error = new StringBuilder();
        private Thread m_Thread;
        private StreamWriter m_OutputFileWriter;

        public RunProcessThread(string fileName, bool captureOutput)
        {
            if (string.IsNullOrEmpty(fileName))
            {
                throw new ArgumentNullException("fileName");
            }

            m_FileName = fileName.Trim().Trim('"');
            // a Windows program named by its full path (C:\...\x.exe) that is not there is, away from Windows, the program x.exe found through PATH
            if (Path.DirectorySeparatorChar == '/' && m_FileName.Length > 2 && m_FileName[1] == ':' && m_FileName[2] == '\\' && !File.Exists(m_FileName))
            {
                m_FileName = m_FileName.Substring(m_FileName.LastIndexOf('\\') + 1);
            }
            m_CaptureOutput = captureOutput;
            StartInfo = new RunProcessStartInfo();
            ThrowExceptions = true;
            ExitCode = -1;
        }

        /// <summary>Raised for every line the process writes to its standard output.</summary>
        public event Action<string> OnProcessOutput;

        public RunProcessStartInfo StartInfo { get; private set; }

        public bool ThrowExceptions { get; set; }

        /// <summary>The process's exit code; -1 until it has exited (or when it could not be started).</summary>
        public int ExitCode { get; private set; }

        public string ProcessOutput
        {
            get
            {
                lock (m_OutputLock)
                {
                    return m_Output.ToString();
                }
            }
        }

        public string ProcessError
        {
            get
            {
                lock (m_OutputLock)
                {
                    return m_Error.ToString();
                }
            }
        }

        public bool HasOutput
        {
            get { return ProcessOutput.Trim().Length > 0; }
        }

        public bool HasError
        {
            get { return ProcessError.Trim().Length > 0; }
        }

        public Exception LastRunException { get; private set; }

        public void Start()
        {
            if (m_Thread != null)
            {
                throw new InvalidOperationException("The process thread was already started.");
            }

            m_Thread = new Thread(Run) { IsBackground = true, Name = "RunProcessThread " + Path.GetFileName(m_FileName) };
            m_Thread.Start();
        }

        /// <summary>
        /// Waits until the process has exited and its output has been read.
        /// </summary>
        public void Join()
        {
            if (m_Thread == null)
            {
                throw new InvalidOperationException("The process thread was not started.");
            }

            m_Thread.Join();

            if (ThrowExceptions && LastRunException != null)
            {
                throw new ProcessRunException(string.Format("Failed to run '{0} {1}': {2}", m_FileName, StartInfo.Arguments, LastRunException.Message), LastRunException);
            }
        }

        private void Run()
        {
            try
            {
                if (!string.IsNullOrEmpty(StartInfo.OutputFilename))
                {
                    var directory = Path.GetDirectoryName(Path.GetFullPath(StartInfo.OutputFilename));
                    if (!string.IsNullOrEmpty(directory))
                    {
                        Directory.CreateDirectory(directory);
                    }

                    m_OutputFileWriter = new StreamWriter(StartInfo.OutputFilename, false) { AutoFlush = true };
                }

                using (var process = new Process { StartInfo = CreateStartInfo() })
                {
                    if (m_CaptureOutput)
                    {
                        process.OutputDataReceived += (sender, e) => AppendLine(e.Data, m_Output, true);
                        process.ErrorDataReceived += (sender, e) => AppendLine(e.Data, m_Error, false);
                    }

                    process.Start();

                    if (m_CaptureOutput)
                    {
                        process.BeginOutputReadLine();
                        process.BeginErrorReadLine();
                    }

                    process.WaitForExit();
                    ExitCode = process.ExitCode;
                }
            }
            catch (Exception ex)
            {
                LastRunException = ex;
            }
            finally
            {
                lock (m_OutputLock)
                {
                    if (m_OutputFileWriter != null)
                    {
                        m_OutputFileWriter.Dispose();
                        m_OutputFileWriter = null;
                    }
                }
            }
        }

        private ProcessStartInfo CreateStartInfo()
        {
            var startInfo = new ProcessStartInfo(m_FileName, StartInfo.Arguments ?? string.Empty)
            {
                UseShellExecute = false,
                CreateNoWindow = true,
                RedirectStandardOutput = m_CaptureOutput,
                RedirectStandardError = m_CaptureOutput
            };

            if (!string.IsNullOrEmpty(StartInfo.WorkingDirectory))
            {
                startInfo.WorkingDirectory = StartInfo.WorkingDirectory;
            }

            foreach (KeyValuePair<string, string> variable in StartInfo.EnvironemtVariables)
            {
                startInfo.EnvironmentVariables[variable.Key] = variable.Value;
            }

            return startInfo;
        }

        private void AppendLine(string line, StringBuilder target, bool isOutput)
        {
            // a null line marks the end of the stream
            if (line == null)
            {
                return;
            }

            lock (m_OutputLock)
            {
                target.AppendLine(line);
                if (m_OutputFileWriter != null)
                {
                    m_OutputFileWriter.WriteLine(line);
                }
            }

            var handler = OnProcessOutput;
            if (isOutput && handler != null)
            {
                try
                {
                    handler(line);
                }
                catch (Exception ex)
                {
                    // a failing listener must not bring the process down from the reader thread
                    if (LastRunException == null)
                    {
                        LastRunException = ex;
                    }
                }
            }
        }
    }
}
