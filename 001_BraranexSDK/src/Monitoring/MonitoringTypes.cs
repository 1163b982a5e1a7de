/*
 * Defines the types of the monitoring contracts, which run parallel to the logging types. An
 * IMonitoringService takes IMonitoringItem entries, each with a type, status, timestamp, context
 * and data. They arrive through Append or through helpers for status checks, operations, warnings,
 * errors and alerts. The service takes IMonitorAppender destinations through AddAppender, and each
 * appender persists items and clears those older than a given reference date. Enums fix cleaning
 * modes, statuses, entry types and verbosity levels.
 */
using System;
using System.Xml.Serialization;

namespace Braranex.SDK.Monitoring
{
    /// <summary>
    /// Modalities of expired items cleaning.
    /// </summary>
    public enum CleanModalities
    {
        /// <summary>
        /// This enum has the same names and values as Logging.CleanModalities; code that imports
        /// both namespaces must qualify the name.
        /// </summary>
        Manually = 0,
        OnDispose = 1,
        OnTimer = 2
    }

    /// <summary>
    /// Describes a destination where monitoring items are persisted.
    /// </summary>
    public interface IMonitorAppender
    {
        string ID { get; }
        bool Initialized { get; }
        bool Initialize(IMonitoringService monitoringService, string appenderID);
        bool PersistItem(IMonitoringItem item);
        bool ClearExpired(DateTime referenceDate);
    }

    /// <summary>
    /// Describes a single monitoring entry.
    /// </summary>
    public interface IMonitoringItem
    {
        MonitoringTypes MonitoringType { get; }
        MonitoringStatuses Status { get; }
        DateTime DateAndTime { get; }
        string Context { get; }
        string Data { get; }
    }

    /// <summary>
    /// Describes a monitoring service.
    /// </summary>
    public interface IMonitoringService : IDisposable
    {
        MonitoringServiceSettings Settings { get; }
        void Append(IMonitoringItem item);
        /// <summary>
        /// AppendStatusCheck and AppendOperation take an explicit status, while the warning, error
        /// and alert helpers take none in their signatures.
        /// </summary>
        void AppendStatusCheck(MonitoringStatuses status, string context, string data,
            params string[] @params);
        void AppendWarning(string context, string data, params string[] @params);
        void AppendError(string context, string data, params string[] @params);
        void AppendAlert(string context, string data, params string[] @params);
        void AppendOperation(MonitoringStatuses status, string context, string data,
            params string[] @params);
        bool AddAppender(IMonitorAppender appender);
        void Flush(bool flushAll);
        bool CleanExpired();
    }

    /// <summary>
    /// Monitoring statuses.
    /// </summary>
    public enum MonitoringStatuses
    {
        /// <summary>
        /// Statuses grow more negative as they worsen: Ok 0, Warning -10, Alert -20, Error -30. Ok
        /// is therefore also the default value.
        /// </summary>
        [XmlEnum("Ok")]
        Ok = 0,
        [XmlEnum("Warning")]
        Warning = -10,
        [XmlEnum("Alert")]
        Alert = -20,
        [XmlEnum("Error")]
        Error = -30
    }

    /// <summary>
    /// Monitoring entry types.
    /// </summary>
    public enum MonitoringTypes
    {
        /// <summary>
        /// Entry types are ordered differently from statuses: Alert at -20 sits below Error at -10,
        /// and NotSet at 0 is the default.
        /// </summary>
        [XmlEnum("Alert")]
        Alert = -20,
        [XmlEnum("Error")]
        Error = -10,
        [XmlEnum("NotSet")]
        NotSet = 0,
        [XmlEnum("Warning")]
        Warning = 10,
        [XmlEnum("Info")]
        Info = 20
    }

    /// <summary>
    /// Monitoring verbosity levels.
    /// </summary>
    public enum MonitoringVerbosityLevels
    {
        /// <summary>
        /// Uses the same numeric scale as the logging verbosity levels, from Minimal 10 to All 100.
        /// </summary>
        All = 100,
        Normal = 50,
        Low = 25,
        Minimal = 10
    }
}
