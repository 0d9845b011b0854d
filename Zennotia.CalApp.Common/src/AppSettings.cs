using System;
using System.Configuration;
using System.Globalization;

namespace Zennotia.CalApp.Common
{
    /// <summary>
    /// Values read from the appSettings section of the application configuration.
    /// </summary>
    public class AppSettings
    {
        /// <summary>
        /// SMTP timeout in milliseconds, from the key SMTPTimeout. SmtpClient's own default
        /// (100000) applies when the key is absent.
        /// </summary>
        public static int SMTPTimeout
        {
            get
            {
                string value = ConfigurationManager.AppSettings["SMTPTimeout"];
                if (value == null)
                    return 100000;
                return int.Parse(value, CultureInfo.InvariantCulture);
            }
        }
    }
}
