/*
 * Drives the pitcher runners against a PitcherRemote that each test creates and disposes.
 * PitcherRunner pulls, PitcherPushRunner pushes one file, and AlveZoRunner packs a folder with its
 * pack.bat and pushes the zip. The last test points the pull at a remote that has no dev
 * repository. Results are read from files under remote.PitcherFolder or from remote.LastCommit().
 */
using System.Diagnostics;
using System.IO;
using RaltaZa.Runners;
using RaltaZa.Runners.AlveZo;
using RaltaZa.Runners.Pitcher;
using RaltaZa.Runners.PitcherPush;
using Xunit;

namespace RaltaZa.Tests.Runners
{
    public class PitcherRunnerTests
    {
        [Fact]
        public void Pitcher_PullsTheRemoteIntoTheDevFolder()
        {
            using (var remote = new PitcherRemote())
            {
                RunManager.GetRunner(new PitcherArgs(), typeof(PitcherRunner)).Execute();

                Assert.Equal("pitcher", File.ReadAllText(Path.Combine(remote.PitcherFolder, "dev", "readme.txt")));
            }
        }

        [Fact]
        public void PitcherPush_PushesTheFileAndAcceptsPushingItUnchanged()
        {
            using (var remote = new PitcherRemote())
            {
                var file = Path.Combine(remote.PitcherFolder, "dev", "a.cfg");
                Directory.CreateDirectory(Path.GetDirectoryName(file));
                File.WriteAllText(file, "x");
                var args = new PitcherPushArgs { FilePath = file };

                // Pushing the same unchanged file a second time must not throw.
                RunManager.GetRunner(args, typeof(PitcherPushRunner)).Execute();
                RunManager.GetRunner(args, typeof(PitcherPushRunner)).Execute();

                // The commit message is "Updating <full path> to pitcher", a blank line, then the
                // path relative to the dev folder followed by a newline.
                Assert.Equal("Updating " + file + " to pitcher\n\na.cfg\n", remote.LastCommit());
            }
        }

        [Fact]
        public void Qpm_PacksThePackageAndPushesItsZipToThePitcher()
        {
            using (var remote = new PitcherRemote())
            using (var package = new TempFolder())
            {
                // pack.bat is really a shell script made executable with chmod. It writes
                // MyPkg.zip into the directory it runs in.
                Process.Start("chmod", "+x " + package.Write("pack.bat", "#!/bin/sh\necho packed > MyPkg.zip\n")).WaitForExit();
                var zip = Path.Combine(remote.PitcherFolder, "dev", "packages", "MyPkg.zip");
                Directory.CreateDirectory(Path.GetDirectoryName(zip));
                // The finally restores this directory even when Execute throws, so later tests
                // still resolve relative paths from the same place.
                var currentDirectory = Directory.GetCurrentDirectory();
                var args = new AlveZoArgs { PackagePath = package.Path, PitcherRelativePath = "packages", PackageName = "MyPkg", IgnoreCheckout = true };
                try
                {
                    RunManager.GetRunner(args, typeof(AlveZoRunner)).Execute();
                }
                finally
                {
                    Directory.SetCurrentDirectory(currentDirectory);
                }

                // The relative path is PitcherRelativePath plus the package name and ".zip":
                // "packages" + "/MyPkg.zip".
                Assert.Equal("Updating " + zip + " to pitcher\n\npackages/MyPkg.zip\n", remote.LastCommit());
            }
        }

        [Fact]
        public void Pitcher_RemoteWithoutDevRepository_FailsThePull()
        {
            using (var remote = new PitcherRemote())
            {
                // The PitcherRemote variable is set to the pitcher folder itself, which holds no
                // dev repository. The pull therefore exits with code 1.
                System.Environment.SetEnvironmentVariable("PitcherRemote", remote.PitcherFolder);

                var exception = Assert.Throws<RaltaZaFailedException>(() => RunManager.GetRunner(new PitcherArgs(), typeof(PitcherRunner)).Execute());

                Assert.Equal("Pull exited: 1", exception.FailureReason);
            }
        }
    }
}
