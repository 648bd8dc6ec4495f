using System.Collections.Generic;

namespace Prironor.Common.Config
{
    /// <summary>Where submitted logs are mailed: the sending mailbox and the receivers.</summary>
    public class MailConfig
    {
        public MailSender Sender { get; set; }

        /// <summary>The first receiver gets the mail; the others get a copy.</summary>
        public List<string> RecvicerLst { get; set; } = new List<string>();
    }

    public class MailSender
    {
        public string MailAccount { get; set; }

        public string MailPassword { get; set; }

        public string Host { get; set; }

        public int Port { get; set; }
    }
}
