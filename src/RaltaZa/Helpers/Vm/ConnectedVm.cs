/*
 * Wraps a connected virtual machine from the Vestris VMware library. It exposes power off,
 * snapshot revert, guest login, guest program execution and screen capture, and disposes the
 * underlying machine when disposed. Power-off and revert both use a fixed 120-second timeout.
 */
using System;
using System.Drawing;
using RaltaZa.Logging;
using Vestris.VMWareLib;

namespace RaltaZa.Helpers.Vm
{
    public class ConnectedVm : IConnectedVm, IDisposable
    {
        private const int TimeoutSeconds = 120;

        private readonly IRaltaZaLogger m_Logger;

        private readonly VMWareVirtualMachine m_Vm;

        public ConnectedVm(VMWareVirtualMachine vmWareVirtualMachine, IRaltaZaLogger logger)
        {
            this.m_Vm = vmWareVirtualMachine;
            this.m_Logger = logger;
        }

        public void Shutdown()
        {
            // Only a running machine is powered off, so Shutdown on a stopped machine does
            // nothing.
            if (this.m_Vm.IsRunning)
            {
                this.m_Vm.PowerOff(0, TimeoutSeconds);
            }
        }

        public void RevertToSnapshot(string vmSnapshotName)
        {
            // The machine is powered off first, then reverted to the named snapshot, then powered
            // on. The snapshot handle is disposed before power-on.
            this.Shutdown();
            this.m_Logger.Info($"virtualMachine.Snapshots.GetNamedSnapshot VmSnapshotName:{vmSnapshotName}");
            using (var founfSnapshot = this.m_Vm.Snapshots.GetNamedSnapshot(vmSnapshotName))
            {
                this.m_Logger.Info("foundSnapshot.");
                founfSnapshot.RevertToSnapshot(0, TimeoutSeconds);
            }

            this.m_Logger.Info("virtualMachine.PowerOn");
            this.m_Vm.PowerOn();
        }

        public void LoginInGuest(string vmUser, string vmPassword)
        {
            this.m_Vm.LoginInGuest(vmUser, vmPassword);
        }

        public void RunProgramInGuest(string guestProgramName, TimeSpan timeout, string commandLineArgs = null)
        {
            // The timeout is truncated to whole seconds, e.g. 90.9 seconds becomes 90.
            var process = this.m_Vm.RunProgramInGuest(guestProgramName, commandLineArgs, (int)timeout.TotalSeconds);
            // Any non-zero guest exit code becomes an exception naming the program and its
            // arguments.
            if (process.ExitCode != 0)
            {
                throw new Exception($"Process {guestProgramName} {commandLineArgs??""} exited with exit code {process.ExitCode} ");
            }
        }

        public void RunProgramInGuest(string guestProgramName, string commandLineArgs = null)
        {
            // This overload allows eight minutes.
            this.RunProgramInGuest(guestProgramName, TimeSpan.FromMinutes(8), commandLineArgs);
        }

        public Bitmap CaptureScreenImage()
        {
            // The captured image is cast to Bitmap; callers such as TakePrintScreenBlock dispose
            // it.
            return (Bitmap)this.m_Vm.CaptureScreenImage();
        }

        public void Dispose()
        {
            ((IDisposable)this.m_Vm).Dispose();
        }
    }
}
