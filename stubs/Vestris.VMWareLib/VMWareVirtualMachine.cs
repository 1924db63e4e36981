// Stand-in for Vestris.VMWareLib's VMWareVirtualMachine: a VM folder whose power state is a file, whose snapshots are
// saved copies of the folder and whose guest programs run as local processes in the VM folder.
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;

namespace Vestris.VMWareLib
{
    public partial class VMWareVirtualMachine : IDisposable
    {
        private const string PoweredOn = "on";
        private const string PoweredOff = "off";
        private const int DefaultScreenWidth = 1024;
        private const int DefaultScreenHeight = 768;

        private readonly string m_VmFolder;
        private readonly VMWareRootSnapshotCollection m_Snapshots;
        private bool m_LoggedIn;

        internal VMWareVirtualMachine(string vmFolder)
        {
            m_VmFolder = vmFolder;
            m_Snapshots = new VMWareRootSnapshotCollection(this, vmFolder);
        }

        public bool IsRunning
        {
            get
            {
                var powerStateFile = Path.Combine(m_VmFolder, StandInLayout.PowerStateFileName);
                return File.Exists(powerStateFile) && File.ReadAllText(powerStateFile).Trim() == PoweredOn;
            }
        }

        public VMWareRootSnapshotCollection Snapshots
        {
            get { return m_Snapshots; }
        }

        public void PowerOn()
        {
            WritePowerState(PoweredOn);
        }

        /// <summary>
        /// Both arguments are ignored, so the state file switches at once and the guest login is
        /// dropped, unlike VMWareLib, which passes the options and timeout to VIX.
        /// </summary>
        public void PowerOff(int powerOffOptions, int timeoutInSeconds)
        {
            WritePowerState(PoweredOff);
            m_LoggedIn = false;
        }

        /// <summary>
        /// Credentials are not checked here: any username and password log in once the power state
        /// file says on, whereas VMWareLib has the guest check them.
        /// </summary>
        public void LoginInGuest(string username, string password)
        {
            EnsureRunning();
            m_LoggedIn = true;
        }

        public Process RunProgramInGuest(string guestProgramName, string commandLineArgs, int timeoutInSeconds)
        {
            EnsureRunning();
            if (!m_LoggedIn)
            {
                throw new VMWareException("Not logged in to the guest operating system: call LoginInGuest first");
            }

            var startInfo = CreateStartInfo(guestProgramName, commandLineArgs ?? string.Empty);
            using (var process = System.Diagnostics.Process.Start(startInfo))
            {
                if (process == null)
                {
                    throw new VMWareException("The guest program " + guestProgramName + " did not start");
                }

                var exited = timeoutInSeconds > 0 ? process.WaitForExit(timeoutInSeconds * 1000) : WaitForever(process);
                if (!exited)
                {
                    process.Kill();
                    process.WaitForExit();
                    throw new VMWareException(string.Format("The guest program {0} did not end within {1} seconds", guestProgramName, timeoutInSeconds));
                }

                return new Process(process.ExitCode);
            }
        }

        public Image CaptureScreenImage()
        {
            EnsureRunning();
            var screenFile = Path.Combine(m_VmFolder, StandInLayout.ScreenFileName);
            if (!File.Exists(screenFile))
            {
                // A VM whose screen was never saved shows a black screen.
                var blank = new Bitmap(DefaultScreenWidth, DefaultScreenHeight);
                using (var graphics = Graphics.FromImage(blank))
                {
                    graphics.Clear(Color.Black);
                }

                return blank;
            }

            using (var saved = Image.FromFile(screenFile))
            {
                return new Bitmap(saved);
            }
        }

        /// <summary>
        /// Only the login flag is reset, unlike VMWareLib, which releases the VIX handle; the VM
        /// folder is left as it is.
        /// </summary>
        public void Dispose()
        {
            m_LoggedIn = false;
        }

        internal void RevertTo(string snapshotFolder)
        {
            foreach (var directory in Directory.GetDirectories(m_VmFolder))
            {
                if (!IsSnapshotsFolder(directory))
                {
                    Directory.Delete(directory, true);
                }
            }

            foreach (var file in Directory.GetFiles(m_VmFolder))
            {
                File.Delete(file);
            }

            CopyDirectory(snapshotFolder, m_VmFolder);
            File.WriteAllText(Path.Combine(m_VmFolder, StandInLayout.CurrentSnapshotFileName), Path.GetFileName(snapshotFolder));
            m_LoggedIn = false;
        }

        private bool IsSnapshotsFolder(string directory)
        {
            return string.Equals(Path.GetFileName(directory), StandInLayout.SnapshotsFolderName, StringComparison.Ordinal);
        }

        private static void CopyDirectory(string source, string target)
        {
            Directory.CreateDirectory(target);
            foreach (var file in Directory.GetFiles(source))
            {
                File.Copy(file, Path.Combine(target, Path.GetFileName(file)), true);
            }

            foreach (var directory in Directory.GetDirectories(source))
            {
                CopyDirectory(directory, Path.Combine(target, Path.GetFileName(directory)));
            }
        }

        private ProcessStartInfo CreateStartInfo(string guestProgramName, string commandLineArgs)
        {
            var program = guestProgramName;
            // A bare program name is started from the host's search path, not from the guest's.
            var isBareName = guestProgramName.IndexOfAny(new[] { '\\', '/', ':' }) < 0;
            if (!isBareName)
            {
                program = StandInLayout.ToGuestFilePath(m_VmFolder, guestProgramName);
                if (!File.Exists(program))
                {
                    throw new VMWareException(string.Format("The guest program {0} was not found (looked for {1})", guestProgramName, program));
                }
            }

            var extension = Path.GetExtension(program).ToLowerInvariant();
            var isUnix = Environment.OSVersion.Platform == PlatformID.Unix || Environment.OSVersion.Platform == PlatformID.MacOSX;
            var startInfo = isUnix && (extension == ".bat" || extension == ".cmd")
                ? new ProcessStartInfo("/bin/sh", Quote(program) + " " + commandLineArgs)
                : new ProcessStartInfo(program, commandLineArgs);

            startInfo.UseShellExecute = false;
            startInfo.WorkingDirectory = m_VmFolder;
            return startInfo;
        }

        private static string Quote(string path)
        {
            return "\"" + path.Replace("\"", "\\\"") + "\"";
        }

        private static bool WaitForever(System.Diagnostics.Process process)
        {
            process.WaitForExit();
            return true;
        }

        private void EnsureRunning()
        {
            if (!IsRunning)
            {
                throw new VMWareException("The virtual machine needs to be powered on");
            }
        }

        private void WritePowerState(string state)
        {
            File.WriteAllText(Path.Combine(m_VmFolder, StandInLayout.PowerStateFileName), state);
        }
    }
}
