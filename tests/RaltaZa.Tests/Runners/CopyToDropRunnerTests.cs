/*
 * Tests four runners that copy build output into drop folders. Each test builds a solution in a
 * TempFolder, with a copy XML per product under Setup/Input or Build/Scripts/Copy and sources
 * under the flavor's binaries folder. CopyToDrop and CopyServerToDrop run inside a PitcherRemote,
 * whose PitcherFolder the first test checks after the run. CopyServerToDrop writes into a folder
 * named for the VM address under NetUseStandInRoot, which lies outside the TempFolder, so the test
 * deletes it itself.
 */
using System.IO;
using RaltaZa.Blocks.Setups;
using RaltaZa.Helpers;
using RaltaZa.Runners.CopyEverything;
using RaltaZa.Runners.CopyServerToDrop;
using RaltaZa.Runners.CopyToDrop;
using RaltaZa.Runners.Prepare3rdParty;
using ValraLor.Infrastructure.Common.ConfigWizard;
using ValraLor.Infrastructure.Common.CopyFiles;
using ValraLor.Infrastructure.Common.ProductInformation;
using ValraLor.Infrastructure.Common.ProductInformation.Repository;
using Xunit;

namespace RaltaZa.Tests.Runners
{
    public class CopyToDropRunnerTests
    {
        /// <summary>
        /// "{Flavor}" becomes the flavor name, so for Debug the source is Debug\Server.dll inside
        /// the Debug binaries folder, which is why the Debug test writes
        /// Binaries/Debug/Debug/Server.dll.
        /// </summary>
        private const string ServerXml = @"<CopyFiles><Copy Source=""{Flavor}\Server.dll"" Target=""bin"" /></CopyFiles>";

        [Fact]
        public void CopyToDrop_PullsThePitcherAndCopiesTheProductUnderItsBrand()
        {
            using (var remote = new PitcherRemote())
            using (var folder = new TempFolder())
            {
                // The XML sits under the product id and is named after the brand, while the
                // expected drop path is drop/CloudShell/Server.
                folder.Write(@"Setup/Input/TorlatoServer/CloudShell.xml", ServerXml);
                folder.Write(@"Binaries/Debug/Debug/Server.dll", "server");
                var args = new CopyToDropArgs { SolutionRoot = folder.Path, BuildFlavor = BuildFlavor.Debug, BrandName = BrandName.CloudShell,
                                                ProductIds = new[] { ProductId.TorlatoServer }, AlternateDropRoot = Path.Combine(folder.Path, "drop") };

                RunManager.GetRunner(args, typeof(CopyToDropRunner)).Execute();

                Assert.Equal("server", File.ReadAllText(Path.Combine(folder.Path, "drop", "CloudShell", "Server", "bin", "Server.dll")));
                // After the run, the pitcher folder is expected to contain dev/readme.txt.
                Assert.True(File.Exists(Path.Combine(remote.PitcherFolder, "dev", "readme.txt")));
            }
        }

        [Fact]
        public void CopyServerToDrop_CopiesTheServerIntoTheTempFolderOfTheVmShare()
        {
            // Computed before the using blocks so that the finally block can delete it whatever
            // happens.
            var vmShares = Path.Combine(RaltaZaAppSettings.Instance.NetUseStandInRoot.Value, "127.0.0.1");
            using (new PitcherRemote())
            using (var folder = new TempFolder())
            {
                folder.Write(@"Setup/Input/Server/Server.xml", ServerXml);
                folder.Write(@"Binaries/Release/Release/Server.dll", "server");
                var args = new CopyServerToDropArgs { SolutionRoot = folder.Path, BuildFlavor = BuildFlavor.Release, Ip_Vm = "127.0.0.1", VmUser = "u", VmPassword = "p" };
                try
                {
                    RunManager.GetRunner(args, typeof(CopyServerToDropRunner)).Execute();

                    Assert.Equal("server", File.ReadAllText(Path.Combine(vmShares, "c$", "temp", "bin", "Server.dll")));
                    // Expects exactly two log lines: a "use" of the c$ share with the given user,
                    // followed by a "delete" of the same host.
                    Assert.Equal(new[] { @"use \\127.0.0.1\c$ /user:u", @"delete \\127.0.0.1" }, File.ReadAllLines(Path.Combine(vmShares, "net-use.log")));
                }
                finally
                {
                    // Removes the VM share folder, which the TempFolder's disposal would not
                    // reach.
                    Directory.Delete(vmShares, true);
                }
            }
        }

        [Fact]
        public void CopyEverything_CopiesEveryProductOfTheSuite()
        {
            using (var folder = new TempFolder())
            {
                var args = new CopyEverythingArgs { SolutionRoot = folder.Path, BuildFlavor = BuildFlavor.Debug };
                var repository = new BrandedProductRepository();
                // For every product of the CloudShell suite, this writes a copy XML at the path
                // SetupProductInfo gives for the ValraLor brand, plus a dll whose content is the
                // product id.
                foreach (var productId in new CloudShellBrandInformation().Products)
                {
                    var info = new SetupProductInfo(repository.GetBrandedProduct(productId, BrandName.ValraLor), args);
                    folder.Write(info.CopyFilesXmlPath, @"<CopyFiles><Copy Source=""" + productId + @".dll"" Target=""."" /></CopyFiles>");
                    folder.Write(Path.Combine(args.BinariesRoot, productId + ".dll"), productId.ToString());
                }

                RunManager.GetRunner(args, typeof(CopyEverythingRunner)).Execute();

                // TorlatoServer is expected under the brand folder ValraLor/Server.
                Assert.Equal("TorlatoServer", File.ReadAllText(Path.Combine(args.DropRoot, "ValraLor", "Server", "TorlatoServer.dll")));
                // QsConfig is expected directly under its own QsConfig folder, with no brand
                // folder in the path.
                Assert.Equal("QsConfig", File.ReadAllText(Path.Combine(args.DropRoot, "QsConfig", "QsConfig.dll")));
            }
        }

        [Fact]
        public void Prepare3rdParty_CopiesTheListedFilesNextToTheListIntoTheBinaries()
        {
            using (var folder = new TempFolder())
            {
                // The source lib\Third.dll is written next to the XML, so the runner must resolve
                // it relative to the list's own folder.
                folder.Write(@"Build/Scripts/Copy/3rdParty.xml", @"<CopyFiles><Copy Source=""lib\Third.dll"" Target=""."" /></CopyFiles>");
                folder.Write(@"Build/Scripts/Copy/lib/Third.dll", "third");
                var args = new Prepare3RdPartyArgs { SolutionRoot = folder.Path, BuildFlavor = BuildFlavor.Release };

                RunManager.GetRunner(args, typeof(Prepare3rdPartyRunner)).Execute();

                Assert.Equal("third", File.ReadAllText(Path.Combine(args.BinariesRoot, "Third.dll")));
            }
        }
    }
}
