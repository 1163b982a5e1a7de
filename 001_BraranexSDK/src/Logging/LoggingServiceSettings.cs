using System;

namespace Braranex.SDK.Logging
{
    /// <summary>
    /// Settings of a logging service.
    /// </summary>
    public class LoggingServiceSettings
    {
        /// <summary>
        /// Default days a log file is kept.
        /// </summary>
        internal const int DEFAULT__LOGS_RETENTIONS_DAYS = 30;

        public LoggingServiceSettings()
        {
            LogsRetentionsDays = DEFAULT__LOGS_RETENTIONS_DAYS;
        }

        /// <summary>
        /// Gets or sets the days after which the appenders delete a log file.
        /// </summary>
        public int LogsRetentionsDays { get; set; }
    }
}
