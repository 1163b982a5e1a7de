/*
 * Appends log items as tab-separated lines to files whose folder and name come from templates with
 * <marker> placeholders, and deletes files older than the retention period. Instances come from
 * GetNew and must get their owning logging service and ID through Initialize before PersistLog or
 * ClearExpiredLogs, which read level switches and retention from that service. PersistLog renders
 * the entry once and resolves a path: templates are expanded, the folder is created, and oversized
 * files are skipped. It then appends the entry, falling back to numbered files when the main one
 * cannot be written. Context data and multi-line messages go below the fixed columns, with
 * continuation lines indented by a blank prefix shaped like those columns.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Principal;
using System.Text;

using Braranex.SDK;
using Braranex.SDK.CommonsUtils;

namespace Braranex.SDK.Logging
{

    public class IndentedTabbedFileLogAppender : ILogAppender
    {


        #region fields

        protected Boolean _Initialized = false;
        protected String _FileHeader;
        /// <summary>
        /// Cache for the continuation-line prefix. The indentedTextFileEmptyLine property fills it
        /// on first use, and it is kept for the life of the instance.
        /// </summary>
        protected String _IndentedTextFileEmptyLine;
        /// <summary>
        /// Set by Initialize and null until then. It is the LID column value and the &lt;ID&gt;
        /// marker value, and its length shapes the cached indentation prefix.
        /// </summary>
        protected String _ID;
        /// <summary>
        /// Source of the per-level switches used by PersistLog and of the retention days used by
        /// ClearExpiredLogs. It is null until Initialize runs.
        /// </summary>
        protected ILoggingService parentLoggingService;
        protected UInt64 currentFileSize;
        /// <summary>
        /// Never null, because the private constructor rejects null. Folder and file templates,
        /// column switches, formats and the size limit all come from it.
        /// </summary>
        protected IndentedTabbedFileLogAppenderSettings _Settings;

        #endregion


        #region properties

        public String ID
        {
            get { return _ID; }
        }

        public Boolean Initialized
        {
            get { return _Initialized; }
        }

        public IndentedTabbedFileLogAppenderSettings Settings
        {
            get { return _Settings; }
        }

        #endregion


        #region Factory

        /// <summary>
        /// Builds settings from a base folder and a file-name template only. The next overload adds
        /// a sub-folder template, and the third takes ready settings.
        /// </summary>
        public static IndentedTabbedFileLogAppender GetNew(String baseLogsDirectoryPath, String formattedFileName)
        {
            IndentedTabbedFileLogAppenderSettings newSettings = IndentedTabbedFileLogAppenderSettings.GetNew(baseLogsDirectoryPath, formattedFileName);
            return new IndentedTabbedFileLogAppender(newSettings);
        }

        public static IndentedTabbedFileLogAppender GetNew(String baseLogsDirectoryPath, String logFormattedSubFolderPath, String formattedFileName)
        {
            IndentedTabbedFileLogAppenderSettings newSettings = IndentedTabbedFileLogAppenderSettings.GetNew(baseLogsDirectoryPath, logFormattedSubFolderPath, formattedFileName);
            return new IndentedTabbedFileLogAppender(newSettings);
        }

        public static IndentedTabbedFileLogAppender GetNew(IndentedTabbedFileLogAppenderSettings settings)
        {
            return new IndentedTabbedFileLogAppender(settings);
        }

        /// <summary>
        /// Private, so GetNew is the only way in. A null settings object raises ArgumentException
        /// at once.
        /// </summary>
        private IndentedTabbedFileLogAppender(IndentedTabbedFileLogAppenderSettings settings)
        {
            if (settings == null)
            {
                throw new ArgumentException("Settings parameter cannot be null");
            }

            this._Settings = settings;
        }

        #endregion


        #region Methods

        #region ILogAppender methods
        /// <summary>
        /// Stores the owning service and the appender ID, always returning true. Calling it again
        /// with an ID of a different length leaves the cached indentation prefix at the old width.
        /// </summary>
        public Boolean Initialize(ILoggingService loggingService, String appenderID)
        {
            _Initialized = true;
            this.parentLoggingService = loggingService;
            this._ID = appenderID;
            return true;
        }

        /// <summary>
        /// Returns false when the level is off, a write fails on every file or an exception
        /// escapes.
        /// </summary>
        public Boolean PersistLog(ILogItem logInfo)
        {
            // Runs before the try block, so an uninitialized appender throws here rather than
            // returning false. Warning is gated by AlertLogEnabled, matching the ALERT label
            // written for it.
            switch (logInfo.LogType)
            {
                case LogTypes.Fatal:
                    if (!parentLoggingService.FatalLogEnabled)
                    {
                        return false;
                    }
                    break;

                case LogTypes.Error:
                    if (!parentLoggingService.ErrorLogEnabled)
                    {
                        return false;
                    }
                    break;

                case LogTypes.Info:
                    if (!parentLoggingService.InfoLogEnabled)
                    {
                        return false;
                    }
                    break;

                case LogTypes.Warning:
                    if (!parentLoggingService.AlertLogEnabled)
                    {
                        return false;
                    }
                    break;

                case LogTypes.Debug:
                    if (!parentLoggingService.DebugLogEnabled)
                    {
                        return false;
                    }
                    break;
            }

            try
            {
                bool logChanneled = false;
                int numberOfAttempts = 1;
                // Rendered once, so every retry and fallback writes the same text.
                String logMsg = this.GenerateLog(logInfo);

                // Three tries on the normal path, recomputing the path each time so rotation
                // reflects the current file sizes. Each failure is followed by a 50 ms pause, the
                // third one included.
                while (!logChanneled && numberOfAttempts <= 3)
                {
                    if (this.WriteLogOnFile(this.GetLogFilePath(logInfo), logMsg))
                    {
                        logChanneled = true;
                    }
                    else
                    {
                        numberOfAttempts++;
                        System.Threading.Thread.Sleep(50);
                    }
                }

                if (!logChanneled)
                {
                    // Fallback candidates name~1 to name~100 are each tried once without pause.
                    // Every candidate still passes through the ^n size rotation, so a full app~1
                    // may resolve to app~1^1.
                    for (int fileIndex = 1; fileIndex <= 100; fileIndex++)
                    {
                        if (this.WriteLogOnFile(this.GetLogFilePath(logInfo, fileIndex), logMsg))
                        {
                            logChanneled = true;
                            break;
                        }
                    }
                }

                return logChanneled;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Removes expired files of this extension under the base folder and then empty
        /// sub-folders. A missing base folder returns true, and any exception returns false.
        /// </summary>
        public Boolean ClearExpiredLogs(DateTime referenceDate)
        {
            try
            {
                DirectoryInfo baseLogsDirectory = new DirectoryInfo(this._Settings.BaseLogsDirectoryPath);
                if (!baseLogsDirectory.Exists) return true;

                // Any file with the extension below the base folder is a candidate, whichever
                // appender wrote it.
                foreach (FileInfo logFile in baseLogsDirectory.GetFiles(String.Format("*{0}", this._Settings.FileExtension), SearchOption.AllDirectories))
                {
                    // The age is fractional days compared strictly. With 7 retention days, 7.2
                    // days old is deleted and exactly 7 days old is kept. LastWriteTime is local
                    // time.
                    if (referenceDate.Subtract(logFile.LastWriteTime).TotalDays > parentLoggingService.Settings.LogsRetentionsDays)
                    {
                        FilesUtils.TryToDelete(logFile.FullName);
                    }
                }

                DirectoriesUtils.TryDeleteEmptiesSubDirectories(baseLogsDirectory.FullName);
                return true;
            }
            catch
            {
                return false;
            }
        }
        #endregion

        /// <summary>
        /// Appends the entry, plus the header when the file was absent, and turns every failure
        /// into false so PersistLog can retry. FileShare.Read allows readers but makes a second
        /// writer's open fail.
        /// </summary>
        private bool WriteLogOnFile(String filePath, String msg)
        {
            try
            {
                // Checked before opening, since OpenOrCreate does not say whether it created the
                // file.
                Boolean isNew = !File.Exists(filePath);
                using (FileStream logFileStream = new FileStream(filePath, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.Read))
                {
                    // Appending is done by seeking to the end. The UTF-8 byte order mark is
                    // written only when the stream starts at position zero, which means only for
                    // new files.
                    logFileStream.Seek(0, SeekOrigin.End);

                    StreamWriter streamWritter = new StreamWriter(logFileStream, Encoding.UTF8);
                    if (isNew)
                    {
                        streamWritter.WriteLine(this.getFileHeader());
                    }
                    streamWritter.WriteLine(msg);
                    streamWritter.Flush();
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Tab-separated titles in the same order and under the same switches as GenerateLog. There
        /// is no context column, because context data goes into the message body. Example: with
        /// date and severity on, the header is [DATE], tab, [SEVERITY], tab, [MESSAGE].
        /// </summary>
        protected String getFileHeader()
        {
            StringBuilder sb = new StringBuilder();
            if (Settings.WriteLID)
            {
                sb.Append("[LID]\t");
            }
            if (Settings.WriteDate)
            {
                sb.Append("[DATE]\t");
            }
            if (Settings.WriteTime)
            {
                sb.Append("[TIME]\t");
            }
            if (Settings.WriteSeverity)
            {
                sb.Append("[SEVERITY]\t");
            }
            if (Settings.WriteUsername)
            {
                sb.Append("[USER]\t");
            }
            if (Settings.WriteHostname)
            {
                sb.Append("[HOST]\t");
            }
            sb.Append("[MESSAGE]");
            return sb.ToString();
        }

        /// <summary>
        /// Splits a template at '&lt;' and '&gt;'. Text before '&lt;' is literal and text before
        /// '&gt;' is a marker, so a&lt;LOG_LEVEL&gt;b gives a, LOG_LEVEL as a marker, then b.
        /// Pairing is not checked, and empty sections add nothing. An empty template yields no
        /// sections.
        /// </summary>
        protected FormattedStringSection[] parseStringForMarkers(String value)
        {
            if (value.IsEmpty())
            {

                return new FormattedStringSection[0];
            }

            List<FormattedStringSection> parsedSections = new List<FormattedStringSection>();
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < value.Length; i++)
            {
                char currentChar = value[i];
                if (currentChar == '<')
                {
                    parsedSections.Add(new FormattedStringSection(sb.ToString(), false));
                    sb = new StringBuilder();
                    continue;
                }
                else if (currentChar == '>')
                {
                    parsedSections.Add(new FormattedStringSection(sb.ToString(), true));
                    sb = new StringBuilder();
                    continue;
                }

                sb.Append(currentChar);
            }

            // Text after the last bracket is added only if it is not empty.
            if (sb.Length > 0)
            {
                parsedSections.Add(new FormattedStringSection(sb.ToString(), false));
            }

            return parsedSections.ToArray();
        }

        /// <summary>
        /// Expands the sub-folder template, joins it to the base folder and tries to create the
        /// folder. It runs on every path lookup, so a date-keyed folder appears with its first
        /// item.
        /// </summary>
        protected String tryCreateAndGetsLogsDirectoryPath(ILogItem log)
        {
            String path = null;
            // Only '<' selects the marker path. A template without it is used verbatim.
            int markerStartIndex = _Settings.LogsSubFolderPathFormat.IndexOf("<");
            if (markerStartIndex < 0)
            {   // has no markers
                path = _Settings.LogsSubFolderPathFormat;
            }
            else
            {   // has markers
                FormattedStringSection[] sections = this.parseStringForMarkers(Settings.LogsSubFolderPathFormat);
                StringBuilder pathSb = new StringBuilder();
                foreach (FormattedStringSection curSec in sections)
                {
                    if (curSec.IsFormatted)
                    {
                        int groupMarkerIndex = curSec.Value.IndexOf("|", StringComparison.OrdinalIgnoreCase);
                        if (groupMarkerIndex >= 0)
                        {
                            pathSb.Append(this.getComposedMarkerValue(log, curSec.Value, groupMarkerIndex));
                        }
                        else
                        {
                            pathSb.Append(this.getSimpleMarkerValue(log, curSec.Value));
                        }
                    }
                    else
                    {
                        pathSb.Append(curSec.Value);
                    }
                }
                path = pathSb.ToString();
            }
            path = PathsUtils.CombineWinPath(_Settings.BaseLogsDirectoryPath, path);
            DirectoriesUtils.TryToCreate(path);
            return path;
        }

        /// <summary>
        /// Expands the file-name template without extension, using the same marker rules as the
        /// folder template.
        /// </summary>
        protected string getsBaseLogFileName(ILogItem log)
        {
            String fileName = null;
            int markerStartIndex = _Settings.FileNameWithoutExtension.IndexOf("<");
            if (markerStartIndex < 0)
            {   // has no markers
                fileName = Settings.FileNameWithoutExtension;
            }
            else
            {   // has markers
                FormattedStringSection[] sections = this.parseStringForMarkers(Settings.FileNameWithoutExtension);
                StringBuilder fileNameSb = new StringBuilder();
                foreach (FormattedStringSection curSec in sections)
                {
                    if (curSec.IsFormatted)
                    {
                        int groupMarkerIndex = curSec.Value.IndexOf("|", StringComparison.OrdinalIgnoreCase);
                        if (groupMarkerIndex >= 0)
                        {
                            fileNameSb.Append(this.getComposedMarkerValue(log, curSec.Value, groupMarkerIndex));
                        }
                        else
                        {
                            fileNameSb.Append(this.getSimpleMarkerValue(log, curSec.Value));
                        }
                    }
                    else
                    {
                        fileNameSb.Append(curSec.Value);
                    }
                }
                fileName = fileNameSb.ToString();
            }
            return fileName;
        }

        /// <summary>
        /// Case-insensitive lookup. The LOG_TYPE constant is the text LOG_LEVEL and yields the enum
        /// name. Unknown names come back as written, without brackets. &lt;USERNAME&gt; uses
        /// Environment.UserName, not the identity name shown in the USER column.
        /// </summary>
        protected String getSimpleMarkerValue(ILogItem log, string value)
        {
            String result;
            switch (value.ToUpper())
            {
                case SimpleMarkers.ID:
                    result = this.ID;
                    break;

                case SimpleMarkers.LOG_TYPE:
                    result = log.LogType.ToString();
                    break;

                case SimpleMarkers.USERNAME:
                    result = Environment.UserName;
                    break;

                case SimpleMarkers.HOSTNAME:
                    result = Environment.MachineName;
                    break;

                default:
                    result = value;
                    break;
            }

            return result;
        }

        /// <summary>
        /// The name is the text before the first '|', and the rest is the argument. For
        /// LOG_DATE|yyyy, the timestamp is formatted as a four-digit year with invariant culture.
        /// An unknown name returns the full marker text, and an invalid format throws, which
        /// PersistLog reports as false.
        /// </summary>
        protected String getComposedMarkerValue(ILogItem log, String value, int groupMarkerIndex)
        {
            String result;
            String groupMarker = value.Substring(0, groupMarkerIndex);
            String innerValue = value.Substring(groupMarkerIndex + 1, value.Length - groupMarkerIndex - 1);
            switch (groupMarker.ToUpper())
            {
                case ComposedMarkers.LOG_DATE:
                    result = log.DateAndTime.ToString(innerValue, CultureInfo.InvariantCulture);
                    break;

                default:
                    result = value;
                    break;
            }

            return result;
        }

        protected String GetLogFilePath(ILogItem logItem)
        {
            return this.GetLogFilePath(logItem, null);
        }

        /// <summary>
        /// Combines the expanded name, an optional ~index and the extension, then rotates past
        /// files larger than MaximumFileSizeInBytes. Example: if app.log is full and app^1.log is
        /// under the limit, the result is app^1.log. A file exactly at the limit is kept.
        /// </summary>
        protected String GetLogFilePath(ILogItem logItem, int? logIndex)
        {
            String fileName = this.getsBaseLogFileName(logItem);
            if (logIndex != null)
            {
                fileName = String.Format("{0}~{1}", fileName, logIndex.Value.ToString());
            }

            String path = this.tryCreateAndGetsLogsDirectoryPath(logItem);
            FileInfo logFileInfo = new FileInfo(
                PathsUtils.CombineWinPath(path, String.Format("{0}{1}", fileName, _Settings.FileExtension)));
            int versionSuffix = 1;
            while (logFileInfo.Exists && logFileInfo.Length > _Settings.MaximumFileSizeInBytes)
            {
                logFileInfo = new FileInfo(PathsUtils.CombineWinPath(path, String.Format("{0}^{1}{2}",
                    fileName, versionSuffix.ToString(), _Settings.FileExtension)));
                versionSuffix++;
            }

            return logFileInfo.FullName;
        }

        /// <summary>
        /// Renders the enabled fixed columns, each ending in a tab, then the message. Dates and
        /// times use the current culture. Severity labels are all five characters (INFO padded with
        /// a space, Warning shown as ALERT), so lines of every level match the width of the debug
        /// probe used to build the indentation prefix.
        /// </summary>
        protected String GenerateLog(ILogItem log)
        {
            StringBuilder sb = new StringBuilder();
            if (Settings.WriteLID)
            {
                sb.AppendFormat("{0}\t", _ID);
            }
            if (Settings.WriteDate)
            {
                sb.AppendFormat("{0}\t", log.DateAndTime.ToString(Settings.LogDateFormat));
            }
            if (Settings.WriteTime)
            {
                sb.AppendFormat("{0}\t", log.DateAndTime.ToString(Settings.LogTimeFormat));
            }
            if (_Settings.WriteSeverity)
            {
                switch (log.LogType)
                {
                    case LogTypes.Fatal:
                        sb.Append("FATAL\t");
                        break;

                    case LogTypes.Error:
                        sb.Append("ERROR\t");
                        break;

                    case LogTypes.Info:
                        sb.Append("INFO \t");
                        break;

                    case LogTypes.Warning:
                        sb.Append("ALERT\t");
                        break;

                    case LogTypes.Debug:
                        sb.Append("DEBUG\t");
                        break;
                }
            }
            if (Settings.WriteUsername)
            {
                if (Settings.CustomUserName.IsEmpty())
                {
                    sb.AppendFormat("{0}\t", WindowsIdentity.GetCurrent().Name);
                }
                else
                {
                    sb.AppendFormat("{0}\t", Settings.CustomUserName);
                }
            }
            if (Settings.WriteHostname)
            {
                sb.AppendFormat("{0}\t", Environment.MachineName);
            }

            String msg;
            // Context data goes on its own bracketed line before the message, which makes the
            // entry multi-line. Example: context Db and message failed give [Db], a line break,
            // then failed, and the branch below lays this out.
            if (!log.ContextData.IsEmpty())
            {   // has context data
                msg = String.Format("[{0}]{1}{2}", log.ContextData, Environment.NewLine, log.Message.NotNull());
            }
            else
            {
                msg = log.Message.NotNull();
            }

            if ((msg.IndexOf("\r") >= 0) || (msg.IndexOf("\n") >= 0))
            {
                // Splitting on '\n' with empty entries removed drops blank lines, and stripping
                // '\r' from each part handles both \r\n and \n endings. Each part is trimmed, so
                // indentation inside the message is lost. The first part follows the columns, and
                // each later part gets the blank prefix and ends its own line. A '\r' without any
                // '\n' leaves a single part with the '\r' removed.
                String[] msgParts = msg.Split(new char[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
                sb.AppendLine(msgParts.Length > 0 ? msgParts[0].Replace("\r", "").Trim() : String.Empty);
                for (int i = 1; i <= msgParts.GetUpperBound(0); i++)
                {
                    msgParts[i] = msgParts[i].Replace("\r", "").Trim();
                    sb.AppendFormat("{0}{1}{2}", indentedTextFileEmptyLine, msgParts[i], Environment.NewLine);
                }
            }
            else
            {
                sb.Append(msg.Trim());
            }

            return sb.ToString();
        }

        #endregion


        #region Support classes

        /// <summary>
        /// Renders a debug item built from empty strings, keeps its tabs and turns every other
        /// character into a space, so continuation text lines up under the message column. Example:
        /// a rendered A7, tab, DEBUG, tab becomes two spaces, a tab, five spaces and a tab. With
        /// empty context and message, the probe takes the single-line branch of GenerateLog, so
        /// this property is not re-entered. The date and time widths come from the probe's
        /// timestamp, so they match other lines only when those formats have a fixed width.
        /// </summary>
        private String indentedTextFileEmptyLine
        {
            get
            {
                if (_IndentedTextFileEmptyLine == null)
                {
                    LogItem log = LogItem.GetNewAsDebug(String.Empty, String.Empty);
                    String logGenResult = this.GenerateLog(log);
                    StringBuilder sb = new StringBuilder();
                    foreach (char curChar in logGenResult.ToCharArray())
                    {
                        if (curChar == '\t')
                        {
                            sb.Append('\t');
                        }
                        else
                        {
                            sb.Append(' ');
                        }
                    }
                    _IndentedTextFileEmptyLine = sb.ToString();
                }
                return _IndentedTextFileEmptyLine;
            }
        }

        /// <summary>
        /// One template section: Value is its text, and IsFormatted is true for text that was
        /// closed by '&gt;'.
        /// </summary>
        protected class FormattedStringSection
        {
            public String Value { get; set; }
            public Boolean IsFormatted { get; set; }

            public FormattedStringSection(String value, Boolean isFormatted)
            {
                this.Value = value;
                this.IsFormatted = isFormatted;
            }
        }

        #endregion

        /// <summary>
        /// Composed marker names, written before the '|' inside angle brackets.
        /// </summary>
        public static class ComposedMarkers
        {
            public const String LOG_DATE = "LOG_DATE";
        }

        /// <summary>
        /// Simple marker names, matched case-insensitively inside angle brackets.
        /// </summary>
        public static class SimpleMarkers
        {
            public const String ID = "ID";
            public const String LOG_TYPE = "LOG_LEVEL";
            public const String USERNAME = "USERNAME";
            public const String HOSTNAME = "HOSTNAME";
        }
    }
}
