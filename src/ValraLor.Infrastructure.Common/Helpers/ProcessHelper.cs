/*
 * Finds the running processes of an executable, optionally narrowed to those whose command line
 * contains a given text. Candidates first come from Process.GetProcessesByName and are keyed by
 * id. On Unix, processes found by scanning /proc are added, which catches managed exes started
 * through an interpreter such as mono. With arguments given, each candidate's command line is read
 * from /proc on Unix or through WMI Win32_Process elsewhere, then matched case-insensitively. A
 * process whose command line cannot be read is dropped.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Management;
using System.Text;

namespace ValraLor.Infrastructure.Common.Helpers
{
    public static class ProcessHelper
    {
        /// <summary>
        /// The running processes of the executable (a name or a path, with or without ".exe") whose command line
        /// contains <paramref name="arguments"/> (every process of the executable when arguments is null or empty).
        /// On Unix a managed exe started as "mono X.exe" counts as a process of X.exe.
        /// </summary>
        public static Process[] GetProcessesByName(string exeName, string arguments = null)
        {
            if (string.IsNullOrEmpty(exeName))
            {
                throw new ArgumentNullException("exeName");
            }

            // Quotes are trimmed and backslashes become the platform separator, so a Windows-style
            // path still yields its file name on Unix. For example, "\"C:\\tools\\Agent.exe\""
            // gives exeFileName Agent.exe and processName Agent.
            var exeFileName = Path.GetFileName(exeName.Trim('"').Replace('\\', Path.DirectorySeparatorChar));
            var processName = Path.GetFileNameWithoutExtension(exeFileName);

            // Keying by process id keeps a process found by both searches from being listed twice.
            var candidates = new Dictionary<int, Process>();
            foreach (var process in Process.GetProcessesByName(processName))
            {
                candidates[process.Id] = process;
            }

            if (IsUnix)
            {
                foreach (var pid in FindUnixProcessesRunning(exeFileName))
                {
                    if (!candidates.ContainsKey(pid))
                    {
                        try
                        {
                            candidates[pid] = Process.GetProcessById(pid);
                        }
                        catch (ArgumentException)
                        {
                            // the process has exited meanwhile
                        }
                    }
                }
            }

            if (string.IsNullOrEmpty(arguments))
            {
                return candidates.Values.ToArray();
            }

            // A null command line counts as no match, so a process that exits or cannot be queried
            // during filtering is left out.
            return candidates.Values
                .Where(p =>
                {
                    var commandLine = GetCommandLine(p.Id);
                    return commandLine != null && commandLine.IndexOf(arguments, StringComparison.OrdinalIgnoreCase) >= 0;
                })
                .ToArray();
        }

        private static bool IsUnix
        {
            get { return Environment.OSVersion.Platform == PlatformID.Unix || Environment.OSVersion.Platform == PlatformID.MacOSX; }
        }

        private static IEnumerable<int> FindUnixProcessesRunning(string exeFileName)
        {
            if (!Directory.Exists("/proc"))
            {
                yield break;
            }

            foreach (var directory in Directory.GetDirectories("/proc"))
            {
                int pid;
                // Only the numeric entries of /proc are process directories; names such as "self"
                // or "cpuinfo" are skipped.
                if (!int.TryParse(Path.GetFileName(directory), out pid))
                {
                    continue;
                }

                var parts = ReadUnixCommandLineParts(pid);
                if (parts == null)
                {
                    continue;
                }

                // the program itself, or the first non-option argument of an interpreter such as mono; X.exe is also a process of X
                var program = parts.Skip(1).FirstOrDefault(part => !part.StartsWith("-"));
                // Example: the cmdline "mono --debug /opt/Agent.exe run" gives parts[0] "mono" and
                // program "/opt/Agent.exe", whose file name Agent.exe matches an exeFileName of
                // Agent.exe or Agent.
                var isMatch = new[] { parts[0], program }.Any(part => part != null &&
                    new[] { exeFileName, exeFileName + ".exe" }.Contains(Path.GetFileName(part), StringComparer.OrdinalIgnoreCase));
                if (isMatch)
                {
                    yield return pid;
                }
            }
        }

        private static string[] ReadUnixCommandLineParts(int pid)
        {
            try
            {
                var bytes = File.ReadAllBytes(Path.Combine("/proc", pid.ToString(), "cmdline"));
                // An empty cmdline file yields null, so callers skip that process the same way as
                // an unreadable one.
                if (bytes.Length == 0)
                {
                    return null;
                }

                // The arguments in cmdline are separated by NUL bytes; RemoveEmptyEntries drops
                // the empty entry that the trailing NUL would produce.
                return Encoding.UTF8.GetString(bytes).Split(new[] { '\0' }, StringSplitOptions.RemoveEmptyEntries);
            }
            catch (IOException)
            {
                return null;
            }
            catch (UnauthorizedAccessException)
            {
                return null;
            }
        }

        private static string GetCommandLine(int pid)
        {
            if (IsUnix)
            {
                var parts = ReadUnixCommandLineParts(pid);
                // Joining with spaces loses the argument boundaries, so the substring search sees
                // one flat string.
                return parts == null ? null : string.Join(" ", parts);
            }

            try
            {
                var query = "SELECT CommandLine FROM Win32_Process WHERE ProcessId = " + pid;
                using (var searcher = new ManagementObjectSearcher(query))
                using (var results = searcher.Get())
                {
                    foreach (var result in results)
                    {
                        // Only the first row is used; a null CommandLine becomes an empty string,
                        // which cannot contain the non-empty arguments being searched for.
                        return Convert.ToString(result["CommandLine"]);
                    }
                }
            }
            catch (ManagementException)
            {
            }
            catch (UnauthorizedAccessException)
            {
            }

            // Reached when WMI returns no row, for example because the process has exited, or when
            // the query fails.
            return null;
        }
    }
}
