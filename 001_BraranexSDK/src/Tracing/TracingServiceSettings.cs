using System;

namespace Braranex.SDK.Tracing
{
    /// <summary>
    /// Settings of a tracing service.
    /// </summary>
    public class TracingServiceSettings
    {
        /// <summary>
        /// Default hours a trace file is kept: 30 days
        /// </summary>
        internal const double DEFAULT__TRACES_FILES_LIFE_LENGTH_IN_HOURS = 30 * 24;

        public TracingServiceSettings()
        {
            TracesFilesLifeLengthInHours = DEFAULT__TRACES_FILES_LIFE_LENGTH_IN_HOURS;
        }

        /// <summary>
        /// Gets or sets the hours after which the appenders delete a trace file.
        /// </summary>
        public double TracesFilesLifeLengthInHours { get; set; }
    }
}
