/*
 * Runs EmailMessage.SendEmail against a local SMTP server started as a Python process, and checks
 * how a failing send is logged and rethrown. The first test reads host and port from the
 * configuration, waits until the port accepts connections, then reads the delivered message from
 * disk. The second test adds a trace listener to capture what reaches the trace log.
 */
using System;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Net.Configuration;
using System.Net.Sockets;
using System.Threading;
using Xunit;
using Zennotia.CalApp.Common;

namespace Tests
{
    public class EmailMessageTests
    {
        [Fact]
        public void SendEmailReachesTheConfiguredServer()
        {
            // The server listens where the test project's App.config points SmtpClient.
            SmtpSection smtp = (SmtpSection)ConfigurationManager.GetSection("system.net/mailSettings/smtp");
            string mailDir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            // aiosmtpd's Mailbox handler stores each received message as a file in a maildir, so
            // one send leaves one file under mailDir/new.
            string arguments = string.Format("-m aiosmtpd -n -l {0}:{1} -c aiosmtpd.handlers.Mailbox {2}",
                smtp.Network.Host, smtp.Network.Port, mailDir);
            using (Process server = Process.Start(new ProcessStartInfo("/usr/bin/python3", arguments) { UseShellExecute = false }))
            {
                try
                {
                    WaitForServer(smtp.Network.Host, smtp.Network.Port);
                    EmailMessage.SendEmail("unit@example.com", "lab@example.com", "Calibration done", "All points passed.");

                    string[] messages = Directory.GetFiles(Path.Combine(mailDir, "new"));
                    Assert.Single(messages);
                    string text = File.ReadAllText(messages[0]);
                    Assert.Contains("Subject: Calibration done", text);
                    Assert.Contains("All points passed.", text);
                }
                finally
                {
                    // Kill runs in finally so the server process does not outlive a failed
                    // assertion.
                    server.Kill();
                }
            }
        }

        [Fact]
        public void FailureIsLoggedUnlessToldNotToAndAlwaysRethrown()
        {
            StringWriter log = new StringWriter();
            TextWriterTraceListener listener = new TextWriterTraceListener(log);
            Trace.Listeners.Add(listener);
            try
            {
                // An empty second address makes SendEmail throw an ArgumentException; with the
                // last argument false, nothing reaches the trace log.
                Assert.ThrowsAny<ArgumentException>(() => EmailMessage.SendEmail("unit@example.com", "", "s", "b", false));
                listener.Flush();
                Assert.Equal("", log.ToString());

                // With the default for that argument, the same failure is traced, and the log
                // holds the exception's message.
                ArgumentException ex = Assert.ThrowsAny<ArgumentException>(() => EmailMessage.SendEmail("unit@example.com", "", "s", "b"));
                listener.Flush();
                Assert.Contains(ex.Message, log.ToString());
            }
            finally
            {
                Trace.Listeners.Remove(listener);
            }
        }

        static void WaitForServer(string host, int port)
        {
            // Attempts 0 to 100, 100 ms apart, give the server about ten seconds before the last
            // SocketException is rethrown.
            for (int attempt = 0; ; attempt++)
            {
                try
                {
                    using (new TcpClient(host, port))
                        return;
                }
                catch (SocketException)
                {
                    if (attempt == 100)
                        throw;
                    Thread.Sleep(100);
                }
            }
        }
    }
}
