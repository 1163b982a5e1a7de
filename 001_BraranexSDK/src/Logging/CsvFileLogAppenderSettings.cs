using System;

namespace Braranex.SDK.Logging
{
    /// <summary>
    /// Settings of the <c>CsvFileLogAppender</c>.
    /// </summary>
    public class CsvFileLogAppenderSettings : FileLogAppenderSettings
    {
        private CsvFileLogAppenderSettings(string baseLogsDirectoryPath, string logFormattedSubFolderPath, string formattedFileName)
            : base(baseLogsDirectoryPath, formattedFileName, ".csv")
        {
            FormattedLogsSubFolderPath = logFormattedSubFolderPath;
            WriteContext = true;
        }

        public static CsvFileLogAppenderSettings GetNew(string baseLogsDirectoryPath, string formattedFileName)
        {
            return GetNew(baseLogsDirectoryPath, string.Empty, formattedFileName);
        }

        public static CsvFileLogAppenderSettings GetNew(string baseLogsDirectoryPath, string logFormattedSubFolderPath, string formattedFileName)
        {
            return new CsvFileLogAppenderSettings(baseLogsDirectoryPath, logFormattedSubFolderPath, formattedFileName);
        }

        /// <summary>
        /// Gets or sets the sub-folder pattern under the base folder; it may hold markers.
        /// </summary>
        public string FormattedLogsSubFolderPath { get; set; }

        /// <summary>
        /// Gets or sets whether the context column is written.
        /// </summary>
        public bool WriteContext { get; set; }

        /// <summary>
        /// Gets or sets the text that replaces the ';' separator inside a message; null keeps the
        /// separators and quotes the message.
        /// </summary>
        public string ReplacementStringWhenEqualToFieldsSeparator { get; set; }
    }
}
