/*
 * Sends mail through SendEmailRunner to an SmtpSink and checks the SMTP exchange the sink
 * recorded. A second test checks the failure for an attachment path that does not exist.
 */
using System.IO;
using RaltaZa.Runners;
using RaltaZa.Runners.SendEmail;
using Xunit;

namespace RaltaZa.Tests.Runners
{
    public class SendEmailRunnerTests
    {
        [Fact]
        public void SendEmail_SendsOneMessageToBothRecipientsWithTheAttachments()
        {
            using (var folder = new TempFolder())
            {
                folder.Write("a.txt", "first");
                folder.Write("b.txt", "second");
                // To is split at the semicolon into two recipients, and the *.txt wildcard matches
                // both a.txt and b.txt.
                var args = new SendEmailArgs { To = "a@localhost;b@localhost", Subject = "Hi", Body = "hello", Attachments = Path.Combine(folder.Path, "*.txt") };
                string lines;
                using (var sink = new SmtpSink())
                {
                    RunManager.GetRunner(args, typeof(SendEmailRunner)).Execute();
                    // The recorded exchange is read inside the using block, before the sink is
                    // disposed.
                    lines = sink.Mail();
                }

                // Each recipient gets its own RCPT TO in one exchange, and each attachment is
                // named by its file name alone.
                Assert.Contains("RCPT TO:<a@localhost>", lines);
                Assert.Contains("RCPT TO:<b@localhost>", lines);
                Assert.Contains("filename=a.txt", lines);
                Assert.Contains("filename=b.txt", lines);
            }
        }

        [Fact]
        public void SendEmail_MissingAttachment_FailsWithItsOwnMessage()
        {
            var args = new SendEmailArgs { To = "a@localhost", Subject = "Hi", Body = "hello", Attachments = "/nonexistent/nope.txt" };

            var exception = Assert.Throws<RaltaZaFailedException>(() => RunManager.GetRunner(args, typeof(SendEmailRunner)).Execute());

            // FailureReason must match exactly, so the missing file is reported as a runner
            // failure rather than a raw I/O exception.
            Assert.Equal("Attachment file not found", exception.FailureReason);
        }
    }
}
