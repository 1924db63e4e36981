/*
 * Builds and sends one mail message using SMTP settings read from the application settings.
 * SendEmail reads the server, port, SSL flag, credentials and sender address on every call. It
 * splits the semicolon-separated recipient, CC and attachment strings into a MailMessage and hands
 * that message to an EmailComposer. Attachment paths first go through GetAttachmentFiles, which
 * expands wildcards through the injected file system and checks that each resolved file exists. A
 * missing file stops the send with an exception before anything is attached.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Abstractions;
using System.Net;
using System.Net.Mail;
using MoreLinq;
using RaltaZa.Runners;
using ValraLor.Infrastructure.Common.Email;

namespace RaltaZa.Helpers
{
    public class EmailSender : IEmailSender
    {
        private readonly IFileSystem m_FileSystem;
        private readonly Logging.IRaltaZaLogger m_Logger;

        public EmailSender(IFileSystem fileSystem, Logging.IRaltaZaLogger logger)
        {
            m_FileSystem = fileSystem;
            m_Logger = logger;
        }

        /// <summary>
        /// Each of these properties reads the settings singleton on every access, so a settings
        /// change is picked up by the next send.
        /// </summary>
        private static string EmailFrom { get { return RaltaZaAppSettings.Instance.EmailSenderFrom.Value; } }
        private static int EmailSmtpPort { get { return RaltaZaAppSettings.Instance.EmailSenderPort.Value; } }
        private static bool EmailSmtpEnableSsl { get { return RaltaZaAppSettings.Instance.EmailSenderEnableSsl.Value; } }
        private static string EmailSmtpUser { get { return RaltaZaAppSettings.Instance.EmailSenderUser.Value; } }
        private static string EmailSmtpPassword { get { return RaltaZaAppSettings.Instance.EmailSenderPassword.Value; } }
        private static string EmailSmtpServer { get { return RaltaZaAppSettings.Instance.EmailSenderServer.Value; } }

        public void SendEmail(string subject, string body, string recipients, bool isBodyHtml, string attachments = null, string ccRecipients = null)
        {
            var sender = new EmailComposer(EmailSmtpServer, EmailSmtpPort);

			// Credentials are assigned only when a user name is configured, and the password is
			// sent alongside it.
			if (!String.IsNullOrEmpty(EmailSmtpUser))
                sender.Credentials = new NetworkCredential(EmailSmtpUser, EmailSmtpPassword);

            sender.EnableSsl = EmailSmtpEnableSsl;

            MailAddress fromAddress;
            // With a semicolon, the text before the first semicolon is the address and the text
            // after it is the display name. Anything after a second semicolon is ignored.
            if (EmailFrom.Contains(";"))
            {
                var fromSplitted = EmailFrom.Split(';');
                fromAddress = new MailAddress(fromSplitted[0], fromSplitted[1]);
            }
            else
            {
                fromAddress = new MailAddress(EmailFrom);
            }

            // The first entry becomes the primary To address in the MailMessage constructor. The
            // loop below adds the remaining entries to To.
            var recipientsList = recipients.Split(';');

            using (var message = new MailMessage(fromAddress, new MailAddress(recipientsList[0])))
            {
                for (int i = 1; i < recipientsList.Length; i++)
                {
                    message.To.Add(recipientsList[i]);
                }

                if (!String.IsNullOrEmpty(ccRecipients))
                {
                    var ccRecipientsList = ccRecipients.Split(';');
                    // ForEach here is the MoreLinq extension over the split array, adding each
                    // entry to CC.
                    ccRecipientsList.ForEach(i => message.CC.Add(i));
                }

                message.Subject = subject;
                message.IsBodyHtml = isBodyHtml;
                message.Body = body;

                if (!String.IsNullOrEmpty(attachments))
                {
                    // All attachment paths are resolved and checked before any Attachment is
                    // created, so a bad path fails the whole send.
                    var attachmentFileNames = GetAttachmentFiles(attachments);

                    foreach (var attachment in attachmentFileNames)
                    {
                        message.Attachments.Add(new Attachment(attachment));
                    }

                }

                sender.Send(message);
            }
        }

        private string[] GetAttachmentFiles(string attachments)
        {
            var result = new List<string>();
            // RemoveEmptyEntries drops blanks, so "a.txt;;b.txt" yields two entries.
            foreach (string attachment in attachments.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
            {
                // A path containing "*" is split into folder and mask. For example,
                // "C:\logs\*.txt" lists every .txt file in C:\logs. A mask matching nothing adds
                // no files.
                if (attachment.Contains("*"))
                {
                    string fileMask = Path.GetFileName(attachment);
                    string directory = Path.GetDirectoryName(attachment);
                    result.AddRange(m_FileSystem.Directory.GetFiles(directory, fileMask));
                }
                else
                {
                    result.Add(attachment);
                }
            }

            // Existence is checked after wildcard expansion. The first missing file is logged, and
            // a RaltaZaFailedException is thrown.
            foreach (var file in result)
            {
                if (!m_FileSystem.File.Exists(file))
                {
                    m_Logger.ErrorFormat("Attachment file not found: " + file);
                    throw new RaltaZaFailedException("Attachment file not found");
                }
            }
            return result.ToArray();
        }
    }
}
