/*
 * Checks SampleRunner in process and the program's argument handling in a separate mono process.
 * Each test gets a fresh GUID-named temp folder that is also the current directory while it runs.
 * Dispose restores the current directory and deletes the folder with everything in it.
 */
using System;
using System.Diagnostics;
using System.IO;
using RaltaZa.Runners.Sample;
using ValraLor.Infrastructure.Common.CopyFiles;
using Xunit;

namespace RaltaZa.Tests.Runners
{
    public class SampleRunnerTests : IDisposable
    {
        private readonly string m_Folder;
        private readonly string m_PreviousDirectory;

        public SampleRunnerTests()
        {
            m_Folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(m_Folder);
            // On Mono under Unix, a backslash and a colon are ordinary file-name characters.
            // Path.Combine therefore treats @"C:\myfile.txt" as relative and creates a file with
            // that literal name inside the folder.
            File.WriteAllText(Path.Combine(m_Folder, @"C:\myfile.txt"), "");
            m_PreviousDirectory = Environment.CurrentDirectory;
            Environment.CurrentDirectory = m_Folder;
        }

        public void Dispose()
        {
            Environment.CurrentDirectory = m_PreviousDirectory;
            Directory.Delete(m_Folder, true);
        }

        [Fact]
        public void Sample_WritesTheArgumentAndLogsTheBlockCall()
        {
            var args = new SampleArgs { SolutionRoot = m_Folder, BuildFlavor = BuildFlavor.Debug, MyArg1 = "hello" };
            // ConsoleOutput.Of captures what Execute prints. The runner's logging of the block
            // call is checked in that captured text.
            var output = ConsoleOutput.Of(() => RunManager.GetRunner(args, typeof(SampleRunner)).Execute());

            // As with myfile.txt, "C:\bla.txt" is a file with that literal name inside the temp
            // folder.
            Assert.Equal("hello", File.ReadAllText(Path.Combine(m_Folder, @"C:\bla.txt")));
            Assert.Contains("Before: SampleBlock.Do", output);
            // The logged return value is MyArg1 "hello" followed by "1".
            Assert.Contains("Return Value: hello1", output);
        }

        [Theory]
        [InlineData("/RunnerType=Sample /SolutionRoot=. /BuildFlavor=Debug", "MyArg1 is required.")]
        [InlineData("/RunnerType=NoSuchJob", "RunnerType has an error")]
        public void InvalidArguments_PrintHelpAndExitWithInvalidArgs(string arguments, string expectedError)
        {
            var exe = typeof(Program).Assembly.Location;
            // The test's own Program assembly runs under mono with the raw argument string, so the
            // command-line parsing itself is tested.
            var startInfo = new ProcessStartInfo("mono", "\"" + exe + "\" " + arguments)
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                WorkingDirectory = m_Folder
            };

            using (var process = Process.Start(startInfo))
            {
                // Standard output is read to the end before WaitForExit, so a full pipe cannot
                // block the child while the test waits for it.
                var output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();

                // Both a missing required argument and an unknown RunnerType must end with exit
                // code 254 and print the error followed by the usage text.
                Assert.Equal(254, process.ExitCode);
                Assert.Contains(expectedError, output);
                Assert.Contains("Usage:", output);
            }
        }
    }
}
