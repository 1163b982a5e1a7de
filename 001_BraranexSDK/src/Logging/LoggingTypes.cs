/*
 * Defines the shared types of the logging contracts. An ILoggingService takes ILogItem entries
 * through Append or the per-severity helpers, and takes ILogAppender destinations through
 * AddAppender. An appender persists single entries and clears those older than a reference date it
 * is given. Enums fix cleaning modes, size units, severities, verbosity levels and expiration
 * units.
 */
using System;
using System.Xml.Serialization;

namespace Braranex.SDK.Logging
{
    /// <summary>
    /// Modalities of expired logs cleaning.
    /// </summary>
    public enum CleanModalities
    {
        /// <summary>
        /// Manually is 0, so a field of this type left unset means manual cleaning.
        /// </summary>
        Manually = 0,
        OnDispose = 1,
        OnTimer = 2
    }

    /// <summary>
    /// File size units.
    /// </summary>
    public enum FileSizeFormats
    {
        /// <summary>
        /// Units are ordered by size, from B at 0 to Gb at 3.
        /// </summary>
        B = 0,
        Kb = 1,
        Mb = 2,
        Gb = 3
    }

    /// <summary>
    /// Describes a destination where logs are persisted.
    /// </summary>
    public interface ILogAppender
    {
        string ID { get; }
        bool Initialized { get; }
        /// <summary>
        /// Initialize, PersistLog and ClearExpiredLogs each report their outcome as a bool.
        /// </summary>
        bool Initialize(ILoggingService loggingService, string appenderID);
        bool PersistLog(ILogItem log);
        /// <summary>
        /// The caller supplies the cutoff date; this contract gives the appender no expiration
        /// setting of its own.
        /// </summary>
        bool ClearExpiredLogs(DateTime referenceDate);
    }

    /// <summary>
    /// Describes a single log entry.
    /// </summary>
    public interface ILogItem
    {
        LogTypes LogType { get; }
        string Message { get; }
        DateTime DateAndTime { get; }
        string ContextData { get; }
    }

    /// <summary>
    /// Describes a logging service.
    /// </summary>
    public interface ILoggingService : IDisposable
    {
        bool DebugLogEnabled { get; }
        bool InfoLogEnabled { get; }
        bool AlertLogEnabled { get; }
        bool ErrorLogEnabled { get; }
        bool FatalLogEnabled { get; }
        LoggingServiceSettings Settings { get; }
        void Append(ILogItem log);
        void AppendDebug(string msg, params string[] paramsList);
        void AppendInfo(string msg, params string[] paramsList);
        void AppendAlert(string msg, params string[] paramsList);
        void AppendError(string msg, params string[] paramsList);
        void AppendError(Exception exception);
        void AppendError(string msg, Exception exception, params string[] paramsList);
        void AppendFatal(string msg, params string[] paramsList);
        void AppendFatal(Exception exception);
        void AppendFatal(string msg, Exception exception, params string[] paramsList);
        bool AddAppender(ILogAppender appender);
        void Flush(bool flushAll);
        bool CleanExpiredLogs();
    }

    /// <summary>
    /// Log entry types.
    /// </summary>
    public enum LogTypes
    {
        /// <summary>
        /// Severities run from Fatal at -20 to Debug at 20, so a lower value is a more severe
        /// entry. The XmlEnum names are the serialized forms, and Warning serializes as ALERT,
        /// which matches the Alert method names on the services.
        /// </summary>
        [XmlEnum("FATAL")]
        Fatal = -20,
        [XmlEnum("ERROR")]
        Error = -10,
        [XmlEnum("INFO")]
        Info = 0,
        [XmlEnum("ALERT")]
        Warning = 10,
        [XmlEnum("DEBUG")]
        Debug = 20
    }

    /// <summary>
    /// Log verbosity levels.
    /// </summary>
    public enum LogVerbosityLevels
    {
        /// <summary>
        /// More verbose levels carry larger numbers: Minimal 10, Low 25, Normal 50, All 100.
        /// </summary>
        All = 100,
        Normal = 50,
        Low = 25,
        Minimal = 10
    }

    /// <summary>
    /// Units of logs expiration.
    /// </summary>
    public enum LogsExpirationUnits
    {
        /// <summary>
        /// Days is 0, so an unset unit means days.
        /// </summary>
        Days = 0,
        Hours = 1
    }
}
