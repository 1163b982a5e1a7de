using System;
using Braranex.SDK.CommonsUtils;

namespace Braranex.SDK.Tracing
{
    /// <summary>
    /// 
    /// </summary>
    [Serializable]
    public class XmlFilesTracingAppenderSettings : ITracingAppenderSettings
    {
        // ***************************************
        // Constants
        // ***************************************


        /// <summary>
        /// Formato Data Predefinito per il log
        /// </summary>
        internal const string DEFAULT__TRACE_DATE_FORMAT = @"yyyy\-MM\-dd";

        /// <summary>
        /// Formato Time Predefinito per il log
        /// </summary>
        internal const string DEFAULT__TRACE_TIME_FORMAT = @"HH\:mm\:ss\.fff";

        /// <summary>
        /// Dimensione massima di un file di log
        /// </summary>
        internal const string DEFAULT__MAXIMUM_FILE_SIZE = "50Mb";

        /// <summary>
        /// Dimensione predefinita del file. 50Mb
        /// </summary>
        internal const int DEFAULT__MAXIMUM_FILE_SIZE_IN_BYTES = 50 * 1024 * 1024;


        // ***************************************
        // Members
        // ***************************************


        /// <summary>
        /// Stringa di rimpiazzo del carattere di separazione dei vari campi del log
        /// </summary>
        protected string _ReplacementStringWhenEqualToFieldsSeparator;

        /// <summary>
        /// 
        /// </summary>
        protected string _TraceFilesBaseDirectoryPath = string.Empty;

        /// <summary>
        /// 
        /// </summary>
        protected string _TraceFilesSubDirectoriesPath = string.Empty;

        /// <summary>
        /// 
        /// </summary>
        protected string _TraceFileNameFormat = "MyApp";

        /// <summary>
        /// 
        /// </summary>
        protected string _TraceFileExtension = ".trace.xml";

        /// <summary>
        /// Dimensione massima del file di log
        /// </summary>
        protected string _MaximumFileSize = DEFAULT__MAXIMUM_FILE_SIZE;

        /// <summary>
        /// 
        /// </summary>
        protected long _MaximumFileSizeInBytes = DEFAULT__MAXIMUM_FILE_SIZE_IN_BYTES;

        /// <summary>
        /// Formato delle date standard nella scrittura dei log
        /// </summary>
        protected string _LogDateFormat = DEFAULT__TRACE_DATE_FORMAT;

        /// <summary>
        /// Formato time standard da applicare nella scrittura dei log
        /// </summary>
        protected string _LogTimeFormat = DEFAULT__TRACE_TIME_FORMAT;


        /// <summary>
        /// Struttura dati che wrappa alcune delle proprietà di configurazione dell'appender
        /// </summary>        
        public XmlFilesTracingAppenderSettings(string tracesFilesBaseDirPath, string tracesFilesSubDirPath, string fileName, string fileExtension)
        {
            // The base directory, file name and extension are mandatory, while the subdirectory
            // template may be null and becomes empty.
            if (StringExtensions.IsEmpty(tracesFilesBaseDirPath))
            {
                throw new ArgumentException("Il parametro 'tracesFilesBaseDirPath' non deve essere vuoto");
            }

            if (StringExtensions.IsEmpty(fileName))
            {
                throw new ArgumentException("Il parametro 'fileName' non deve essere vuoto");
            }

            if (StringExtensions.IsEmpty(fileExtension))
            {
                throw new ArgumentException("Il parametro 'fileExtension' non deve essere vuoto");
            }

            fileExtension = fileExtension.Trim();
            // A missing leading dot is added, so "trace.xml" becomes ".trace.xml", which matches
            // the "*" + extension pattern used when purging.
            if (!fileExtension.StartsWith("."))
            {
                fileExtension = string.Format(".{0}", fileExtension);
            }


            this._TraceFilesBaseDirectoryPath = tracesFilesBaseDirPath.Trim();
            this._TraceFilesSubDirectoriesPath = StringExtensions.NotNull(tracesFilesSubDirPath).Trim();
            this._TraceFileNameFormat = fileName.Trim();
            this._TraceFileExtension = fileExtension.Trim();
        }

        /// <summary>
        /// 
        /// </summary>
        public string TraceFilesBaseDirectoryPath
        {
            get
            {
                return this._TraceFilesBaseDirectoryPath;
            }
        }

        /// <summary>
        /// 
        /// </summary>
        public string TraceFilesSubDirectoriesPath
        {
            get { return this._TraceFilesSubDirectoriesPath; }
        }

        /// <summary>
        /// 
        /// </summary>
        public string TraceFileName
        {
            get
            {
                return this._TraceFileNameFormat;
            }
        }

        /// <summary>
        /// 
        /// </summary>
        public string TraceFileExtension
        {
            get
            {
                return this._TraceFileExtension;
            }
        }

        /// <summary>
        /// Proprietà per inpostare opportunamente la stringa di rimpiazzo da utilizzare 
        /// nel caso in cui all'interno del messaggio vi si trovi un'occorrenza del 
        /// carattere separatore dei campi del log, in modo tale da non falsare il numero
        /// dei campi stessi nel record e causare problemi nel parsing del messaggio.
        /// </summary>
        public string ReplacementStringWhenEqualToFieldsSeparator
        {
            get { return _ReplacementStringWhenEqualToFieldsSeparator; }
            set { _ReplacementStringWhenEqualToFieldsSeparator = value; }
        }

        /// <summary>
        /// Proprietà per impostare opportunamente il formato delle date da scrivere all'interno del file di log. 
        /// </summary>
        public string LogDateFormat
        {
            get { return _LogDateFormat; }
            set { _LogDateFormat = value; }
        }

        /// <summary>
        ///  Proprietà per impostare opportunamente il formato del time da scrivere all'interno del file di log. 
        /// </summary>
        public string LogTimeFormat
        {
            get { return _LogTimeFormat; }
            set { _LogTimeFormat = value; }
        }

        /// <summary>
        /// 
        /// </summary>
        public String MaximumFileSize
        {
            get
            {
                return _MaximumFileSize;
            }
            set
            {
                // The byte limit is computed before the text is stored, so an invalid value throws
                // and leaves both fields unchanged. A null value throws inside GetFileSizeInBytes
                // before Trim is reached.
                _MaximumFileSizeInBytes = (long)XmlFilesTracingAppender.GetFileSizeInBytes(value);
                _MaximumFileSize = value.Trim();
            }
        }

        /// <summary>
        /// 
        /// </summary>
        public long MaximumFileSizeInBytes
        {
            get
            {
                return _MaximumFileSizeInBytes;
            }
        }


        /// <summary>
        /// Clona i membri dell'istanza corrente dei settigns e ne ritorna una copia
        /// </summary>
        /// <returns></returns>
        public object Clone()
        {
            // ObjectsUtils.CloneObject builds the copy; the class is marked Serializable.
            return ObjectsUtils.CloneObject(this);
        }
    }
}
