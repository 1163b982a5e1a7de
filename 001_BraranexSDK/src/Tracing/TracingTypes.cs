using System;
using System.Xml.Serialization;

namespace Braranex.SDK.Tracing
{
    /// <summary>
    /// Modalities of trace files cleaning.
    /// </summary>
    public enum CleanModalities
    {
        /// <summary>
        /// Never keeps trace files; the other values pick the moment of cleaning.
        /// </summary>
        Never = 0,
        OnInitialization = 1,
        OnDispose = 2,
        OnTimer = 3
    }

    /// <summary>
    /// File size units.
    /// </summary>
    public enum FileSizeFormats
    {
        B = 0,
        Kb = 1,
        Mb = 2,
        Gb = 3
    }

    /// <summary>
    /// Describes a destination where traces are persisted.
    /// </summary>
    public interface ITracingAppender
    {
        /// <summary>
        /// Initialize binds the appender to its service once; Initialized reports whether it ran.
        /// </summary>
        bool Initialized { get; }
        bool Initialize(ITracingService tracingService);
        bool ClearExpiredTraces(DateTime referenceDate);
        bool PersistTrace(ITraceItem trace);
    }

    /// <summary>
    /// Describes the settings of a tracing appender.
    /// </summary>
    public interface ITracingAppenderSettings : ICloneable
    {
    }

    /// <summary>
    /// Describes a tracing service.
    /// </summary>
    public interface ITracingService
    {
        TracingServiceSettings Settings { get; }
    }

    /// <summary>
    /// Describes a single trace.
    /// </summary>
    public interface ITraceItem
    {
        /// <summary>
        /// A trace may follow a source trace and belong to a group; either may be null.
        /// </summary>
        string ID { get; }
        TraceTypes TraceType { get; }
        DateTime Date { get; }
        ITraceItem SourceTrace { get; }
        ITraceGroup TraceGroup { get; }
        string ContextData { get; }
        string Message { get; }
        AttachedDataTypes AttachedDataContext { get; }
        string AttachedData { get; }
        TimeSpan? GetElapsedTimeFromTraceGroupCreation();
        TimeSpan? GetElapsedTimeFromTraceSourceCreation();
    }

    /// <summary>
    /// Describes a group of traces.
    /// </summary>
    public interface ITraceGroup
    {
        string ID { get; }
        DateTime CreationDate { get; }
    }

    /// <summary>
    /// Trace types.
    /// </summary>
    public enum TraceTypes
    {
        /// <summary>
        /// The XmlEnum names are the serialized form; Warning is written as ALERT. Lower values are
        /// more severe.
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
    /// Kinds of data attached to a trace.
    /// </summary>
    public enum AttachedDataTypes
    {
        [XmlEnum("Nothing")]
        Nothing = 0,
        [XmlEnum("Text")]
        Text = 1,
        [XmlEnum("Xml")]
        Xml = 2
    }
}
