/*
 * Stands in for the logging service: every level switch starts on, default settings are exposed,
 * and every append or flush call is a no-op except for remembering an exception. Tests can read
 * the last exception passed to the error overloads to check whether code under test reported a
 * failure.
 */
using System;
using Braranex.SDK.Logging;

namespace Braranex.SDK.Tests
{
    /// <summary>
    /// The caller's logging service, as the appenders see it: level switches and settings.
    /// </summary>
    public class TestLoggingService : ILoggingService
    {
        /// <summary>
        /// All five levels start enabled, so nothing is filtered out unless a test turns a level
        /// off.
        /// </summary>
        public bool DebugLogEnabled { get; set; } = true;
        public bool InfoLogEnabled { get; set; } = true;
        public bool AlertLogEnabled { get; set; } = true;
        public bool ErrorLogEnabled { get; set; } = true;
        public bool FatalLogEnabled { get; set; } = true;
        public LoggingServiceSettings Settings { get; } = new LoggingServiceSettings();
        /// <summary>
        /// Only the two AppendError overloads that take an Exception set this, and each call
        /// replaces the previous value; AppendFatal with an exception leaves it unchanged.
        /// </summary>
        public Exception LastError { get; private set; }

        public void Append(ILogItem log) { }
        public void AppendDebug(string msg, params string[] paramsList) { }
        public void AppendInfo(string msg, params string[] paramsList) { }
        public void AppendAlert(string msg, params string[] paramsList) { }
        public void AppendError(string msg, params string[] paramsList) { }
        public void AppendError(Exception exception) { LastError = exception; }
        public void AppendError(string msg, Exception exception, params string[] paramsList) { LastError = exception; }
        public void AppendFatal(string msg, params string[] paramsList) { }
        public void AppendFatal(Exception exception) { }
        public void AppendFatal(string msg, Exception exception, params string[] paramsList) { }
        /// <summary>
        /// Reports success without storing the appender, so nothing is ever forwarded to it.
        /// </summary>
        public bool AddAppender(ILogAppender appender) { return true; }
        public void Flush(bool flushAll) { }
        public bool CleanExpiredLogs() { return true; }
        public void Dispose() { }
    }
}
