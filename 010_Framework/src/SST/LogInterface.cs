using System;
using System.Diagnostics;

namespace SSTWeb.Helper
{
    /// <summary>
    /// The application log: each entry goes to the trace listeners (the console or file the host
    /// configures) with its time, category and title; notified entries also to standard error.
    /// </summary>
    public static class LogInterface
    {
        public enum LogCategory
        {
            Information,
            Warning,
            Error
        }

        public static void WriteLog(string message, LogCategory category, string title, bool notify = true)
        {
            var entry = $"{DateTime.Now:yyyy-MM-dd HH:mm:ss} {category} {title}: {message}";
            Trace.WriteLine(entry);
            if (notify)
                Console.Error.WriteLine(entry);
        }
    }
}
