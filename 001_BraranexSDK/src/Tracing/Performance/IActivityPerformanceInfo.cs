using System;

namespace Braranex.SDK.Tracing.Performance
{
    /// <summary>
    /// Describes the timing of one activity.
    /// </summary>
    public interface IActivityPerformanceInfo
    {
        /// <summary>
        /// Key of the activity.
        /// </summary>
        string ID { get; }
        /// <summary>
        /// Gets or sets when the activity started.
        /// </summary>
        DateTime? StartTime { get; set; }
        /// <summary>
        /// Gets or sets when the activity stopped.
        /// </summary>
        DateTime? StopTime { get; set; }
        /// <summary>
        /// Duration, null when unknown.
        /// </summary>
        TimeSpan? Elapsed { get; }
        /// <summary>
        /// Duration in seconds, -1 when unknown.
        /// </summary>
        double ElapsedSeconds { get; }
        /// <summary>
        /// Duration in milliseconds, -1 when unknown.
        /// </summary>
        double ElapsedMilliseconds { get; }
    }
}
