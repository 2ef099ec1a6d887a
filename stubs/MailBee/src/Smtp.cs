// Stand-in for MailBee.SmtpMail (the SMTP component the program licenses): only the members the
// callers use. TestSend speaks SMTP over a socket (System.Net.Mail cannot test without sending): it
// connects to the first configured server (EHLO, so AUTH may follow) and offers the sender and
// recipients, sending no body.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Text;

namespace MailBee.SmtpMail
{
    public enum SendFailureThreshold { AllRecipientsFailed, AnyRecipientFailed }

    public enum TestSendResult { OK, NoSmtpServers, ConnectionFailed, SenderRejected, RecipientRejected, NoRecipients }

    public class SmtpServer
    {
        public string Name { get; set; }
        public int Port { get; set; } = 25;
        public string AccountName { get; set; }
        public string Password { get; set; }
    }

    public class EmailAddress
    {
        public string Email { get; set; }
    }

    public class EmailAddressCollection : List<string> { }

    public class Smtp : IDisposable
    {
        public static string LicenseKey { get; set; }

        public List<SmtpServer> SmtpServers { get; } = new List<SmtpServer>();
        public EmailAddress From { get; } = new EmailAddress();
        public EmailAddressCollection To { get; } = new EmailAddressCollection();

        /// <summary>Opens an SMTP dialogue with the first server and checks that it accepts the
        /// sender and the recipients (MAIL FROM / RCPT TO), then quits without sending data.</summary>
        public TestSendResult TestSend(SendFailureThreshold threshold)
        {
            if (SmtpServers.Count == 0) return TestSendResult.NoSmtpServers;
            if (To.Count == 0) return TestSendResult.NoRecipients;
            SmtpServer s = SmtpServers[0];
            try
            {
                using (var client = new TcpClient(s.Name, s.Port))
                using (var stream = client.GetStream())
                using (var reader = new StreamReader(stream, Encoding.ASCII))
                using (var writer = new StreamWriter(stream, Encoding.ASCII) { NewLine = "\r\n", AutoFlush = true })
                {
                    if (Reply(reader) != 2) return TestSendResult.ConnectionFailed;
                    writer.WriteLine("EHLO " + Environment.MachineName);
                    if (Reply(reader) != 2) return TestSendResult.ConnectionFailed;
                    if (!string.IsNullOrEmpty(s.AccountName))
                    {
                        writer.WriteLine("AUTH PLAIN " + Convert.ToBase64String(Encoding.UTF8.GetBytes("\0" + s.AccountName + "\0" + s.Password)));
                        if (Reply(reader) != 2) return TestSendResult.ConnectionFailed;
                    }
                    writer.WriteLine("MAIL FROM:<" + From.Email + ">");
                    if (Reply(reader) != 2) return TestSendResult.SenderRejected;
                    int failed = 0;
                    foreach (string to in To)
                    {
                        writer.WriteLine("RCPT TO:<" + to + ">");
                        if (Reply(reader) != 2) failed++;
                    }
                    writer.WriteLine("QUIT");
                    if (failed > 0 && (threshold == SendFailureThreshold.AnyRecipientFailed || failed == To.Count))
                        return TestSendResult.RecipientRejected;
                    return TestSendResult.OK;
                }
            }
            catch (Exception)
            {
                return TestSendResult.ConnectionFailed;
            }
        }

        // Reads one (possibly multi-line) reply and gives its first digit.
        static int Reply(StreamReader reader)
        {
            string line;
            do { line = reader.ReadLine(); } while (line != null && line.Length > 3 && line[3] == '-');
            return line == null || line.Length == 0 ? 0 : line[0] - '0';
        }

        public void Dispose() { }
    }
}
