using System;

namespace RaltaZa.Helpers
{
    /// <summary>
    /// Runs the job's action; when it fails, mails the reason to the recipients of the FailureEmailRecipients setting and rethrows.
    /// </summary>
    public class SendMailOnRaltaZaFailed : ISendMailOnRaltaZaFailed
    {
        private readonly IBuildEmailSender m_BuildEmailSender;

        public SendMailOnRaltaZaFailed(IBuildEmailSender buildEmailSender)
        {
            m_BuildEmailSender = buildEmailSender;
        }

        public void WrapAction(Action action)
        {
            try
            {
                action();
            }
            catch (Exception exception)
            {
                // Only the exception message is mailed. throw keeps the original stack. If sending
                // the mail fails, that exception propagates instead.
                m_BuildEmailSender.SendEmail("RaltaZa failed", exception.Message, RaltaZaAppSettings.Instance.FailureEmailRecipients.Value, false);
                throw;
            }
        }
    }
}
