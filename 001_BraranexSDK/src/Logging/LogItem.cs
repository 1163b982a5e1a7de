using System;

namespace Braranex.SDK.Logging
{
    /// <summary>
    /// A single log entry, dated when it is created.
    /// </summary>
    public class LogItem : ILogItem
    {
        public LogItem(LogTypes logType, string message, string contextData)
        {
            LogType = logType;
            Message = message;
            ContextData = contextData;
            DateAndTime = DateTime.Now;
        }

        public LogTypes LogType { get; private set; }

        public string Message { get; private set; }

        public DateTime DateAndTime { get; private set; }

        public string ContextData { get; private set; }

        /// <summary>
        /// Returns a new debug entry.
        /// </summary>
        public static LogItem GetNewAsDebug(string message, string contextData)
        {
            return new LogItem(LogTypes.Debug, message, contextData);
        }
    }
}
