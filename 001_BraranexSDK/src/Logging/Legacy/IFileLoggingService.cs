/*
 * Declares a disposable contract for a file-based logger with five severities: debug, info, alert,
 * error and fatal. Each severity has a plain method and a format method, and error and fatal also
 * take exceptions. It adds per-severity enabled flags, a flush and a way to read the path of the
 * current log file.
 */
using System;

namespace Braranex.SDK.Logging.Legacy
{
    /// <summary>
    /// Describes a file based logging service.
    /// </summary>
    public interface IFileLoggingService : IDisposable
    {
        void AppendDebug(string msg, bool logMethodName);
        void AppendDebug(string msg);
        /// <summary>
        /// The format overloads take their arguments only as strings, so callers convert values
        /// before passing them.
        /// </summary>
        void AppendFormatDebug(string msg, params string[] paramsList);
        void AppendInfo(string msg);
        void AppendFormatInfo(string msg, params string[] paramsList);
        void AppendAlert(string msg);
        void AppendFormatAlert(string msg, params string[] paramsList);
        void AppendError(string msg);
        void AppendFormatError(string msg, params string[] paramsList);
        void AppendError(Exception ex);
        void AppendError(string msg, Exception Ex);
        void AppendFatal(string msg);
        void AppendFormatFatal(string msg, params string[] paramsList);
        void AppendFatal(Exception ex);
        void AppendFatal(string msg, Exception Ex);
        void Flush(bool flushAll);
        bool DebugLogEnabled { get; }
        bool InfoLogEnabled { get; }
        bool AlertLogEnabled { get; }
        bool ErrorLogEnabled { get; }
        bool FatalLogEnabled { get; }
        string GetCurrentLogFilePath();
    }
}
