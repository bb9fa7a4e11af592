// Stand-in for MAPI, an outside wrapper of the Windows mail client that the project does not
// have. There is no mail client here: the message, with its attachments, is handed to the
// framework's mail classes with pickup-folder delivery, so it lands as an .eml file in the outbox
// folder ($MAPI_OUTBOX, else "IRConfigurator-outbox" under the temp folder).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Mail;

namespace IRConfigurator
{
    public class MAPI
    {
        private List<string> attachments = new List<string>();
        private List<string> recipients = new List<string>();

        private static string Outbox
        {
            get
            {
                string outbox = Environment.GetEnvironmentVariable("MAPI_OUTBOX");
                if (string.IsNullOrEmpty(outbox))
                    outbox = Path.Combine(Path.GetTempPath(), "IRConfigurator-outbox");
                return outbox;
            }
        }

        public void AddAttachment(string path)
        {
            attachments.Add(path);
        }

        public void AddRecipientTo(string email)
        {
            recipients.Add(email);
        }

        public void SendMailPopup(string subject, string body)
        {
            Directory.CreateDirectory(Outbox);
            using (MailMessage message = new MailMessage())
            {
                message.From = new MailAddress(Environment.UserName + "@localhost");
                foreach (string recipient in recipients)
                    message.To.Add(recipient);
                message.Subject = subject;
                message.Body = body;
                foreach (string path in attachments)
                    message.Attachments.Add(new Attachment(path));

                SmtpClient client = new SmtpClient("localhost");
                client.DeliveryMethod = SmtpDeliveryMethod.SpecifiedPickupDirectory;
                client.PickupDirectoryLocation = Outbox;
                client.Send(message);
            }
        }
    }
}
