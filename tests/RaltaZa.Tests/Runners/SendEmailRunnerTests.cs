using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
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
                var args = new SendEmailArgs { To = "a@localhost;b@localhost", Subject = "Hi", Body = "hello", Attachments = Path.Combine(folder.Path, "*.txt") };
                var sink = new TcpListener(IPAddress.Loopback, 2525);
                sink.Start();
                var lines = new List<string>();
                var session = new Thread(() => Receive(sink, lines));
                session.Start();
                try
                {
                    RunManager.GetRunner(args, typeof(SendEmailRunner)).Execute();
                    session.Join(5000);
                }
                finally
                {
                    sink.Stop();
                }

                Assert.Contains("RCPT TO:<a@localhost>", lines);
                Assert.Contains("RCPT TO:<b@localhost>", lines);
                Assert.Contains(lines, l => l.Contains("filename=a.txt"));
                Assert.Contains(lines, l => l.Contains("filename=b.txt"));
            }
        }

        [Fact]
        public void SendEmail_MissingAttachment_FailsWithItsOwnMessage()
        {
            var args = new SendEmailArgs { To = "a@localhost", Subject = "Hi", Body = "hello", Attachments = "/nonexistent/nope.txt" };

            var exception = Assert.Throws<RaltaZaFailedException>(() => RunManager.GetRunner(args, typeof(SendEmailRunner)).Execute());

            Assert.Equal("Attachment file not found", exception.FailureReason);
        }

        internal static void Receive(TcpListener sink, List<string> lines)
        {
            using (var client = sink.AcceptTcpClient())
            using (var reader = new StreamReader(client.GetStream()))
            using (var writer = new StreamWriter(client.GetStream()) { AutoFlush = true, NewLine = "\r\n" })
            {
                writer.WriteLine("220 sink");
                var inData = false;
                for (var line = reader.ReadLine(); line != null; line = reader.ReadLine())
                {
                    lines.Add(line);
                    if (inData && line != ".") continue;
                    inData = line.StartsWith("DATA");
                    writer.WriteLine(inData ? "354 go" : line.StartsWith("QUIT") ? "221 bye" : "250 ok");
                }
            }
        }
    }
}
