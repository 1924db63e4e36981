/*
 * Checks JavascriptFileMinifier end to end on real files in a temporary folder. A valid script is
 * overwritten with a shorter form that drops its comment. A script with a syntax error makes the
 * minifier throw RaltaZaFailedException with the reason "Minify Error", after it has logged the
 * line of the error to the console.
 */
using System;
using System.IO;
using RaltaZa.Blocks.Compressor;
using RaltaZa.Logging;
using RaltaZa.Runners;
using Xunit;
using Yahoo.Yui.Compressor;

namespace RaltaZa.Tests.Blocks
{
    public class JavascriptFileMinifierTests
    {
        /// <summary>
        /// xUnit creates a new instance of the test class for each fact, so each test gets its own
        /// minifier; the logger writes to the console, which is what the syntax-error test
        /// captures.
        /// </summary>
        private readonly JavascriptFileMinifier m_Minifier = new JavascriptFileMinifier(
            new RaltaZaLogger(false, BuildVerbosity.Max), new JavaScriptCompressor(), new ValraLor.Infrastructure.Common.FileSystem.FileSystem());

        [Fact]
        public void MinifySingleFile_RewritesTheFileMinified()
        {
            using (var folder = new TempFolder())
            {
                var script = folder.Write("app.js", "function add(first, second) {\n    // sum\n    return first + second;\n}\nwindow.add = add;\n");

                m_Minifier.MinifySingleFile(script);

                var minified = File.ReadAllText(script);
                Assert.DoesNotContain("// sum", minified);
                Assert.Contains("window.add", minified);
                // The source is 88 characters; removing the 10-character comment alone leaves 78,
                // so getting under 60 also needs the whitespace squeezed out.
                Assert.True(minified.Length < 60);
            }
        }

        [Fact]
        public void MinifySingleFile_SyntaxError_FailsAndLogsItsLine()
        {
            using (var folder = new TempFolder())
            {
                // Only the second line, "var b = (2 + ;", is invalid, so the logged line number
                // must be 2.
                var script = folder.Write("broken.js", "var a = 1;\nvar b = (2 + ;\n");
                // The Throws assertion runs inside ConsoleOutput.Of so that everything logged
                // while the minifier fails comes back as text.
                var output = ConsoleOutput.Of(() => Assert.Equal("Minify Error", Assert.Throws<RaltaZaFailedException>(() => m_Minifier.MinifySingleFile(script)).FailureReason));

                Assert.Contains("in line 2", output);
            }
        }
    }
}
