/*
 * Sends a MailMessage over SMTP to the host and port fixed at construction. Each Send opens a new
 * SmtpClient and disposes it afterwards. EnableSsl and Credentials are read at every Send, so a
 * change to them applies from the next message on.
 */
using System;
using System.Net;
using System.Net.Mail;

namespace ValraLor.Infrastructure.Common.Email
{
    /// <summary>
    /// Sends mail messages through an SMTP server (System.Net.Mail.SmtpClient).
    /// </summary>
    public class EmailComposer
    {
        private readonly string m_Server;
        private readonly int m_Port;

        public EmailComposer(string server, int port)
        {
            // A null or empty server name is rejected, while the port is stored as given.
            if (string.IsNullOrEmpty(server))
            {
                throw new ArgumentNullException("server");
            }

            m_Server = server;
            m_Port = port;
        }

        /// <summary>Credentials for servers that require a login; none when null.</summary>
        public ICredentialsByHost Credentials { get; set; }

        public bool EnableSsl { get; set; }

        public void Send(MailMessage message)
        {
            if (message == null)
            {
                throw new ArgumentNullException("message");
            }

            using (var client = new SmtpClient(m_Server, m_Port))
            {
                client.DeliveryMethod = SmtpDeliveryMethod.Network;
                client.EnableSsl = EnableSsl;
                // With no Credentials set, the client's own default credential settings are left
                // as they are.
                if (Credentials != null)
                {
                    client.UseDefaultCredentials = false;
                    client.Credentials = Credentials;
                }

                client.Send(message);
            }
        }
    }
}
