/*
 * Runs KarmaRunner on a temporary folder that holds a Karma config and one Jasmine spec. The
 * expected value written into the spec is the only thing that changes between cases. With "2",
 * expect(1 + 1).toBe(2) passes and Execute returns normally. With "3", the spec fails and Execute
 * must throw RaltaZaFailedException.
 */
using RaltaZa.Runners;
using RaltaZa.Runners.Karma;
using Xunit;

namespace RaltaZa.Tests.Runners
{
    public class KarmaRunnerTests
    {
        // headless chromium as root, without the background connections this closed network refuses
        private const string KarmaConfig = @"module.exports = function (config) {
    config.set({ frameworks: ['jasmine'], files: ['*.spec.js'], browsers: ['Headless'], singleRun: true, colors: false,
        listenAddress: '127.0.0.1', hostname: '127.0.0.1',
        customLaunchers: { Headless: { base: 'ChromiumHeadless', flags: ['--no-sandbox', '--disable-gpu', '--disable-quic', '--no-first-run',
            '--disable-background-networking', '--disable-component-update', '--disable-sync'] } } });
};";

        [Theory]
        [InlineData("2", true)]
        [InlineData("3", false)]
        public void Karma_PassesWithPassingSpecsAndFailsOnAFailingOne(string expected, bool passes)
        {
            using (var folder = new TempFolder())
            {
                // The config's files pattern '*.spec.js' resolves against the config file's own
                // folder, so the spec must sit beside it in js/.
                folder.Write("js/karma.conf.js", KarmaConfig);
                folder.Write("js/sum.spec.js", "describe('sum', function () { it('adds', function () { expect(1 + 1).toBe(" + expected + "); }); });");
                // ConfiguraionFile is given relative to SolutionRoot, which is the temporary
                // folder.
                var args = new KarmaArgs { SolutionRoot = folder.Path, ConfiguraionFile = "js/karma.conf.js" };

                var runner = RunManager.GetRunner(args, typeof(KarmaRunner));

                if (passes)
                    runner.Execute();
                else
                    Assert.Contains("Karma failed on", Assert.Throws<RaltaZaFailedException>(() => runner.Execute()).Message);
            }
        }
    }
}
