/*
 * Acts as a minimal SMTP server for one session on a background task, answering each command and
 * keeping the transcript that Mail hands back. The constructor starts listening before launching
 * the task, so a client that connects right away is queued rather than refused. The lines of the
 * message body are stored along with the commands.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace RaltaZa.Tests
{
    /// <summary>
    /// Takes one mail on 127.0.0.1 at the port of the EmailSenderPort setting (2525) and keeps the session's lines (commands and DATA).
    /// </summary>
    public sealed class SmtpSink : IDisposable
    {
        /// <summary>
        /// Loopback only, on a fixed port, so a second sink running at the same time would fail to
        /// start.
        /// </summary>
        private readonly TcpListener m_Listener = new TcpListener(IPAddress.Loopback, 2525);
        private readonly Task<string> m_Mail;

        public SmtpSink()
        {
            m_Listener.Start();
            m_Mail = Task.Run(() => Receive());
        }

        public string Mail(int timeoutSeconds = 10)
        {
            // A timeout returns null instead of throwing; if Receive failed, Result rethrows its
            // exception wrapped in an AggregateException.
            return m_Mail.Wait(TimeSpan.FromSeconds(timeoutSeconds)) ? m_Mail.Result : null;
        }

        private string Receive()
        {
            using (var client = m_Listener.AcceptTcpClient())
            using (var stream = client.GetStream())
            using (var reader = new StreamReader(stream))
            using (var writer = new StreamWriter(stream) { AutoFlush = true, NewLine = "\r\n" })
            {
                var data = new StringBuilder();
                // Clients wait for the 220 greeting before sending their first command.
                writer.WriteLine("220 sink");
                for (string line; (line = reader.ReadLine()) != null;)
                {
                    data.AppendLine(line);
                    if (line.StartsWith("DATA"))
                    {
                        writer.WriteLine("354 go on");
                        while ((line = reader.ReadLine()) != "." && line != null) data.AppendLine(line);
                        writer.WriteLine("250 kept");
                    }
                    else if (line.StartsWith("QUIT"))
                    {
                        writer.WriteLine("221 bye");
                        break;
                    }
                    else writer.WriteLine(line.StartsWith("EHLO") ? "250 sink" : "250 ok");
                }
                return data.ToString();
            }
        }

        public void Dispose()
        {
            // Stopping the listener frees the port; if no client ever connected, the pending
            // accept in Receive ends with an exception.
            m_Listener.Stop();
        }
    }
}
