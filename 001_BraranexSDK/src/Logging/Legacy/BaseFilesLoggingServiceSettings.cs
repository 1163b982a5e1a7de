using System;
using Braranex.SDK.CommonsUtils;

namespace Braranex.SDK.Logging.Legacy
{
    /// <summary>
    /// Settings of a <c>BaseFilesLoggingService</c>.
    /// </summary>
    [Serializable]
    public class BaseFilesLoggingServiceSettings : ICloneable
    {
        // ***************************************
        // Constants
        // ***************************************

        /// <summary>
        /// Default maximum size of a log file
        /// </summary>
        internal const string DEFAULT__MAXIMUM_FILE_SIZE = "50Mb";

        /// <summary>
        /// Default milliseconds between two automatic flushes of the queue
        /// </summary>
        internal const double DEFAULT__LOGS_QUEUE_EXPIRATION = 5000;

        /// <summary>
        /// Default number of logs written by one automatic flush
        /// </summary>
        internal const int DEFAULT__MAX_DEQUEUED_LOG_PER_FLUSH = 1000;

        /// <summary>
        /// Default days a log file is kept
        /// </summary>
        internal const double DEFAULT__DAILY_ROLLED_LOGS_DURATION = 30;

        // ***************************************
        // Members
        // ***************************************

        /// <summary>
        /// Maximum size of a log file, as text
        /// </summary>
        protected string _MaximumFileSize = DEFAULT__MAXIMUM_FILE_SIZE;

        /// <summary>
        /// Maximum size of a log file, in bytes
        /// </summary>
        protected ulong _MaximumFileSizeInBytes = BaseFilesLoggingService.GetFileSizeInBytes(DEFAULT__MAXIMUM_FILE_SIZE);

        /// <summary>
        /// Settings of a service that writes its files in <paramref name="logDirPath"/>.
        /// </summary>
        public BaseFilesLoggingServiceSettings(string logDirPath)
        {
            LogDirPath = logDirPath;
            LogsQueueExpiration = DEFAULT__LOGS_QUEUE_EXPIRATION;
            AutoFlush = true;
            MaxDequeuedLogPerFlush = DEFAULT__MAX_DEQUEUED_LOG_PER_FLUSH;
            RollingStyle = BaseFilesLoggingService.LogFileRollingStyles.Size;
            CleanModality = BaseFilesLoggingService.CleanModalities.Manual;
            AppendDebugLogs = true;
            AppendInfoLogs = true;
            AppendWarnLogs = true;
            AppendErrorLogs = true;
            AppendFatalLogs = true;
            FilePrefix = "log";
            FileSuffix = string.Empty;
            Extension = ".log";
            DailyRolledLogsDuration = DEFAULT__DAILY_ROLLED_LOGS_DURATION;
            DateRollingStyles = BaseFilesLoggingService.LogFilePerDateRollingStyles.Daily;
            DateRollingStyleDailyFormat = "yyyyMMdd";
            DateRollingStyleMonthlyFormat = "yyyyMM";
            DateRollingStyleYearlyFormat = "yyyy";
        }

        /// <summary>
        /// Gets or sets the folder of the log files.
        /// </summary>
        public string LogDirPath { get; set; }

        /// <summary>
        /// Gets or sets the milliseconds between two automatic flushes of the queue.
        /// </summary>
        public double LogsQueueExpiration { get; set; }

        /// <summary>
        /// Gets or sets whether the queue is flushed on a timer.
        /// </summary>
        public bool AutoFlush { get; set; }

        /// <summary>
        /// Gets or sets the number of logs written by one automatic flush.
        /// </summary>
        public int MaxDequeuedLogPerFlush { get; set; }

        /// <summary>
        /// Gets or sets whether each log is written at once instead of being queued.
        /// </summary>
        public bool DoNotUseQueue { get; set; }

        /// <summary>
        /// Gets or sets how the log files roll over.
        /// </summary>
        public BaseFilesLoggingService.LogFileRollingStyles RollingStyle { get; set; }

        /// <summary>
        /// Gets or sets when old log files are removed.
        /// </summary>
        public BaseFilesLoggingService.CleanModalities CleanModality { get; set; }

        public bool AppendDebugLogs { get; set; }

        public bool AppendInfoLogs { get; set; }

        public bool AppendWarnLogs { get; set; }

        public bool AppendErrorLogs { get; set; }

        public bool AppendFatalLogs { get; set; }

        /// <summary>
        /// Gets or sets the text that starts every log file name.
        /// </summary>
        public string FilePrefix { get; set; }

        /// <summary>
        /// Gets or sets the text that ends every log file name, before the extension.
        /// </summary>
        public string FileSuffix { get; set; }

        /// <summary>
        /// Gets or sets the extension of the log files, dot included.
        /// </summary>
        public string Extension { get; set; }

        /// <summary>
        /// Gets or sets the days after which ClearOldLogs removes a log file.
        /// </summary>
        public double DailyRolledLogsDuration { get; set; }

        /// <summary>
        /// Gets or sets the period of each file under Date rolling.
        /// </summary>
        public BaseFilesLoggingService.LogFilePerDateRollingStyles DateRollingStyles { get; set; }

        public string DateRollingStyleDailyFormat { get; set; }

        public string DateRollingStyleMonthlyFormat { get; set; }

        public string DateRollingStyleYearlyFormat { get; set; }

        /// <summary>
        /// Gets or sets the maximum size of a log file, as "10Mb"; it sets MaximumFileSizeInBytes.
        /// </summary>
        public string MaximumFileSize
        {
            get
            {
                return _MaximumFileSize;
            }
            set
            {
                // The byte limit is computed first, so an invalid value throws and leaves both
                // fields unchanged.
                _MaximumFileSizeInBytes = BaseFilesLoggingService.GetFileSizeInBytes(value);
                _MaximumFileSize = value.Trim();
            }
        }

        /// <summary>
        /// Gets the maximum size of a log file, in bytes.
        /// </summary>
        public ulong MaximumFileSizeInBytes
        {
            get
            {
                return _MaximumFileSizeInBytes;
            }
        }

        /// <summary>
        /// Returns a deep copy of the settings.
        /// </summary>
        public object Clone()
        {
            return ObjectsUtils.CloneObject(this);
        }
    }
}
