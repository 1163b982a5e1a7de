using System;
using Braranex.SDK.Tracing;

namespace Braranex.SDK.Logging
{
    /// <summary>
    /// Settings shared by the file log appenders: where the files go, how they are named and which
    /// columns they hold.
    /// </summary>
    public abstract class FileLogAppenderSettings
    {
        protected FileLogAppenderSettings(string baseLogsDirectoryPath, string fileNameWithoutExtension, string fileExtension)
        {
            BaseLogsDirectoryPath = baseLogsDirectoryPath;
            FileNameWithoutExtension = fileNameWithoutExtension;
            FileExtension = fileExtension;
            MaximumFileSizeInBytes = XmlFilesTracingAppenderSettings.DEFAULT__MAXIMUM_FILE_SIZE_IN_BYTES;
            WriteLID = true;
            WriteDate = true;
            WriteTime = true;
            WriteSeverity = true;
            WriteUsername = true;
            WriteHostname = true;
            LogDateFormat = XmlFilesTracingAppenderSettings.DEFAULT__TRACE_DATE_FORMAT;
            LogTimeFormat = XmlFilesTracingAppenderSettings.DEFAULT__TRACE_TIME_FORMAT;
        }

        /// <summary>
        /// Gets or sets the folder under which every log file is written.
        /// </summary>
        public string BaseLogsDirectoryPath { get; set; }

        /// <summary>
        /// Gets or sets the file name pattern, without extension; it may hold markers.
        /// </summary>
        public string FileNameWithoutExtension { get; set; }

        /// <summary>
        /// Gets or sets the extension of the log files, dot included.
        /// </summary>
        public string FileExtension { get; set; }

        /// <summary>
        /// Gets or sets the size past which a new file "name^N" is used.
        /// </summary>
        public long MaximumFileSizeInBytes { get; set; }

        /// <summary>
        /// Gets or sets whether the appender ID column is written.
        /// </summary>
        public bool WriteLID { get; set; }

        /// <summary>
        /// Gets or sets whether the date column is written.
        /// </summary>
        public bool WriteDate { get; set; }

        /// <summary>
        /// Gets or sets whether the time column is written.
        /// </summary>
        public bool WriteTime { get; set; }

        /// <summary>
        /// Gets or sets whether the severity column is written.
        /// </summary>
        public bool WriteSeverity { get; set; }

        /// <summary>
        /// Gets or sets whether the user name column is written.
        /// </summary>
        public bool WriteUsername { get; set; }

        /// <summary>
        /// Gets or sets whether the host name column is written.
        /// </summary>
        public bool WriteHostname { get; set; }

        /// <summary>
        /// Gets or sets the date format of the log rows.
        /// </summary>
        public string LogDateFormat { get; set; }

        /// <summary>
        /// Gets or sets the time format of the log rows.
        /// </summary>
        public string LogTimeFormat { get; set; }

        /// <summary>
        /// Gets or sets the user name written instead of the process account; null writes the
        /// account.
        /// </summary>
        public string CustomUserName { get; set; }
    }
}
