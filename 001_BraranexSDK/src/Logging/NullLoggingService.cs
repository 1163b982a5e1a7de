using System;

namespace Braranex.SDK.Logging
{

    /// <summary>
    /// 
    /// </summary>
    public class NullLoggingService : ILoggingService
    {

        /// <summary>
        /// 
        /// </summary>
        public bool DebugLogEnabled
        {
            // All levels report disabled, so callers that check these flags skip building
            // messages.
            get { return false; }
        }


        /// <summary>
        /// 
        /// </summary>
        public bool InfoLogEnabled
        {
            get { return false; }
        }


        /// <summary>
        /// 
        /// </summary>
        public bool AlertLogEnabled
        {
            get { return false; }
        }


        /// <summary>
        /// 
        /// </summary>
        public bool ErrorLogEnabled
        {
            get { return false; }
        }


        /// <summary>
        /// 
        /// </summary>
        public bool FatalLogEnabled
        {
            get { return false; }
        }


        /// <summary>
        /// Real default settings are returned instead of null, so callers can read the
        /// configuration without null checks.
        /// </summary>
        private LoggingServiceSettings _Settings = new LoggingServiceSettings();


        /// <summary>
        /// 
        /// </summary>
        public LoggingServiceSettings Settings
        {
            get
            {
                return _Settings;
            }
        }


        /// <summary>
        /// 
        /// </summary>
        /// <param name="log"></param>
        public void Append(ILogItem log)
        {
        }


        #region Metodi di scrittura

        /// <summary>
        /// 
        /// </summary>
        /// <param name="msg"></param>
        /// <param name="paramsList"></param>
        public void AppendDebug(string msg, params string[] paramsList)
        {
        }


        /// <summary>
        /// 
        /// </summary>
        /// <param name="msg"></param>
        /// <param name="paramsList"></param>
        public void AppendInfo(string msg, params string[] paramsList)
        {
        }


        /// <summary>
        /// 
        /// </summary>
        /// <param name="msg"></param>
        /// <param name="paramsList"></param>
        public void AppendAlert(string msg, params string[] paramsList)
        {
        }


        /// <summary>
        /// 
        /// </summary>
        /// <param name="msg"></param>
        /// <param name="paramsList"></param>
        public void AppendError(string msg, params string[] paramsList)
        {
        }


        /// <summary>
        /// 
        /// </summary>
        /// <param name="exception"></param>
        public void AppendError(Exception exception)
        {
        }


        /// <summary>
        /// 
        /// </summary>
        /// <param name="msg"></param>
        /// <param name="exception"></param>
        /// <param name="paramsList"></param>
        public void AppendError(string msg, Exception exception, params string[] paramsList)
        {
        }


        /// <summary>
        /// 
        /// </summary>
        /// <param name="msg"></param>
        /// <param name="paramsList"></param>
        public void AppendFatal(string msg, params string[] paramsList)
        {
        }


        /// <summary>
        /// 
        /// </summary>
        /// <param name="exception"></param>
        public void AppendFatal(Exception exception)
        {
        }


        /// <summary>
        /// 
        /// </summary>
        /// <param name="msg"></param>
        /// <param name="exception"></param>
        /// <param name="paramsList"></param>
        public void AppendFatal(string msg, Exception exception, params string[] paramsList)
        {
        }

        #endregion


        #region Gestione degli appenders


        /// <summary>
        /// 
        /// </summary>
        /// <param name="appender"></param>
        /// <returns></returns>
        public bool AddAppender(ILogAppender appender)
        {
            // Reports success without storing the appender, so callers continue as if it had been
            // added.
            return true;
        }

        #endregion


        #region Filtri di log

        /// <summary>
        /// 
        /// </summary>
        /// <param name="flushAll"></param>
        public void Flush(bool flushAll)
        {
        }


        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        public bool CleanExpiredLogs()
        {
            // Reports success because there is never anything to clean.
            return true;
        }


        #endregion


        #region IDisposable Members


        /// <summary>
        /// 
        /// </summary>
        public void Dispose()
        {
        }



        #endregion
    }
}
