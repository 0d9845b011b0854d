using System;
using System.Net.Mail;

namespace Zennotia.CalApp.Common
{
	/// <summary>
	/// Provides helper methods for sending e-mail messages.
	/// </summary>
	public class EmailMessage
	{
		/// <summary>
		/// Sends the email. Log any errors that occur, and re-throws the
		/// original exception.
		/// </summary>
		/// <param name="from">The from.</param>
		/// <param name="to">The to.</param>
		/// <param name="subject">The subject.</param>
		/// <param name="body">The body.</param>
		public static void SendEmail(string from, string to, string subject, string body)
		{
			SendEmail(from, to, subject, body, true);
		}

		/// <summary>
		/// Sends the email.
		/// </summary>
		/// <param name="from">The from.</param>
		/// <param name="to">The to.</param>
		/// <param name="subject">The subject.</param>
		/// <param name="body">The body.</param>
		/// <param name="logError">if set to <c>true</c> log errors before
		/// re-throwing the original exception; otherwise only re-throw.</param>
		public static void SendEmail(string from, string to, string subject, string body, bool logError)
		{
			// The MailMessage constructor is inside the try, so empty or malformed addresses are
			// logged and rethrown the same way as send failures.
			try
			{
				using (MailMessage msg = new MailMessage(from, to, subject, body))
				{
					// With no host given, SmtpClient takes host, port and credentials from the
					// mail settings in the application configuration.
					SmtpClient client = new SmtpClient();
					// SmtpClient.Timeout is in milliseconds.
					client.Timeout = AppSettings.SMTPTimeout;
					client.Send(msg);
				}
			}
			catch (Exception ex)
			{
				if (logError)
				{
					MessageLog.LogException(ex);
				}

				// A bare throw keeps the original stack trace for the caller.
				throw;
			}
		}
	}
}
