/*
 * Holds the settings of the indented tabbed file appender: the private constructor lets the base
 * class apply the shared column and size defaults with the extension fixed to ".log", so instances
 * come only from the GetNew factories.
 */
using System;

namespace Braranex.SDK.Logging
{
    /// <summary>
    /// Settings of the <c>IndentedTabbedFileLogAppender</c>.
    /// </summary>
    public class IndentedTabbedFileLogAppenderSettings : FileLogAppenderSettings
    {
        private IndentedTabbedFileLogAppenderSettings(string baseLogsDirectoryPath, string logFormattedSubFolderPath, string formattedFileName)
            : base(baseLogsDirectoryPath, formattedFileName, ".log")
        {
            LogsSubFolderPathFormat = logFormattedSubFolderPath;
        }

        public static IndentedTabbedFileLogAppenderSettings GetNew(string baseLogsDirectoryPath, string formattedFileName)
        {
            // Passes an empty sub-folder pattern rather than null, so LogsSubFolderPathFormat is
            // never null through this overload.
            return GetNew(baseLogsDirectoryPath, string.Empty, formattedFileName);
        }

        public static IndentedTabbedFileLogAppenderSettings GetNew(string baseLogsDirectoryPath, string logFormattedSubFolderPath, string formattedFileName)
        {
            return new IndentedTabbedFileLogAppenderSettings(baseLogsDirectoryPath, logFormattedSubFolderPath, formattedFileName);
        }

        /// <summary>
        /// Gets or sets the sub-folder pattern under the base folder; it may hold markers.
        /// </summary>
        public string LogsSubFolderPathFormat { get; set; }
    }
}
