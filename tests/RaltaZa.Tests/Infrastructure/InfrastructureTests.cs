/*
 * Three independent checks of ValraLor infrastructure. The first checks where a product's drop
 * folder lies with and without a brand. The second checks that RunProcessThread collects a child
 * process's standard output, standard error and exit code. The third checks that
 * CompressionService shrinks repetitive text and decompresses it back unchanged.
 */
using System.IO;
using System.Text;
using ValraLor.Infrastructure.Common.ConfigWizard;
using ValraLor.Infrastructure.Common.ProductInformation.Repository;
using ValraLor.Infrastructure.Common.Serialization;
using ValraLor.Infrastructure.Common.Threading;
using Xunit;

namespace RaltaZa.Tests.Infrastructure
{
    public class InfrastructureTests
    {
        [Fact]
        public void DropFolder_IsUnderTheBrandForBrandedProductsOnly()
        {
            // The same product is asked for once with a brand and once with BrandName.None.
            var repository = new BrandedProductRepository();

            var server = repository.GetBrandedProduct(ProductId.TorlatoServer, BrandName.CloudShell);
            var unbranded = repository.GetBrandedProduct(ProductId.TorlatoServer, BrandName.None);

            // A branded product's folder is drop/brand/name; the unbranded one is drop/name.
            Assert.Equal(Path.Combine("drop", "CloudShell", server.Name), server.GetDropFolder("drop"));
            Assert.Equal(Path.Combine("drop", unbranded.Name), unbranded.GetDropFolder("drop"));
        }

        [Fact]
        public void RunProcessThread_CapturesOutputErrorAndExitCode()
        {
            // Needs /bin/sh, so it runs only where a POSIX shell exists; with ThrowExceptions off
            // the test expects the non-zero exit code to be reported rather than thrown.
            var process = new RunProcessThread("/bin/sh", true) { ThrowExceptions = false };
            // The shell prints "out" to standard output and "err" to standard error (1>&2), then
            // exits with 3.
            process.StartInfo.Arguments = "-c \"echo out; echo err 1>&2; exit 3\"";

            process.Start();
            // Join waits for the thread to finish, so the results read below are complete.
            process.Join();

            Assert.Equal(3, process.ExitCode);
            Assert.Contains("out", process.ProcessOutput);
            Assert.Contains("err", process.ProcessError);
        }

        [Fact]
        public void CompressionService_RoundTripsTheContent()
        {
            var service = new CompressionService();
            // 10004 characters, 10000 of them the same, which compresses far below the original
            // size.
            var text = new string('a', 10000) + "tail";

            var compressed = CompressionService.ReadFully(service.CompressReadStream(new MemoryStream(Encoding.UTF8.GetBytes(text))));
            // Decompression reads the bytes produced above, so a mismatch in either direction
            // fails the equality check.
            var decompressed = CompressionService.ReadFully(service.DecompressReadStream(new MemoryStream(compressed)));

            Assert.True(compressed.Length < text.Length);
            Assert.Equal(text, Encoding.UTF8.GetString(decompressed));
        }
    }
}
