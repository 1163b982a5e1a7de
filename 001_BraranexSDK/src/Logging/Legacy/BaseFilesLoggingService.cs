namespace Braranex.SDK.Logging.Legacy {
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;
    using System.IO;
    using Braranex.SDK.CommonsUtils;
    using System.Reflection;
    using System.Diagnostics;
    using System.Collections.Concurrent;
    using System.Timers;

    /// <summary>
    /// Base Abstract Class for the implementation of File Logging Service.
    /// </summary>
    public abstract class BaseFilesLoggingService : IFileLoggingService, IDisposable {

        #region Inner classes

        /// <summary>
        /// Defines the loggin types
        /// </summary>
        protected enum LogTypes {
            /// <summary>
            /// Values rise with severity, from Debug at -1 to Fatal at 3.
            /// </summary>
            DebugLog = -1,
            InfoLog = 0,
            WarnLog = 1,
            ErrorLog = 2,
            FatalError = 3
        }

        /// <summary>
        /// Defines the format of the files size
        /// </summary>
        public enum FileSizeFormats {
            B,
            Kb,
            Mb,
            Gb
        }

        /// <summary>
        /// Specifies how to roll over log files at a given time
        /// </summary>
        public enum LogFileRollingStyles {
            None,
            Size,
            Date,
            Composite
        }

        /// <summary>
        /// Specifies how to clean up old log files. Since the modality OnTimer will 
        /// need the service to find files older than a given timestamp there is a
        /// dependency on the correct encoding of the log file name. In other words,
        /// if the user change the name format structure the modality OnTimer will 
        /// become innaccurate.
        /// </summary>
        public enum CleanModalities {
            Manual,
            OnInitialization,
            OnDispose,
            OnTimer
        }

        protected class LogInfo {
            public LogTypes LogType;
            public string Message;
            public DateTime DateAndTime;
            public string LogStringRepresentation;

            public LogInfo(LogTypes LogType, string Message) {
                this.LogType = LogType;
                this.Message = Message;
                // The local time is captured at creation, not at flush. It decides which dated
                // file a queued log belongs to.
                this.DateAndTime = DateTime.Now;
            }
        }

        public enum LogFilePerDateRollingStyles {
            Daily = 1,
            Monthly = 2,
            Yearly = 3
        }

        #endregion Inner classes

        #region Protected properties and Methods

        // ------------------------------- SERVICE ------------------------------
        protected bool isDisposed;
        protected bool isDisposing;
        protected BaseFilesLoggingServiceSettings _Settings;
        protected bool flushInProgress = false;
        private readonly object flushLock = new object();
        protected bool archivingInProgress = false;
        protected System.Timers.Timer FlushTimer;
        protected DirectoryInfo logFilesDirectory;
        protected string _LoggerIdentifier;

        protected ConcurrentQueue<BaseFilesLoggingService.LogInfo> logsCache = new ConcurrentQueue<LogInfo>();
        
        // ------------------------------- FILES ------------------------------
        protected string _FileHeader;
        protected string _IndentedTextFileEmptyLine;
        protected FileInfo currentFile;
        protected ulong currentFileSize;
        protected string currentFileHeader;
        protected string replacementStringWhenEqualToFieldsSeparator;

        #endregion Protected properties and Methods

        #region Abstract Methods
        
        protected abstract string GenerateFileHeader();
        protected abstract string GenerateLog(LogInfo log);

        #endregion Abstract Methods

        #region Constructor(s)

        /// <summary>
        /// Create an instance of BaseFilesLoggingService using the property values setted in the FileLoggingServiceSettings.
        /// </summary>
        /// <param name="settings"></param>
        protected BaseFilesLoggingService(BaseFilesLoggingServiceSettings settings) {
            if (settings == null) {
                throw new ArgumentException("The parameter settings cannot be null");
            }
            // The settings are cloned, so later changes made by the caller to their object do not
            // affect this service.
            this._Settings = (BaseFilesLoggingServiceSettings)settings.Clone();
            this._LoggerIdentifier = GetLoggerIdentifier();

            // Init the current file
            this.InitializeCurrentFile();

            // Init flush timer
            this.FlushTimer = new System.Timers.Timer(this._Settings.LogsQueueExpiration);
            if (this._Settings.AutoFlush) {
                this.FlushTimer.Elapsed += new ElapsedEventHandler(FlushTimer_Elapsed);
                this.FlushTimer.Start();
            }

            // create log folder - Exception are not handled because the creation can be delayed to a subsequent phase
            try {
                // Creation errors are ignored here. If the folder is missing, writes fail and fall
                // back until it exists, and archiving and cleaning return early.
                if (!this._Settings.LogDirPath.IsEmpty() && !Directory.Exists(this._Settings.LogDirPath)) {
                    Directory.CreateDirectory(this._Settings.LogDirPath);
                }
            } catch { }

            // Create log folder instance
            this.logFilesDirectory = new DirectoryInfo(this._Settings.LogDirPath);

            // if necessary start cleaning
            if (this._Settings.CleanModality == CleanModalities.OnInitialization) {
                this.ClearOldLogs();
            }
        }

        #region Dispose Pattern
        /// <summary>
        /// Free resources
        /// </summary>
        public void Dispose() {
            if (this.isDisposing) return;
            if (this.isDisposed) return;

            // The flag is set before waiting, so a second Dispose call returns at once instead of
            // flushing again.
            this.isDisposing = true;

            // Stop flush timer
            this.FlushTimer.Stop();

            // flush logs (due to a timer flush operation may be in progress we wait for its completion)
            while (this.flushInProgress) {
                System.Threading.Thread.Sleep(250);
            }
            this.Flush(true);

            // if necessary start cleaning
            if (this._Settings.CleanModality == CleanModalities.OnDispose) {
                this.ClearOldLogs();
            }

            // release main object
            this.logsCache = null;
        
            // set the dispose flags
            this.isDisposed = true;
            this.isDisposing = true;
        }
        #endregion Dispose Pattern

        #endregion Constructor(s)

        #region IFileLoggingService members

        /// <summary>
        /// Get the logger identifier
        /// </summary>
        public string LoggerIdentifier {
            get { return this._LoggerIdentifier; }
        }

        /// <summary>
        /// Get the number of logs present in the log cache
        /// </summary>
        public int CachePendingLogs {
            get { return this.logsCache.Count; }
        }

        /// <summary>
        /// Mean if debug logs are written on files
        /// </summary>
        public bool DebugLogEnabled {
            get { return this._Settings.AppendDebugLogs; }
        }

        /// <summary>
        /// Mean if info logs are written on files
        /// </summary>
        public bool InfoLogEnabled {
            get { return this._Settings.AppendInfoLogs; }
        }

        /// <summary>
        /// Mean if alert logs are written on files
        /// </summary>
        public bool AlertLogEnabled {
            get { return this._Settings.AppendWarnLogs; }
        }

        /// <summary>
        /// Mean if error logs are written on files
        /// </summary>
        public bool ErrorLogEnabled {
            get { return this._Settings.AppendErrorLogs; }
        }

        /// <summary>
        /// Mean if fatal logs are written on files
        /// </summary>
        public bool FatalLogEnabled {
            get { return this._Settings.AppendFatalLogs; }
        }

        /// <summary>
        /// Write a message on log file in debug mode
        /// </summary>
        /// <param name="msg"></param>
        public virtual void AppendDebug(string msg) {
            Append(new LogInfo(LogTypes.DebugLog, msg));
            return;
        }

        /// <summary>
        /// Write a formatted message on log file in debug mode
        /// </summary>
        /// <param name="msg"></param>
        public virtual void AppendFormatDebug(string msg, params string[] paramsList) {
            Append(new LogInfo(LogTypes.DebugLog, string.Format(msg, paramsList)));
            return;
        }

        /// <summary>
        /// Write a message on log file in debug mode
        /// </summary>
        /// <param name="msg"></param>
        /// <param name="LogMethodName"></param>
        public virtual void AppendDebug(string msg, bool logMethodName) {
            string rawMsg;
            if (logMethodName) rawMsg = string.Format("[{0}]\r\n{1}", GetPreviousMethodName(MethodBase.GetCurrentMethod()), msg);
            else rawMsg = msg;
            this.Append(new LogInfo(LogTypes.DebugLog, rawMsg));
            return;
        }

        /// <summary>
        /// Write a message on log file 
        /// </summary>
        /// <param name="msg"></param>
        public virtual void AppendInfo(string msg) {
            this.Append(new LogInfo(BaseFilesLoggingService.LogTypes.InfoLog, msg));
            return;
        }

        /// <summary>
        /// Write a formatted message on log file
        /// </summary>
        /// <param name="msg"></param>
        public virtual void AppendFormatInfo(string msg, params string[] paramsList) {
            Append(new LogInfo(LogTypes.InfoLog, string.Format(msg, paramsList)));
            return;
        }

        /// <summary>
        /// Write a alert message on log file 
        /// </summary>
        /// <param name="msg"></param>
        public virtual void AppendAlert(string msg) {
            this.Append(new LogInfo(LogTypes.WarnLog, msg));
            return;
        }

        /// <summary>
        /// Write a formatted alert message on log file 
        /// </summary>
        /// <param name="msg"></param>
        public virtual void AppendFormatAlert(string msg, params string[] paramsList) {
            Append(new LogInfo(LogTypes.WarnLog, string.Format(msg, paramsList)));
            return;
        }

        /// <summary>
        /// Write an error message on log file 
        /// </summary>
        /// <param name="msg"></param>
        public virtual void AppendError(string msg) {
            // GetCurrentMethod is evaluated inside this overload, so the name logged is the caller
            // of AppendError. A derived override that does not call base would pass its own method
            // instead.
            string rawMsg = string.Format("[{0}]\r\n{1}", Braranex.SDK.Logging.Legacy.BaseFilesLoggingService.GetPreviousMethodName(MethodBase.GetCurrentMethod()), msg);
            this.Append(new LogInfo(LogTypes.ErrorLog, rawMsg));
            return;
        }

        /// <summary>
        /// Write a formatted error message on log file 
        /// </summary>
        /// <param name="msg"></param>
        public virtual void AppendFormatError(string msg, params string[] paramsList) {
            string rawMsg = string.Format("[{0}]\r\n{1}", Braranex.SDK.Logging.Legacy.BaseFilesLoggingService.GetPreviousMethodName(MethodBase.GetCurrentMethod()), string.Format(msg, paramsList));

            Append(new LogInfo(LogTypes.ErrorLog, rawMsg));
            return;
        }


        /// <summary>
        /// Write an error message on log file 
        /// </summary>
        /// <param name="Ex"></param>
        public virtual void AppendError(Exception Ex) {
            if (Ex == null) return;

            string previousMethodName = Braranex.SDK.Logging.Legacy.BaseFilesLoggingService.GetPreviousMethodName(MethodBase.GetCurrentMethod());
            string rawMsg = string.Format("[{0}]\r\n{1}", previousMethodName, Ex.ToString());
            this.Append(new LogInfo(LogTypes.ErrorLog, rawMsg));
            return;
        }

        /// <summary>
        /// Write an error message on log file 
        /// </summary>
        /// <param name="msg"></param>
        /// <param name="Ex"></param>
        public virtual void AppendError(string msg, Exception Ex) {
            if (Ex == null) return;

            string previousMethodName = Braranex.SDK.Logging.Legacy.BaseFilesLoggingService.GetPreviousMethodName(MethodBase.GetCurrentMethod());
            string rawMsg = string.Format("[{0}]\r\n{1}\r\n{2}", previousMethodName, msg, Ex.ToString());
            this.Append(new LogInfo(LogTypes.ErrorLog, rawMsg));
            return;
        }

        /// <summary>
        /// Write a fatal message on log file 
        /// </summary>
        /// <param name="msg"></param>
        public virtual void AppendFatal(string msg) {
            string rawMsg = string.Format("[{0}]\r\n{1}", GetPreviousMethodName(MethodBase.GetCurrentMethod()), msg);
            this.Append(new LogInfo(LogTypes.FatalError, rawMsg));
            return;
        }

        /// <summary>
        /// Write a formatted fatal message on log file
        /// </summary>
        /// <param name="msg"></param>
        public virtual void AppendFormatFatal(string msg, params string[] paramsList) {
            string rawMsg = string.Format("[{0}]\r\n{1}", GetPreviousMethodName(MethodBase.GetCurrentMethod()), string.Format(msg, paramsList));
            Append(new LogInfo(LogTypes.FatalError, rawMsg));
            return;
        }

        /// <summary>
        /// Write a fatal message on log file 
        /// </summary>
        /// <param name="Ex"></param>
        public virtual void AppendFatal(Exception Ex) {
            if (Ex == null) return;

            string previousMethodName = GetPreviousMethodName(MethodBase.GetCurrentMethod());
            string rawMsg = string.Format("[{0}]\r\n{1}", previousMethodName, Ex.ToString());
            this.Append(new LogInfo(LogTypes.FatalError, rawMsg));
            return;
        }

        /// <summary>
        /// Write a fatal message on log file 
        /// </summary>
        /// <param name="msg"></param>
        /// <param name="Ex"></param>
        public virtual void AppendFatal(string msg, Exception Ex) {
            if (Ex == null) return;

            string previousMethodName = GetPreviousMethodName(MethodBase.GetCurrentMethod());
            string rawMsg = string.Format("[{0}]\r\n{1}\r\n{2}", previousMethodName, msg, Ex.ToString());
            this.Append(new LogInfo(LogTypes.FatalError, rawMsg));
            return;
        }

        #endregion IFileLoggingService members

        #region Static Methods

        /// <summary>
        /// This method will parse the file size expression and convert in bytes. The expression parser will take digit character
        /// as valid for composing the size number and will store the format in the latter portion of the expression.
        /// For avoiding miscalculation it is preferrend to manage file sizes in single format (Mb for example) and given the format
        /// in the right way.
        /// </summary>
        /// <param name="FileSize"></param>
        /// <returns></returns>
        public static ulong GetFileSizeInBytes(string FileSize) {
            // Parses a size such as "10 Mb" into bytes. The digits before the first non-digit are
            // the number and the rest is the unit, case-insensitive. "10 Mb" gives 10 * 1048576 =
            // 10485760. "512" has no unit and is read as Mb.
            ulong rawSize = 0;
            FileSizeFormats sizeFormat = FileSizeFormats.Mb;
            if (FileSize == null || FileSize.Trim().Length == 0) {
                throw new ArgumentException("FileSize parameter cannot be null or empty");
            }

            char[] chars = FileSize.ToCharArray();
            int firstNonDigitIndex = -1;
            for (int i = 0; i < chars.Length; i++) {
                if (!char.IsDigit(chars[i])) {
                    firstNonDigitIndex = i;
                    break;
                }
            }

            string rawStringValue;
            string rawFormatValue;
            if (firstNonDigitIndex < 0) {
                rawStringValue = FileSize;
                rawFormatValue = "Mb";
            } else {
                // A leading space or sign makes firstNonDigitIndex 0, so the number part is empty
                // and TryParse throws. The text must therefore start with a digit.
                rawStringValue = FileSize.Substring(0, firstNonDigitIndex).Trim();
                rawFormatValue = FileSize.Substring(firstNonDigitIndex, FileSize.Length - firstNonDigitIndex).Trim();
            }

            if (!ulong.TryParse(rawStringValue, out rawSize)) throw new ArgumentException("Invalid size exception");
            switch (rawFormatValue.ToLower()) {
                case "b":
                    sizeFormat = FileSizeFormats.B;
                    break;
                case "kb":
                    sizeFormat = FileSizeFormats.Kb;
                    break;
                case "mb":
                    sizeFormat = FileSizeFormats.Mb;
                    break;
                case "gb":
                    sizeFormat = FileSizeFormats.Gb;
                    break;
                default:
                    throw new ArgumentException("Invalid size format exception");
            }

            return Braranex.SDK.Logging.Legacy.BaseFilesLoggingService.GetFileSizeInBytes(rawSize, sizeFormat);
        }
        
        /// <summary>
        /// Method to convert a file size to a given bytes size. If not supported throw an exception
        /// </summary>
        /// <param name="FileSize"></param>
        /// <param name="FileSizeFormat"></param>
        /// <returns></returns>
        public static ulong GetFileSizeInBytes(ulong FileSize, FileSizeFormats FileSizeFormat) {
            // A size of 0 maps to 0 bytes before the unit is looked at.
            if (FileSize <= 0) return 0;

            ulong bytes;
            switch (FileSizeFormat) {
                case FileSizeFormats.B:
                    bytes = FileSize;
                    break;
                case FileSizeFormats.Kb:
                    bytes = FileSize * 1024;
                    break;
                case FileSizeFormats.Mb:
                    // The powers of 1024 are computed as double and cast back, so Mb multiplies by
                    // 1048576 and Gb by 1073741824.
                    bytes = FileSize * (ulong)Math.Pow(1024, 2);
                    break;
                case FileSizeFormats.Gb:
                    bytes = FileSize * (ulong)Math.Pow(1024, 3);
                    break;
                default:
                    throw new Exception("Unsupported file size format");
            }

            return bytes;
        }

        #endregion Static Methods

        #region Public Methods

        // -------------------- FLUSH/CLEANING METHODS ----------------------------

        public void Flush(bool flushAll) {
            // The flag, tested and set under a lock, keeps a timer flush and a size- or
            // date-triggered flush from draining the queue at the same time. The second caller
            // simply returns and leaves its logs for the next flush. Without the queue, logs are
            // already on file and only the switch is checked; so does a full flush of an empty queue.
            lock (this.flushLock) {
                if (this.flushInProgress || (this.logsCache.Count == 0 && !flushAll && !this._Settings.DoNotUseQueue)) return;

                this.flushInProgress = true;
            }
            try {
                // flush queue
                int dequeueCount = 0;
                // The timer passes flushAll = false, so at most MaxDequeuedLogPerFlush logs are
                // written per tick. Dispose and the size or date triggers pass true and drain the
                // whole queue.
                while (this.logsCache.Count > 0 && (flushAll || dequeueCount < this._Settings.MaxDequeuedLogPerFlush)) {
                    LogInfo log;
                    if (this.logsCache.TryDequeue(out log)) {
                        this.AppendLogOnFile(log);
                        dequeueCount++;
                    }
                }

                // try a file switch (if necessary)
                bool toSwitch = false;
                if (this._Settings.RollingStyle != LogFileRollingStyles.None) {
                    // A size limit applies to Size and Composite only. Date and Composite switch
                    // when the path built for the current time no longer matches the current file.
                    if (this._Settings.RollingStyle != LogFileRollingStyles.Date && this.currentFileSize >= this._Settings.MaximumFileSizeInBytes) {
                        toSwitch = true;
                    } else if (!this.GetFilePath().IsEqual(this.currentFile.FullName, StringComparison.CurrentCultureIgnoreCase)) {
                        // rolling for dates
                        toSwitch = true;
                    }
                }

                // if switch is necessary
                if (toSwitch) {
                    // When flushAll is true, every matching file in the folder is examined, not
                    // only the current one.
                    this.ArchiveLogs(flushAll);
                }
            } finally {
                flushInProgress = false;
            }
        }

        /// <summary>
        /// Routine to rename and archive files with exceeding dimensions
        /// </summary>
        public void ArchiveLogs(bool archiveEntireFolder) {
            // Re-entry guard. InitializeCurrentFile at the end must not run twice for one switch.
            if (this.archivingInProgress) return;
            if (this._Settings.RollingStyle == LogFileRollingStyles.None) return;

            try {
                archivingInProgress = true;
                logFilesDirectory.Refresh();

                // if the log directory doesnt exist quit
                if (!logFilesDirectory.Exists) return;

                // retrieve all the log files that match the pattern and has a size
                // greater than the desired one
                string extendedPattern = null;
                FileInfo[] logFiles = null;

                if (archiveEntireFolder) {
                    switch (this._Settings.RollingStyle) {
                        case LogFileRollingStyles.Size:
                            // Size names have no date part, so the pattern is prefix + suffix +
                            // "*" + extension. Date names put the date between prefix and suffix,
                            // which needs the extra wildcard.
                            extendedPattern = string.Format("{0}{1}*{2}", this._Settings.FilePrefix, this._Settings.FileSuffix, this._Settings.Extension);
                            break;
                        case LogFileRollingStyles.Date:
                        case LogFileRollingStyles.Composite:
                            extendedPattern = string.Format("{0}*{1}*{2}", this._Settings.FilePrefix, this._Settings.FileSuffix, this._Settings.Extension);
                            break;
                        default:
                            throw new Exception("Unsupported LogFileRollingStyles");
                    }

                    logFiles = logFilesDirectory.GetFiles(extendedPattern, SearchOption.TopDirectoryOnly);
                } else {
                    // The current file is read again from disk, so its length is fresh and a file
                    // that was never written is skipped.
                    logFiles = logFilesDirectory.GetFiles(this.currentFile.Name, SearchOption.TopDirectoryOnly);
                }

                foreach (FileInfo logFile in logFiles) {
                    // A '^' in the name marks a file that was already archived. Such files are
                    // never renamed again even if they exceed the limit.
                    if ((ulong)logFile.Length > this._Settings.MaximumFileSizeInBytes && logFile.Name.IndexOf("^") == -1) {

                        // The configured extension is kept when it ends with the file's extension,
                        // so a multi-part extension such as ".app.log" is trimmed whole.
                        var extension = this._Settings.Extension.EndsWith(logFile.Extension, StringComparison.CurrentCultureIgnoreCase) ? this._Settings.Extension : logFile.Extension;
                        // The archived name is the original name without its extension plus '^'.
                        // FilesUtils then adds an index so that no existing file is overwritten.
                        var namesUniqueBase = logFile.Name.TrimEnd(extension, StringComparison.CurrentCultureIgnoreCase) + "^";
                        var notExistentFileName = Braranex.SDK.CommonsUtils.FilesUtils.GetNotExistentFileName(logFilesDirectory.FullName, namesUniqueBase, "", extension, FilesUtils.NotExistentFileNameIdentifiers.ByIndex);   

                        // archive the file
                        logFile.MoveTo(PathsUtils.CombineWinPath(logFilesDirectory.FullName, notExistentFileName));
                    }
                }
                // Re-reads the target path and size from disk and regenerates the header. After a
                // rename, the next write creates a new file that receives that header.
                this.InitializeCurrentFile();
            } finally {
                archivingInProgress = false;
            }
        }

        /// <summary>
        /// Method to remove old logs. Log files last written more than DailyRolledLogsDuration days ago will be removed.
        /// </summary>
        /// <returns></returns>
        public bool ClearOldLogs() {
            try {
                DirectoryInfo logDir = new DirectoryInfo(this._Settings.LogDirPath);

                // if the log directory doesnt exist quit
                if (!logDir.Exists) return true;

                // retrieve candidate 
                string extendedPattern = null;
                switch (this._Settings.RollingStyle) {
                    case LogFileRollingStyles.None:
                    case LogFileRollingStyles.Size:
                        extendedPattern = string.Format("{0}{1}*{2}", this._Settings.FilePrefix, this._Settings.FileSuffix, this._Settings.Extension);
                        break;
                    case LogFileRollingStyles.Date:
                    case LogFileRollingStyles.Composite:
                        extendedPattern = string.Format("{0}*{1}*{2}", this._Settings.FilePrefix, this._Settings.FileSuffix, this._Settings.Extension);
                        break;
                    default:
                        throw new Exception("Unsupported LogFileRollingStyles");
                }

                // The candidate pattern is built from the settings, but the search runs on
                // logFilesDirectory as it was set in the constructor.
                FileInfo[] allLogFiles = logFilesDirectory.GetFiles(extendedPattern, SearchOption.TopDirectoryOnly);
                DateTime actualDate = DateTime.Now;
                List<FileInfo> logsToRemove = new List<FileInfo>();

                foreach (FileInfo logfile in allLogFiles) {
                    // Age is measured from the last write time, not from the name. With
                    // DailyRolledLogsDuration = 7, a file last written 7.5 days ago is deleted and
                    // one written 6 days ago is kept.
                    if (actualDate.Subtract(logfile.LastWriteTime).TotalDays > this._Settings.DailyRolledLogsDuration) {
                        logsToRemove.Add(logfile);
                    }
                }

                // proceed to the removing
                foreach (FileInfo logfile in logsToRemove) {
                    logfile.Delete();
                }

                return true;
            } catch {
                return false;
            }
        }

        /// <summary>
        /// Retrieve the file path of the current log file
        /// </summary>
        /// <returns></returns>
        public string GetCurrentLogFilePath() {
            if (this.currentFile == null) return null;

            this.currentFile.Refresh();
            if (!this.currentFile.Exists) return null;

            return this.currentFile.FullName;
        }

        #endregion Public Methods
        
        #region Protected Methods

        protected string GetFilePath() {
            return this.GetFilePath(DateTime.Now, null);
        }

        protected string GetFilePath(LogInfo log) {
            // A log's own creation time is used, so a fallback file for a queued log is named
            // after the period the log belongs to, not after the flush time.
            return this.GetFilePath(log == null ? DateTime.Now : log.DateAndTime, null);
        }

        protected string GetFilePath(LogInfo log, int? logIndex) {
            return this.GetFilePath(log == null ? DateTime.Now : log.DateAndTime, logIndex);
        }

        protected string GetFilePath(DateTime logDate, int? logIndex) {
            string fileName = string.Empty;
            // An index turns the suffix into suffix + "~" + index. For prefix "app", suffix
            // "_svc", extension ".log" and index 2 under Size rolling, the name is
            // "app_svc~2.log".
            string suffix = (logIndex == null ? this._Settings.FileSuffix : this._Settings.FileSuffix + "~" + logIndex.ToString());

            switch (this._Settings.RollingStyle) {
                case BaseFilesLoggingService.LogFileRollingStyles.None:
                    fileName = string.Format("{0}{1}{2}", this._Settings.FilePrefix, suffix, this._Settings.Extension);
                    break;
                case BaseFilesLoggingService.LogFileRollingStyles.Size:
                    fileName = string.Format("{0}{1}{2}", this._Settings.FilePrefix, suffix, this._Settings.Extension);
                    break;
                case BaseFilesLoggingService.LogFileRollingStyles.Date:
                case BaseFilesLoggingService.LogFileRollingStyles.Composite:
                    // Date names are prefix + the date formatted with the Daily, Monthly or Yearly
                    // format + suffix + extension. Any other DateRollingStyles value leaves the
                    // name empty, so the path is just the directory.
                    switch (this._Settings.DateRollingStyles) {
                        case BaseFilesLoggingService.LogFilePerDateRollingStyles.Daily:
                            fileName = string.Format("{0}{1}{2}{3}", this._Settings.FilePrefix,
                                logDate.ToString(this._Settings.DateRollingStyleDailyFormat), suffix, this._Settings.Extension);
                            break;
                        case BaseFilesLoggingService.LogFilePerDateRollingStyles.Monthly:
                            fileName = string.Format("{0}{1}{2}{3}", this._Settings.FilePrefix,
                                logDate.ToString(this._Settings.DateRollingStyleMonthlyFormat), suffix, this._Settings.Extension);
                            break;
                        case BaseFilesLoggingService.LogFilePerDateRollingStyles.Yearly:
                            fileName = string.Format("{0}{1}{2}{3}", this._Settings.FilePrefix,
                                logDate.ToString(this._Settings.DateRollingStyleYearlyFormat), suffix, this._Settings.Extension);
                            break;
                    }
                    break;
                default:
                    throw new Exception("Unsupported LogFileRollingStyles");
            }

            return PathsUtils.CombineWinPath(this._Settings.LogDirPath, fileName);
        }

        protected void InitializeCurrentFile() {
            this.currentFile = new FileInfo(GetFilePath());
            // The starting size comes from the file on disk, so an existing file keeps counting
            // toward the limit after a restart.
            this.currentFileSize = (ulong)(this.currentFile.Exists ? this.currentFile.Length : 0);

            // Create file header for the new file
            this.currentFileHeader = this.GenerateFileHeader();
        }

        #endregion Protected Methods

        #region Private Methods
        
        // ------------------------ PROCESSING METHODS --------------------------

        /// <summary>
        /// Enqueue the log in cache queue and manage the switch to a new file if ready
        /// </summary>
        /// <param name="log"></param>
        protected virtual void Append(LogInfo log) {
            // check if the log meet the requirements
            if (log == null || log.Message.IsEmpty()) return;
            // Each severity is checked against its own switch. The values do not act as a minimum
            // threshold.
            if (log.LogType == LogTypes.DebugLog && !this._Settings.AppendDebugLogs) return;
            if (log.LogType == LogTypes.ErrorLog && !this._Settings.AppendErrorLogs) return;
            if (log.LogType == LogTypes.FatalError && !this._Settings.AppendFatalLogs) return;
            if (log.LogType == LogTypes.InfoLog && !this._Settings.AppendInfoLogs) return;
            if (log.LogType == LogTypes.WarnLog && !this._Settings.AppendWarnLogs) return;

            // get the log representation
            string formattedLog = this.GenerateLog(log);
            log.LogStringRepresentation = formattedLog;

            // manage switch to a new file when the log has a different file name from the current one (for date rotational style logware)
            // before the log is written, so the first log of a new period opens the new file
            if (!GetFilePath().IsEqual(this.currentFile.FullName, StringComparison.CurrentCultureIgnoreCase)) {
                this.Flush(true);
            }

            // Switch between quick and archived log service
            if (this._Settings.DoNotUseQueue) {
                // write the log on file
                this.AppendLogOnFile(log);
            } else {
                this.logsCache.Enqueue(log);
            }

            // calculates the actual file size
            this.currentFileSize += (ulong)UTF8Encoding.UTF8.GetByteCount(formattedLog);

            // manage switch to a new log if the current exceees the size limit
            if (this.currentFileSize >= this._Settings.MaximumFileSizeInBytes) {
                // Reaching the limit forces a full flush, and that flush archives the file.
                this.Flush(true);
            }
        }

        protected virtual void AppendLogOnFile(LogInfo log) {
            bool filewritten = false;
            int cnt = 1;
            // Up to 3 attempts on the current file, 50 ms apart, ride out brief locks held by
            // other writers or readers.
            while (!filewritten && cnt <= 3) {
                filewritten = WriteLogOnFile(this.currentFile.FullName, log.LogStringRepresentation);
                if (!filewritten) {
                    cnt++;
                    System.Threading.Thread.Sleep(50);
                }
            }
            if (!filewritten) {
                // If the current file stays unavailable, the log goes to the first of the "~1" to
                // "~100" siblings that accepts it. If all of them fail, the log is dropped
                // silently.
                for (int i = 1; i <= 100; i++) {
                    filewritten = WriteLogOnFile(this.GetFilePath(log, i), log.LogStringRepresentation);
                    if (filewritten) break;
                }
            }
        }
        
        // -------------------- LOGS WRITING METHODS ----------------------------

        /// <summary>
        /// Write a log to a file path and return true if correctly written 
        /// </summary>
        private bool WriteLogOnFile(string filePath, string msg) {
            try {
                // Existence is checked before opening because OpenOrCreate creates the file. The
                // header is written only when this call brought the file into being.
                bool fileExist = File.Exists(filePath);
                // FileShare.Read lets viewers read the log while it is open, but refuses a second
                // writer. That refusal triggers the retry loop in AppendLogOnFile.
                using (FileStream logTextFile = new FileStream(filePath, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.Read)) {
                    logTextFile.Seek(0, SeekOrigin.End);

                    StreamWriter logWriter = new StreamWriter(logTextFile, UTF8Encoding.UTF8);
                    if (!fileExist) logWriter.WriteLine(currentFileHeader);

                    logWriter.WriteLine(msg);
                    logWriter.Flush();
                }

                return true;
            } catch (Exception) {
                return false;
            }
        }

        /// <summary>
        /// Finds the frame of currentMethod in the live stack and returns the type and method name
        /// of the frame just above it, which is whoever called the Append* method. If currentMethod
        /// is not on the stack, or anything throws, it returns an empty string.
        /// </summary>
        private static string GetPreviousMethodName(MethodBase currentMethod) {
            string previousMethodName = string.Empty;
            try {
                StackTrace stackTrace = new StackTrace(true);
                for (int cnt = 0; cnt <= (stackTrace.FrameCount - 1); cnt++) {
                    StackFrame frame = stackTrace.GetFrame(cnt);
                    MethodBase frameMethod = frame.GetMethod();
                    if (frameMethod == currentMethod) {
                        if ((cnt + 1) > stackTrace.FrameCount) {
                            break;
                        }
                        // The caller's frame is cnt + 1. The bound check above only tests cnt + 1
                        // > FrameCount.
                        StackFrame previousFrame = stackTrace.GetFrame(cnt + 1);
                        MethodBase previousFrameMethod = previousFrame.GetMethod();
                        previousMethodName = previousFrameMethod.ReflectedType.ToString() + "." + previousFrameMethod.Name;
                        break;
                    }
                }
            } catch {
                return string.Empty;
            }

            return previousMethodName;
        }

        /// <summary>
        /// Generate a logger identifier en the base of the actual process identifier
        /// </summary>
        /// <returns></returns>
        private static string GetLoggerIdentifier() {
            try {
                // The process id and a fresh GUID are hashed so two loggers in the same process
                // still get different identifiers. If Math.Abs meets int.MinValue it throws, and
                // the catch then returns "-----".
                string identifier = Math.Abs((Process.GetCurrentProcess().Id.ToString() + Guid.NewGuid().ToString()).GetHashCode()).ToString();

                // The identifier is always 5 characters. A short value is left-padded with '*'
                // ("42" becomes "***42"). A long value keeps its first 3 and last 2 digits
                // ("123456789" becomes "12389").
                if (identifier.Length < 5) {
                    // aggiungi asterischi di riempimento
                    identifier = new string('*', 5 - identifier.Length) + identifier;
                } else if (identifier.Length > 5) {
                    identifier = identifier.Substring(0, 3) + identifier.Substring(identifier.Length - 2, 2);
                }

                return identifier;
            } catch {
                return new string('-', 5);
            }
        }

        private void FlushTimer_Elapsed(object source, ElapsedEventArgs e) {
            this.Flush(false);
        }

        #endregion Private Methods
    }
}
