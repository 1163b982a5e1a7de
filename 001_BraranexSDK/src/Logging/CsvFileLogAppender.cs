/*
 * Appends log items as semicolon-separated rows to files, and deletes files older than a retention
 * period. The folder and file name come from templates that can hold <marker> placeholders. A
 * caller gets an instance from GetNew and must call Initialize before PersistLog or
 * ClearExpiredLogs, because both read level switches or retention days from the logging service
 * that Initialize stores. PersistLog renders the row once with GenerateLog. GetLogFilePath then
 * expands the templates, creates the folder and skips files that are over the size limit, and
 * WriteLogOnFile appends the row. If the main file stays unwritable, numbered fallback files are
 * tried.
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

    public class CsvFileLogAppender : ILogAppender
    {


        #region fields

        protected Boolean _Initialized = false;
        protected String _FileHeader;
        protected String _IndentedTextFileEmptyLine;
        /// <summary>
        /// Set by Initialize and null until then. It is written as the first column when WriteLID
        /// is on and replaces the &lt;ID&gt; marker in templates.
        /// </summary>
        protected String _ID;
        /// <summary>
        /// Supplies the per-level enable switches read by PersistLog and the retention days read by
        /// ClearExpiredLogs. Both methods dereference it, so Initialize must run first.
        /// </summary>
        protected ILoggingService parentLoggingService;
        protected UInt64 currentFileSize;
        /// <summary>
        /// Never null, because the private constructor rejects null. Every path, column and format
        /// decision reads it.
        /// </summary>
        protected CsvFileLogAppenderSettings _settings;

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

        public CsvFileLogAppenderSettings Settings
        {
            get { return _settings; }
        }

        #endregion


        #region Factory

        /// <summary>
        /// Passes only a base folder and a file-name template to the settings factory; the next
        /// overload also takes a sub-folder template. All three overloads end in the private
        /// constructor.
        /// </summary>
        public static CsvFileLogAppender GetNew(String baseLogsDirectoryPath, String formattedFileName)
        {
            CsvFileLogAppenderSettings newSettings = CsvFileLogAppenderSettings.GetNew(baseLogsDirectoryPath, formattedFileName);
            return new CsvFileLogAppender(newSettings);
        }

        public static CsvFileLogAppender GetNew(String baseLogsDirectoryPath, String logFormattedSubFolderPath, String formattedFileName)
        {
            CsvFileLogAppenderSettings newSettings = CsvFileLogAppenderSettings.GetNew(baseLogsDirectoryPath, logFormattedSubFolderPath, formattedFileName);
            return new CsvFileLogAppender(newSettings);
        }

        public static CsvFileLogAppender GetNew(CsvFileLogAppenderSettings settings)
        {
            return new CsvFileLogAppender(settings);
        }

        /// <summary>
        /// Private, so instances come only from GetNew. A null settings object raises
        /// ArgumentException here rather than failing at the first write.
        /// </summary>
        private CsvFileLogAppender(CsvFileLogAppenderSettings settings)
        {
            if (settings == null)
            {
                throw new ArgumentException("Settings parameter cannot be null");
            }

            this._settings = settings;
        }

        #endregion


        #region Methods

        #region ILogAppender methods

        /// <summary>
        /// Stores the owning service and the ID used for the LID column and the &lt;ID&gt; marker.
        /// It always returns true and checks neither argument. Calling it again replaces both
        /// values.
        /// </summary>
        public Boolean Initialize(ILoggingService loggingService, String appenderID)
        {
            _Initialized = true;
            this.parentLoggingService = loggingService;
            this._ID = appenderID;
            return true;
        }

        /// <summary>
        /// Returns false when the level is switched off, a write fails on every file or an exception
        /// escapes. A level not listed in the switch is never filtered out.
        /// </summary>
        public Boolean PersistLog(ILogItem logInfo)
        {
            // This level check runs before the try block, so a null parent service (Initialize not
            // called) throws here instead of returning false. Warning is gated by AlertLogEnabled.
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
                // The row is rendered once and reused, so every attempt writes identical text even
                // if the clock moves between attempts.
                String logMsg = this.GenerateLog(logInfo);

                // Up to three tries on the normal path. The path is recomputed on each try, so a
                // file that just crossed the size limit is skipped. A 50 ms pause follows every
                // failure, including the third, so a fully failing pass costs about 150 ms before
                // the fallback starts.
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
                    // Fallback when the main file cannot be written. Names with suffixes ~1 to
                    // ~100 are tried once each, with no pause, and the first success ends the
                    // loop. Example: with base name app, the candidates are app~1, app~2 and so
                    // on, and each still goes through the ^n size rotation.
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
        /// Deletes matching files under the base folder and its sub-folders, then removes empty
        /// sub-folders. A missing base folder counts as success. Any exception, such as an access
        /// error while listing, yields false.
        /// </summary>
        public Boolean ClearExpiredLogs(DateTime referenceDate)
        {
            try
            {
                DirectoryInfo baseLogsDirectory = new DirectoryInfo(this._settings.BaseLogsDirectoryPath);
                if (!baseLogsDirectory.Exists)
                {
                    return true;
                }

                // The search matches every file with this extension below the base folder, not
                // only files written by this appender.
                foreach (FileInfo logFile in baseLogsDirectory
                        .GetFiles(String.Format("*{0}", this._settings.FileExtension), SearchOption.AllDirectories))
                {
                    // TotalDays is fractional and the test is strict. With 30 retention days, a
                    // file last written 30.5 days before referenceDate is deleted, and one written
                    // exactly 30 days before is kept. LastWriteTime is local time, so the
                    // difference only means age if referenceDate is local as well.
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
        /// Appends one line, preceded by the header when the file did not exist. Any failure is
        /// returned as false instead of thrown, which is what lets PersistLog retry. FileShare.Read
        /// lets others read the file during the write, but a second concurrent writer's open fails.
        /// </summary>
        private bool WriteLogOnFile(String filePath, String msg)
        {
            try
            {
                // Existence is checked before opening because OpenOrCreate does not report whether
                // it created the file. The header goes only into files that were absent at this
                // moment.
                Boolean isNew = !File.Exists(filePath);
                using (FileStream logFileStream = new FileStream(filePath, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.Read))
                {
                    // Seeking to the end turns the ReadWrite open into an append. StreamWriter
                    // emits the UTF-8 byte order mark only at stream position zero, so new files
                    // get one and appended lines do not.
                    logFileStream.Seek(0, SeekOrigin.End);

                    StreamWriter streamWritter = new StreamWriter(logFileStream, Encoding.UTF8);
                    if (isNew)
                    {
                        streamWritter.WriteLine(this.GetFileHeader());
                    }
                    streamWritter.WriteLine(msg);
                    // Pushes the buffered text into the stream before the using block closes it.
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
        /// Builds column titles in the same order and under the same switches as GenerateLog, each
        /// followed by ';' and ending with [MESSAGE]. Change both methods together, or titles and
        /// values drift apart. Example: with only date and severity on, the header is
        /// [DATE];[TYPE];[MESSAGE].
        /// </summary>
        protected String GetFileHeader()
        {
            StringBuilder sb = new StringBuilder();
            if (Settings.WriteLID)
            {
                sb.Append("[LID];");
            }
            if (Settings.WriteDate)
            {
                sb.Append("[DATE];");
            }
            if (Settings.WriteTime)
            {
                sb.Append("[TIME];");
            }
            if (Settings.WriteSeverity)
            {
                sb.Append("[TYPE];");
            }
            if (Settings.WriteContext)
            {
                sb.Append("[CONTEXT];");
            }
            if (Settings.WriteUsername)
            {
                sb.Append("[USER];");
            }
            if (Settings.WriteHostname)
            {
                sb.Append("[HOST];");
            }
            sb.Append("[MESSAGE]");
            return sb.ToString();
        }

        /// <summary>
        /// Splits a template into sections: text before a '&lt;' becomes literal, and text before a
        /// '&gt;' becomes a marker. Example: logs_&lt;ID&gt;_x gives (logs_, literal), (ID,
        /// marker), (_x, literal). A leading '&lt;' or two adjacent markers produce empty literal
        /// sections, which add nothing when appended. Brackets are not checked for pairing, so a
        /// '&gt;' with no '&lt;' before it still closes a marker.
        /// </summary>
        protected FormattedStringSection[] ParseStringForMarkers(String value)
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

            // Text after the last bracket is kept only when it is not empty.
            if (sb.Length > 0)
            {
                parsedSections.Add(new FormattedStringSection(sb.ToString(), false));
            }

            return parsedSections.ToArray();
        }

        /// <summary>
        /// Expands the sub-folder template for this item, joins it to the base folder and tries to
        /// create the folder. This runs on every GetLogFilePath call, so a folder keyed to a date
        /// or level appears when the first item needs it.
        /// </summary>
        protected String TryCreateAndGetsLogsDirectoryPath(ILogItem log)
        {
            String path = null;
            // The fast path looks only for '<'. A template without one is used as written,
            // including any '>'.
            int markerStartIndex = _settings.FormattedLogsSubFolderPath.IndexOf("<");
            if (markerStartIndex < 0)
            {   // has no markers
                path = _settings.FormattedLogsSubFolderPath;
            }
            else
            {   // has markers
                FormattedStringSection[] sections = this.ParseStringForMarkers(Settings.FormattedLogsSubFolderPath);
                StringBuilder pathSb = new StringBuilder();
                foreach (FormattedStringSection curSec in sections)
                {
                    if (curSec.IsFormatted)
                    {
                        // A '|' inside a marker makes it composed: the name comes before the first
                        // '|' and the argument after it, as in LOG_DATE|yyyyMM. Without a '|', the
                        // marker is a simple name.
                        int groupMarkerIndex = curSec.Value.IndexOf("|", StringComparison.OrdinalIgnoreCase);
                        if (groupMarkerIndex >= 0)
                        {
                            pathSb.Append(this.GetComposedMarkerValue(log, curSec.Value, groupMarkerIndex));
                        }
                        else
                        {
                            pathSb.Append(this.GetSimpleMarkerValue(log, curSec.Value));
                        }
                    }
                    else
                    {
                        pathSb.Append(curSec.Value);
                    }
                }
                path = pathSb.ToString();
            }
            path = PathsUtils.CombineWinPath(_settings.BaseLogsDirectoryPath, path);
            DirectoriesUtils.TryToCreate(path);
            return path;
        }

        /// <summary>
        /// Expands the file-name template the same way as the folder template. The extension is
        /// left off, and no folder is created here.
        /// </summary>
        protected string GetsBaseLogFileName(ILogItem log)
        {
            String fileName = null;
            int markerStartIndex = _settings.FileNameWithoutExtension.IndexOf("<");
            if (markerStartIndex < 0)
            {   // has no markers
                fileName = Settings.FileNameWithoutExtension;
            }
            else
            {   // has markers
                FormattedStringSection[] sections = this.ParseStringForMarkers(Settings.FileNameWithoutExtension);
                StringBuilder fileNameSb = new StringBuilder();
                foreach (FormattedStringSection curSec in sections)
                {
                    if (curSec.IsFormatted)
                    {
                        int groupMarkerIndex = curSec.Value.IndexOf("|", StringComparison.OrdinalIgnoreCase);
                        if (groupMarkerIndex >= 0)
                        {
                            fileNameSb.Append(this.GetComposedMarkerValue(log, curSec.Value, groupMarkerIndex));
                        }
                        else
                        {
                            fileNameSb.Append(this.GetSimpleMarkerValue(log, curSec.Value));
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
        /// Matches the marker name case-insensitively. The LOG_TYPE constant holds LOG_LEVEL, so a
        /// template writes &lt;LOG_LEVEL&gt;, which yields the enum name, such as Error. An unknown
        /// name is returned as written, so &lt;foo&gt; becomes foo with its brackets dropped.
        /// &lt;ID&gt; is null before Initialize, and appending null to a StringBuilder adds
        /// nothing.
        /// </summary>
        protected String GetSimpleMarkerValue(ILogItem log, string value)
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
        /// Splits at the first '|'. For LOG_DATE|yyyyMM, the group is LOG_DATE and the format
        /// yyyyMM, so the item's timestamp becomes a four-digit year plus a two-digit month in
        /// invariant culture. Any other group returns the whole marker text, '|' included. An
        /// invalid format makes DateTime.ToString throw, which PersistLog turns into false.
        /// </summary>
        protected String GetComposedMarkerValue(ILogItem log, String value, int groupMarkerIndex)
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
        /// Builds the full target path: the expanded name, an optional ~index for fallback files,
        /// then size rotation. Example: if app.csv exists and is larger than
        /// MaximumFileSizeInBytes, app^1.csv is tried, then app^2.csv, stopping at the first that
        /// is absent or not over the limit. A file exactly at the limit is still used.
        /// </summary>
        protected String GetLogFilePath(ILogItem logItem, int? logIndex)
        {
            String fileName = this.GetsBaseLogFileName(logItem);
            if (logIndex != null)
            {
                fileName = String.Format("{0}~{1}", fileName, logIndex.Value.ToString());
            }

            String path = this.TryCreateAndGetsLogsDirectoryPath(logItem);
            FileInfo logFileInfo = new FileInfo(
                PathsUtils.CombineWinPath(path, String.Format("{0}{1}", fileName, _settings.FileExtension)));
            int versionSuffix = 1;
            // Rotation always restarts from ^1, so each write checks the earlier full files again
            // in order.
            while (logFileInfo.Exists && logFileInfo.Length > _settings.MaximumFileSizeInBytes)
            {
                logFileInfo = new FileInfo(PathsUtils.CombineWinPath(path, String.Format("{0}^{1}{2}",
                    fileName, versionSuffix.ToString(), _settings.FileExtension)));
                versionSuffix++;
            }

            return logFileInfo.FullName;
        }

        /// <summary>
        /// Renders one row: each enabled field followed by ';', in the header's order, with the
        /// message as the last column. Date and time use the settings formats with the current
        /// culture, unlike the LOG_DATE marker, which uses invariant culture.
        /// </summary>
        protected String GenerateLog(ILogItem log)
        {
            StringBuilder sb = new StringBuilder();
            if (Settings.WriteLID)
            {
                sb.AppendFormat("{0};", _ID);
            }
            if (Settings.WriteDate)
            {
                sb.AppendFormat("{0};", log.DateAndTime.ToString(Settings.LogDateFormat));
            }
            if (Settings.WriteTime)
            {
                sb.AppendFormat("{0};", log.DateAndTime.ToString(Settings.LogTimeFormat));
            }
            if (Settings.WriteSeverity)
            {
                switch (log.LogType)
                {
                    case LogTypes.Fatal:
                        sb.Append("FATAL;");
                        break;

                    case LogTypes.Error:
                        sb.Append("ERROR;");
                        break;

                    case LogTypes.Info:
                        sb.Append("INFO;");
                        break;

                    case LogTypes.Warning:
                        sb.Append("WARNING;");
                        break;

                    case LogTypes.Debug:
                        sb.Append("DEBUG;");
                        break;
                }
            }
            if (Settings.WriteContext)
            {
                sb.AppendFormat("{0};", log.ContextData);
            }
            if (Settings.WriteUsername)
            {
                if (Settings.CustomUserName.IsEmpty())
                {
                    sb.AppendFormat("{0};", WindowsIdentity.GetCurrent().Name);
                }
                else
                {
                    sb.AppendFormat("{0};", Settings.CustomUserName);
                }
            }
            if (Settings.WriteHostname)
            {
                sb.AppendFormat("{0};", Environment.MachineName);
            }

            //Message treatment
            String msg = log.Message.NotNull();
            
            // replacment when the message contains equals characters
            if (Settings.ReplacementStringWhenEqualToFieldsSeparator != null)
            {
                // When a replacement is set, every ';' is swapped out, so the quoting test below
                // triggers on a separator only if the replacement itself contains one. A null
                // replacement leaves semicolons in place and relies on quoting.
                msg = msg.Replace(";", Settings.ReplacementStringWhenEqualToFieldsSeparator);
            }
            // Quotes are doubled before the test, so say "hi" becomes say ""hi"" and is then
            // wrapped as "say ""hi""".
            msg = msg.Replace("\"", "\"\"");
            // Quoting follows the common CSV rule: quotes are doubled, and a message holding a
            // separator, a quote or a line break is wrapped in quotes. CR is removed, and LF stays
            // inside the quoted field.
            if ((msg.IndexOf(';') >= 0) || (msg.IndexOf('"') >= 0) || (msg.IndexOf("\r") >= 0) || (msg.IndexOf("\n") >= 0))
            {
                msg = msg.Replace("\r", "");
                // Trimming happens inside the quotes, so a quoted message loses its leading and
                // trailing spaces and line breaks. The Trim on the next line only matters for
                // unquoted messages.
                msg = String.Format("\"{0}\"", msg.Trim());
            }
            sb.Append(msg.Trim());

            return sb.ToString();
        }

        #endregion


        #region Support classes

        /// <summary>
        /// One template section. Value holds the text between brackets, or between a bracket and an
        /// end of the template. IsFormatted separates markers from literal text.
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
        /// Names of composed markers, written before the '|' in a template.
        /// </summary>
        public static class ComposedMarkers
        {
            public const String LOG_DATE = "LOG_DATE";
        }

        /// <summary>
        /// Names of simple markers. Templates put these texts in angle brackets, and the match is
        /// case-insensitive.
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
