using System;
using System.Diagnostics;

namespace Zennotia.CalApp.Common
{
    /// <summary>
    /// Writes the library's messages to the trace log, where the configured trace listeners
    /// receive them.
    /// </summary>
    public class MessageLog
    {
        public static void LogException(Exception ex)
        {
            Trace.TraceError(ex.ToString());
        }
    }
}
