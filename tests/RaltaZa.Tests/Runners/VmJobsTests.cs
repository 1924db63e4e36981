using System;
using System.IO;
using RaltaZa.Runners.PrepareVm;
using RaltaZa.Runners.VmWareAutomation;
using Vestris.VMWareLib;
using Xunit;

namespace RaltaZa.Tests.Runners
{
    public class VmJobsTests : IDisposable
    {
        private readonly TempFolder m_VmState = new TempFolder();
        private readonly string m_Path = Environment.GetEnvironmentVariable("PATH");

        public VmJobsTests()
        {
            // Same stub layout as the other runner tests, five levels above the test binaries.
            var powershellStandIn = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../../stubs/powershell"));
            Environment.SetEnvironmentVariable("VM_STANDIN_ROOT", m_VmState.Path);
            Environment.SetEnvironmentVariable("PATH", powershellStandIn + Path.PathSeparator + m_Path);
            m_VmState.Write("vc/w10/snapshots/Clean/disk.txt", "clean");
            m_VmState.Write("vc/w10/disk.txt", "dirty");
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("VM_STANDIN_ROOT", null);
            Environment.SetEnvironmentVariable("PATH", m_Path);
            m_VmState.Dispose();
        }

        [Fact]
        public void Vm_Revert_LeavesTheVmAtTheSnapshotAndRunning()
        {
            RunManager.GetRunner(VmArgs("Clean"), typeof(VmRunner)).Execute();

            // The disk now holds the snapshot's content, so the revert copied it over the current
            // one.
            Assert.Equal("clean", Read("vc/w10/disk.txt"));
            Assert.Equal("Clean", Read("vc/w10/snapshot"));
            Assert.Equal("on", Read("vc/w10/powerstate"));
        }

        [Fact]
        public void Vm_RevertToAMissingSnapshot_Fails()
        {
            // A snapshot name that does not exist must raise VMWareException.
            var exception = Assert.Throws<VMWareException>(() => RunManager.GetRunner(VmArgs("Gone"), typeof(VmRunner)).Execute());

            Assert.Equal("The snapshot 'Gone' was not found", exception.Message);
            // The current disk keeps its content, so nothing was changed before the failure.
            Assert.Equal("dirty", Read("vc/w10/disk.txt"));
        }

        [Fact]
        public void PrepareVm_ClonesAndStartsTheNewVm_ThenDeletesIt()
        {
            var args = new PrepareVmArgs { HostName = "vc", User = "u", Password = "p$", VmName = "w10", SnapshotName = "Clean", NewVmName = "w10-01" };
            RunManager.GetRunner(args, typeof(PrepareVmRunner)).Execute();

            // The clone gets the snapshot's disk content, not the source VM's current one.
            Assert.Equal("clean", Read("vc/w10-01/disk.txt"));
            Assert.Equal("on", Read("vc/w10-01/powerstate"));

            // The second run names the clone as VmName and sets DeleteVm.
            args = new PrepareVmArgs { HostName = "vc", User = "u", Password = "p$", VmName = "w10-01", SnapshotName = "Clean", DeleteVm = "yes" };
            RunManager.GetRunner(args, typeof(PrepareVmRunner)).Execute();

            Assert.False(Directory.Exists(Path.Combine(m_VmState.Path, "vc/w10-01")));
            // Deleting the clone leaves the source VM in place.
            Assert.True(Directory.Exists(Path.Combine(m_VmState.Path, "vc/w10")));
        }

        private static VmArgs VmArgs(string snapshotName)
        {
            return new VmArgs { VmHostName = "vc", VmUsername = "u", VmPassword = "p", VmFileName = "w10", VmSnapshotName = snapshotName, Mode = VmRunnerMode.Revert };
        }

        private string Read(string relativePath)
        {
            return File.ReadAllText(Path.Combine(m_VmState.Path, relativePath)).Trim();
        }
    }
}
