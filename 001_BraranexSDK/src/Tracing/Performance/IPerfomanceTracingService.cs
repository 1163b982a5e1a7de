using System;

namespace Braranex.SDK.Tracing.Performance
{
    /// <summary>
    /// Describes a service that times activities by key.
    /// </summary>
    public interface IPerfomanceTracingService : IDisposable
    {
        void StartActivity(string key);
        void StartActivity(string key, DateTime customStartTime);
        /// <summary>
        /// Returns the stopped activity, or null for an unknown key.
        /// </summary>
        IActivityPerformanceInfo StopActivity(string key);
        IActivityPerformanceInfo StopActivity(string key, DateTime customStopTime);
        /// <summary>
        /// Persists the stopped activities.
        /// </summary>
        void Persist();
    }
}
