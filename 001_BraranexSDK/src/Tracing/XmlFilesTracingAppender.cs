/*
 * Writes traces as XML fragments appended to files whose directory and name are built from
 * settings templates, where markers in angle brackets (<BLOCK_ID>, <BLOCK_DATE|format>,
 * <TRACE_DATE|format>) are filled from the trace's group ID, group creation date and trace date.
 * Instances come from TryGetNew; Initialize then stores the parent tracing service, whose settings
 * give ClearExpiredTraces its file lifetime. PersistTrace renders the XML once, resolves a path
 * that skips files already past the size limit, writes a header on new files, and falls back to
 * numbered names when writes keep failing. ClearExpiredTraces deletes stale files and prunes
 * emptied directories.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using System.Xml.Serialization;
using Braranex.SDK.CommonsUtils;

namespace Braranex.SDK.Tracing
{
    /// <summary>
    /// Altro appender che sfrutta il filesystem come destinazione delle tracce. 
    /// Ogni singola traccia viene salvata su file XML, i quali vengono organizzati in 
    /// specifiche directory che possono essere contenute in directory di più alto 
    /// livello, mentre per ora non c'è modo di configurare adeguatamente le sotto
    /// directory a seconda degli aspetti pratici di esecuzione del sistema, in
    /// quanto il modello è abbastanza statico. La directory viene partzionata  
    /// in sotto-directory secondo un modello dato da una sequenza di sotto 
    /// directory in cascata secondo un formato prefissato, mentre il nome
    /// del file di ogni traccia è formato utilizzando un formato specifico
    /// delle informazioni della traccia stessa, per favorire ricerche, filtri, 
    /// distribuzione dei file secondo certi aspetti, etc...
    /// </summary>
    public class XmlFilesTracingAppender : ITracingAppender
    {
        // ***************************************
        // Constants
        // ***************************************

        /// <summary>
        /// Formato stringa per la serializzazione XML
        /// </summary>
        private const string XML_SERIALIZATION_DATETIME_FORMAT = "yyyy-MM-ddTHH:mm:ss.fffffffK";

        /// <summary>
        /// Marker per il blocco logico di tipo identificativo
        /// </summary>
        private const string MARKER__ROOT_BLOCK = "BLOCK_ID";

        /// <summary>
        /// Marker Start per il blocco logico di tipo data
        /// </summary>
        private const string MARKER_BEGIN__BLOCK_DATE = "BLOCK_DATE|";

        /// <summary>
        /// Marker Start per la traccia di tipo data
        /// </summary>
        private const string MARKER_BEGIN__TRACE_DATE = "TRACE_DATE|";

        // ***************************************
        // Members
        // ***************************************
        
        /// <summary>
        /// 
        /// </summary>
        protected bool _Initialized = false;

        /// <summary>
        /// Intestazione di file
        /// </summary>
        protected string _FileHeader = null;

        /// <summary>
        /// Record vuoto da utilizzare per l'indentazione del testo
        /// </summary>
        protected string _IndentedTextFileEmptyLine = null;

        /// <summary>
        /// 
        /// </summary>
        protected ITracingService parentTracingService;
        
        /// <summary>
        /// Dimensione corrente del file corrente
        /// </summary>
        protected ulong currentFileSize = 0;

        /// <summary>
        /// 
        /// </summary>
        protected XmlFilesTracingAppenderSettings _Settings;


        // ***************************************
        // Public Properties
        // ***************************************


        /// <summary>
        /// 
        /// </summary>
        public bool Initialized
        {
            get
            {
                return _Initialized;
            }
        }

        /// <summary>
        /// 
        /// </summary>
        public XmlFilesTracingAppenderSettings Settings
        {
            get
            {
                return _Settings;
            }
        }


        // ***************************************
        // CONSTRUCTORS
        // ***************************************


        /// <summary>
        /// 
        /// </summary>
        /// <param name="settings"></param>
        /// <param name="raisedException"></param>
        /// <returns></returns>
        public static XmlFilesTracingAppender TryGetNew(XmlFilesTracingAppenderSettings settings, out Exception raisedException)
        {
            // raisedException is cleared first, so callers can test it for null on success; any
            // constructor exception is handed back through it and null is returned instead of
            // throwing.
            raisedException = null;
            try
            {
                return new XmlFilesTracingAppender(settings);
            }
            catch (Exception ex)
            {
                raisedException = ex;
                return null;
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="settings"></param>
        protected XmlFilesTracingAppender(XmlFilesTracingAppenderSettings settings)
        {
            // Only a null settings object is checked here; XmlFilesTracingAppenderSettings itself
            // already rejects an empty base path, file name or extension, and makes the extension
            // start with a dot.
            if (settings == null)
            {
                throw new ArgumentException("settings parameter cannot be null");
            }
            this._Settings = settings;
        }


        // ***************************************
        // Public Methods
        // ***************************************


        /// <summary>
        /// 
        /// </summary>
        /// <param name="parentTracingService"></param>
        /// <returns></returns>
        public bool Initialize(ITracingService parentTracingService)
        {
            // Initialization is one-shot per instance: a second call throws, even with the same
            // parent service.
            if (_Initialized)
            {
                throw new Exception("L'appender è già stato inizializzato");
            }

            _Initialized = true;
            // ClearExpiredTraces reads TracesFilesLifeLengthInHours from this service's settings,
            // so if it is null or Initialize never ran, that lookup throws and the method's catch
            // turns it into false.
            this.parentTracingService = parentTracingService;

            return true;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="referenceDate"></param>
        /// <returns></returns>
        public bool ClearExpiredTraces(DateTime referenceDate)
        {
            try
            {
                var baseDir = new DirectoryInfo(_Settings.TraceFilesBaseDirectoryPath);
                // A base directory that does not exist holds nothing to clear, so this counts as
                // success.
                if (baseDir.Exists == false)
                {
                    return true;
                }
                // With the default extension the pattern is "*.trace.xml", searched through every
                // level of subdirectories, so files under any resolved sub-path are covered.
                var files = baseDir.GetFiles(string.Format("*{0}", _Settings.TraceFileExtension), SearchOption.AllDirectories);
                foreach (var file in files)
                {
                    // Age is taken from each file's local last write time: with a lifetime of 48
                    // hours, a file last written 50 hours before referenceDate is deleted and one
                    // written 47 hours before is kept. The result of TryToDelete is not checked,
                    // so a file that cannot be removed now is simply tried again on a later pass.
                    if (referenceDate.Subtract(file.LastWriteTime).TotalHours > this.parentTracingService.Settings.TracesFilesLifeLengthInHours)
                    {
                        FilesUtils.TryToDelete(file.FullName);
                    }
                }

                // Ora elimino tutte le directory che mi resultano vuote
                deleteEmptyDirectoryies(baseDir.FullName);

                // True even when some files could not be deleted; false only when an exception
                // escapes, from enumeration, the parent lookup or directory pruning.
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="trace"></param>
        /// <returns></returns>
        public bool PersistTrace(ITraceItem trace)
        {
            var result = false;
            var maxPersistenceRetry = 3;

            var numRetry = 1;
            // The XML is rendered once and the same text is reused for every attempt below.
            var content = GenerateTrace(trace);
            // Up to three attempts on the regular name, 50 ms apart. The path is resolved again on
            // each pass, so a file that grew past the size limit in the meantime is replaced by
            // the next ^n name.
            while ((!result) && (numRetry <= maxPersistenceRetry))
            {
                string fileFullPath = GetTraceFilePath(trace);

                if (WriteTraceOnFile(fileFullPath, content))
                {
                    result = true;
                }
                else
                {
                    numRetry++;
                    System.Threading.Thread.Sleep(50);
                }
            }
            // When all three fail, names with a ~1 to ~100 suffix are tried in turn without delay,
            // e.g. "MyApp~1.trace.xml", and the first successful write ends the loop; each
            // suffixed name still goes through the size rollover.
            if (!result)
            {
                for (int fileIndex = 1; fileIndex <= 100; fileIndex++)
                {
                    if (WriteTraceOnFile(GetTraceFilePath(trace, fileIndex), content))
                    {
                        result = true;
                        break;
                    }
                }
            }
            // False when every attempt failed and the trace is lost.
            return result;
        }


        // ***************************************
        // Private Methods
        // ***************************************


        /// <summary>
        /// Elimina tutte le sotto directory vuote presenti al'interno della directory
        /// specificata.
        /// </summary>
        /// <param name="dirFullPath"></param>
        protected static void deleteEmptyDirectoryies(string dirFullPath)
        {
            // Only the top-level call can pass an empty path; recursive calls receive paths
            // returned by EnumerateDirectories.
            if ((StringExtensions.IsEmpty(dirFullPath)))
            {
                throw new ArgumentException("La directory specificata non è valida");
            }

            if (!Directory.Exists(dirFullPath))
            {
                return;
            }

            try
            {
                IEnumerable<string> directories = Directory.EnumerateDirectories(dirFullPath);

                // Children are pruned first, depth first, so a directory that held only empty
                // subdirectories is itself empty by the time its own entries are checked.
                foreach (string directory in directories)
                {
                    deleteEmptyDirectoryies(directory);
                }

                // Files and directories both count as entries, so only a fully empty directory is
                // removed; this includes the base directory passed in by ClearExpiredTraces if it
                // ends up empty.
                IEnumerable<string> entries = Directory.EnumerateFileSystemEntries(dirFullPath);
                if (!entries.Any())
                {
                    try
                    {
                        // Denied access and a directory that is already gone are ignored; an
                        // IOException, such as one raised when an entry appears between the check
                        // and the delete, is not caught here and reaches the caller.
                        Directory.Delete(dirFullPath);
                    }
                    catch (UnauthorizedAccessException) { }
                    catch (DirectoryNotFoundException) { }
                }
            }
            catch (UnauthorizedAccessException)
            {
                // Access denied while enumerating abandons only this directory and its subtree;
                // sibling directories in the parent call continue.
                return;
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="filePath"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        private bool WriteTraceOnFile(string filePath, string msg)
        {
            try
            {
                // Checked before the stream is opened, because OpenOrCreate would create the file
                // and hide whether it was new; only a new file receives the XML declaration and
                // Header node.
                var bAppendHeader = !File.Exists(filePath);
                // **************************************************
                // Scrivo la traccia su file
                // **************************************************
                using (FileStream fs = new FileStream(filePath, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.Read))
                {
                    // Seeking to the end turns OpenOrCreate into an append. FileShare.Read lets
                    // readers open the file meanwhile but makes another writer's open fail, which
                    // returns false below and drives the retries in PersistTrace.
                    fs.Seek(0, SeekOrigin.End);
                    // Encoding.UTF8 makes StreamWriter emit a byte order mark only when writing
                    // starts at position 0, so a new file begins with one and appended entries add
                    // none.
                    StreamWriter writer = new StreamWriter(fs, System.Text.Encoding.UTF8);
                    if (bAppendHeader)
                    {
                        writer.WriteLine(GenerateFileHeader());
                    }
                    writer.WriteLine(msg);
                    // The writer is not disposed, so this Flush is what moves the buffered text
                    // into fs before the using block closes the stream.
                    writer.Flush();
                }
                // **************************************************

                return true;
            }
            catch (Exception)
            {
                // Any exception maps to false so the caller can retry or move on to another name.
                return false;
            }
        }


        // ***************************************
        // Public Methods
        // ***************************************


        /// <summary>
        /// Converte la rappresentazione testuale di una grandezza com un byte equivalente
        /// </summary>
        /// <param name="FileSize">Rappresentazione stringa della dimensione del file</param>
        /// <returns></returns>
        public static ulong GetFileSizeInBytes(string FileSize)
        {
            // Splits the text at its first non-digit into a count and a unit, then scales the
            // count: "50Mb" gives 50 and Mb, so 52,428,800 bytes; "10 kb" gives 10 and "kb" after
            // trimming, so 10,240; a bare "512" uses the Mb default. A leading space or sign
            // leaves the count empty and "1.5Mb" leaves the unit ".5Mb", and both throw.
            UInt64 ResFileSize = 0;
            FileSizeFormats SizeFormat = FileSizeFormats.Mb;

            if (FileSize == null || FileSize.Trim().Length == 0)
            {
                throw new ArgumentException("FileSize parameter cannot be null or empty");
            }

            char[] chars = FileSize.ToCharArray();
            int SizeFormatIndex = -1;
            for (int i = 0; i < chars.Length; i++)
            {
                if (!char.IsDigit(chars[i]))
                {
                    SizeFormatIndex = i;
                    break;
                }
            }

            string StrFileSize;
            string StrSizeFormat;
            if (SizeFormatIndex < 0)
            {
                StrFileSize = FileSize;
                StrSizeFormat = "Mb";   // default
            }
            else
            {
                StrFileSize = FileSize.Substring(0, SizeFormatIndex).Trim();
                StrSizeFormat = FileSize.Substring(SizeFormatIndex, FileSize.Length - SizeFormatIndex).Trim();
            }

            // TryParse fails on an empty count or on a value beyond ulong's range, turning both
            // into ArgumentException.
            if (!ulong.TryParse(StrFileSize, out ResFileSize))
            {
                throw new ArgumentException("Invalid size exception");
            }

            // Units match case-insensitively ("MB", "mb", "Mb"); anything else, such as "k" or
            // "bytes", throws.
            switch (StrSizeFormat.ToLower())
            {
                case "b":
                    SizeFormat = FileSizeFormats.B;
                    break;
                case "kb":
                    SizeFormat = FileSizeFormats.Kb;
                    break;
                case "mb":
                    SizeFormat = FileSizeFormats.Mb;
                    break;
                case "gb":
                    SizeFormat = FileSizeFormats.Gb;
                    break;
                default:
                    throw new ArgumentException("Invalid size format exception");
            }

            return GetFileSizeInBytes(ResFileSize, SizeFormat);
        }

        /// <summary>
        /// Restituisce la corrispondente dimensione dell'argomento espressa in bytes
        /// </summary>
        /// <param name="FileSize"></param>
        /// <param name="FileSizeFormat"></param>
        /// <returns></returns>
        public static ulong GetFileSizeInBytes(UInt64 FileSize, FileSizeFormats FileSizeFormat)
        {
            // The count is unsigned, so this branch is taken only for zero.
            if (FileSize <= 0)
            {
                return 0;
            }

            switch (FileSizeFormat)
            {
                case FileSizeFormats.B:
                    return FileSize;
                case FileSizeFormats.Kb:
                    return FileSize * 1024;
                case FileSizeFormats.Mb:
                    // 1024 squared is exactly 1,048,576 as a double, so the cast loses nothing: 50
                    // Mb gives 52,428,800 bytes.
                    return FileSize * (ulong)System.Math.Pow(1024, 2);
                case FileSizeFormats.Gb:
                    return FileSize * (ulong)System.Math.Pow(1024, 3);
                default:
                    throw new Exception("Unsupported file size format");
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="trace"></param>
        /// <returns></returns>
        protected string GetTracesDirectoryPath(ITraceItem trace)
        {
            string tracesDirPath = null;
            // Without any '<' the sub-directory template is used literally and only combined with
            // the base directory.
            if (_Settings.TraceFilesSubDirectoriesPath.IndexOf("<") < 0)
            {
                // Se non ci sono marcatori di ricerca, ritorno il path così tale comè
                // ed effettuo la creazione della directory combinata se non esiste già
                tracesDirPath = PathsUtils.CombineWinPath(_Settings.TraceFilesBaseDirectoryPath, _Settings.TraceFilesSubDirectoriesPath);
            }
            else
            {
                // Faccio una prima scansione per raccogliere i punti dove sostituire
                // il contenuto, perchè potrei avere blocchi lunghi uguali e me li 
                // faccio dare dalla seconda analisi
                var contentToBeReplaced = new Dictionary<string, string>();
                var workingSubDirsPath = _Settings.TraceFilesSubDirectoriesPath;
                var resultingSubDirsPath = _Settings.TraceFilesSubDirectoriesPath;
                // Markers are gathered into a dictionary first and substituted afterwards, so a
                // marker repeated in the template is evaluated once and every copy receives the
                // same text.
                var markerStartIndexes = _Settings.TraceFilesSubDirectoriesPath.AllIndexesOf('<', true);

                foreach (var markerStartIndex in markerStartIndexes)
                {
                    var block = workingSubDirsPath.MiddlePart(markerStartIndex + 1, workingSubDirsPath.IndexOf('>', markerStartIndex) - 1).Trim();
                    // Names match case-insensitively; a block that is none of the three recognised
                    // markers is left in the path unchanged.
                    if ((block.Equals(MARKER__ROOT_BLOCK, StringComparison.CurrentCultureIgnoreCase)) &&
                        (!contentToBeReplaced.ContainsKey(block)))
                    {
                        // Without a trace group the ID and group-date markers become empty strings
                        // rather than failing.
                        var blockContent = (trace.TraceGroup == null) ? String.Empty : trace.TraceGroup.ID;
                        contentToBeReplaced.Add(block, blockContent);
                    }
                    else if ((block.StartsWith(MARKER_BEGIN__BLOCK_DATE, StringComparison.CurrentCultureIgnoreCase)) &&
                        (!contentToBeReplaced.ContainsKey(block)))
                    {
                        var format = block.Substring(MARKER_BEGIN__BLOCK_DATE.Length);
                        // The text after the bar is passed to DateTime.ToString with the invariant
                        // culture, so "<BLOCK_DATE|yyyy>" becomes the four-digit year in which the
                        // group was created.
                        var blockContent = (trace.TraceGroup == null) ? String.Empty : trace.TraceGroup.CreationDate.ToString(format, CultureInfo.InvariantCulture);
                        contentToBeReplaced.Add(block, blockContent);
                    }
                    else if ((block.StartsWith(MARKER_BEGIN__TRACE_DATE, StringComparison.CurrentCultureIgnoreCase)) &&
                        (!contentToBeReplaced.ContainsKey(block)))
                    {
                        var format = block.Substring(MARKER_BEGIN__TRACE_DATE.Length);
                        // Trace-date markers use the trace's own date, so they resolve even when
                        // the trace has no group.
                        var blockContent = trace.Date.ToString(format, CultureInfo.InvariantCulture);
                        contentToBeReplaced.Add(block, blockContent);
                    }
                }

                foreach (var block in contentToBeReplaced.Keys)
                {
                    // Keys are the trimmed names, so a marker written with inner spaces, such as
                    // "< BLOCK_ID >", does not equal the rebuilt "<BLOCK_ID>" and is not replaced.
                    resultingSubDirsPath = resultingSubDirsPath.Replace(string.Format("<{0}>", block), contentToBeReplaced[block], true);
                }

                tracesDirPath = PathsUtils.CombineWinPath(_Settings.TraceFilesBaseDirectoryPath, resultingSubDirsPath);
            }

            // The directory is created, if needed, on every lookup; null signals that creation
            // failed.
            if (!DirectoriesUtils.TryToCreate(tracesDirPath))
            {
                // impossibile creare la directory di destinazione
                return null;
            }
            return tracesDirPath;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="trace"></param>
        /// <returns></returns>
        protected string GetTraceFilePath(ITraceItem trace)
        {
            return GetTraceFilePath(trace, null);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="trace"></param>
        /// <param name="logIndex"></param>
        /// <returns></returns>
        protected string GetTraceFilePath(ITraceItem trace, int? logIndex)
        {
            // parte nome file
            string fileBlockPath = null;
            // The file-name template accepts the same three markers, resolved the same way as in
            // GetTracesDirectoryPath.
            if (_Settings.TraceFileName.IndexOf("<") < 0)
            {
                // Se non ci sono marcatori di ricerca, ritorno il path così tale com'è                
                fileBlockPath = _Settings.TraceFileName;
            }
            else
            {
                var contentToBeReplaced = new Dictionary<string, string>();
                var workingFileBlockPath = _Settings.TraceFileName;
                var resultingFileBlockPath = _Settings.TraceFileName;
                var markerStartIndexes = _Settings.TraceFileName.AllIndexesOf('<', true);

                foreach (var markerStartIndex in markerStartIndexes)
                {
                    var block = workingFileBlockPath.MiddlePart(markerStartIndex + 1, workingFileBlockPath.IndexOf('>', markerStartIndex) - 1).Trim();
                    if ((block.Equals(MARKER__ROOT_BLOCK, StringComparison.CurrentCultureIgnoreCase)) &&
                        (!contentToBeReplaced.ContainsKey(block)))
                    {
                        var blockContent = (trace.TraceGroup == null) ? string.Empty : trace.TraceGroup.ID;
                        contentToBeReplaced.Add(block, blockContent);
                    }
                    else if ((block.StartsWith(MARKER_BEGIN__BLOCK_DATE, StringComparison.CurrentCultureIgnoreCase)) &&
                        (!contentToBeReplaced.ContainsKey(block)))
                    {
                        var format = block.Substring(MARKER_BEGIN__BLOCK_DATE.Length);
                        var blockContent = (trace.TraceGroup == null) ? string.Empty : trace.TraceGroup.CreationDate.ToString(format, CultureInfo.InvariantCulture);
                        contentToBeReplaced.Add(block, blockContent);
                    }
                    else if ((block.StartsWith(MARKER_BEGIN__TRACE_DATE, StringComparison.CurrentCultureIgnoreCase)) &&
                        (!contentToBeReplaced.ContainsKey(block)))
                    {
                        var format = block.Substring(MARKER_BEGIN__TRACE_DATE.Length);
                        var blockContent = trace.Date.ToString(format, CultureInfo.InvariantCulture);
                        contentToBeReplaced.Add(block, blockContent);
                    }
                }

                foreach (var block in contentToBeReplaced.Keys)
                {
                    resultingFileBlockPath = resultingFileBlockPath.Replace(string.Format("<{0}>", block), contentToBeReplaced[block], true);
                }

                fileBlockPath = resultingFileBlockPath;
            }

            // The fallback index goes before the extension with a tilde: "MyApp" and index 3 give
            // "MyApp~3".
            if (logIndex != null)
            {
                fileBlockPath = string.Format("{0}~{1}", fileBlockPath, logIndex.Value.ToString());
            }

            // Una volta terminato il file con path di default, controllo anche la sua dimensione e
            // nel caso aggiungo il progressivo ^i.
            var file = new FileInfo(
                PathsUtils.CombineWinPath(GetTracesDirectoryPath(trace),
                    string.Format("{0}{1}", fileBlockPath, _Settings.TraceFileExtension)));
            // Size rollover: while the candidate exists and is strictly larger than
            // MaximumFileSizeInBytes, the next ^n name is tried. With the 50 MB default, a 60 MB
            // "MyApp.trace.xml" moves the trace to "MyApp^1.trace.xml", and to "MyApp^2.trace.xml"
            // if that one is also over. The check runs before writing, so a file can end up larger
            // than the limit by the trace last appended, and a file exactly at the limit is still
            // used.
            var nextIndex = 1;
            while ((file.Exists) && (file.Length > _Settings.MaximumFileSizeInBytes))
            {
                // Each candidate re-resolves the directory, which repeats the marker substitution
                // and creation check; the ^n suffix follows any ~ index, as in "MyApp~3^1".
                file = new FileInfo(
                    PathsUtils.CombineWinPath(GetTracesDirectoryPath(trace),
                        string.Format("{0}^{1}{2}", fileBlockPath, nextIndex.ToString(), _Settings.TraceFileExtension)));
                nextIndex++;
            }

            return file.FullName;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        protected string GenerateFileHeader()
        {
            var sb = new System.Text.StringBuilder();
            // A file thus starts with the XML declaration and a Header node, and each trace is
            // appended after them as a further top-level Trace element, one per line.
            sb.AppendLine("<?xml version=\"1.0\" encoding=\"utf-8\"?>");

            // The header carries file format version "1.0" and the local time at which the file
            // was started.
            var headerInfo = new XmlHeaderNode("1.0", DateTime.Now);
            sb.AppendLine(headerInfo.ToXml());

            return sb.ToString();
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="trace"></param>
        /// <returns></returns>
        protected string GenerateTrace(ITraceItem trace)
        {
            // A Trace element gets type and date attributes and then, in fixed order, child
            // elements only for values that are present, so absent fields leave no empty tags.
            var tag = new XElement("Trace");

            var typeAttr = new XAttribute("type", getXmlEnumAttributeValue(trace.TraceType));
            // Seven fractional digits and the K offset keep the full DateTime precision and kind;
            // the invariant culture keeps the separators fixed regardless of machine settings.
            var dateAttr = new XAttribute("date", trace.Date.ToString(XML_SERIALIZATION_DATETIME_FORMAT, CultureInfo.InvariantCulture));
            tag.Add(typeAttr);
            tag.Add(dateAttr);

            // Aggiungo dei tag per maggiori informazioni
            if (trace.ID != null) tag.Add(new XElement("ID", trace.ID));

            if (trace.SourceTrace != null) tag.Add(new XElement("SourceTraceID", trace.SourceTrace.ID));
            if (trace.TraceGroup != null) tag.Add(new XElement("GroupID", trace.TraceGroup.ID));
            if (trace.ContextData != null) tag.Add(new XElement("ContextData", trace.ContextData));
            if (trace.Message != null) tag.Add(new XElement("Message", trace.Message));

            var groupElapsed = trace.GetElapsedTimeFromTraceGroupCreation();
            var traceElapsed = trace.GetElapsedTimeFromTraceSourceCreation();
            var elapsedTag = new XElement("Elapsed");
            if (groupElapsed.HasValue) elapsedTag.Add(new XAttribute("FromGroupCreation", groupElapsed.ToString()));
            if (traceElapsed.HasValue) elapsedTag.Add(new XAttribute("FromSourceCreation", traceElapsed.ToString()));
            // Elapsed attributes are written only for durations that have a value, and the element
            // itself is added only when at least one exists.
            if (elapsedTag.Attributes().Count() > 0) tag.Add(elapsedTag);

            // The attached-data context is omitted when it is Nothing; other values go through the
            // same enum-name mapping as the type attribute.
            if (trace.AttachedDataContext != AttachedDataTypes.Nothing)
                tag.Add(new XElement("AttachedDataContext", getXmlEnumAttributeValue(trace.AttachedDataContext)));
            // Attached data is wrapped in a CDATA section, so its markup characters are written as
            // they are instead of being escaped.
            if (trace.AttachedData != null) tag.Add(new XElement("AttachedData", new XCData(trace.AttachedData)));

            return tag.ToString();
        }

        private string getXmlEnumAttributeValue(Enum e)
        {
            // Looks for the enum field whose name equals the value's ToString and returns the name
            // from its XmlEnum attribute, e.g. a member declared with [XmlEnum("err")] is written
            // as "err"; without the attribute, or for a combined flags value whose ToString
            // matches no single field, the plain ToString text is used.
            var fields = e.GetType().GetFields();
            foreach (var field in fields)
            {
                object[] attributes = field.GetCustomAttributes(typeof(XmlEnumAttribute), false);
                if ((e.ToString().Equals(field.Name, StringComparison.InvariantCulture)) && (attributes != null && attributes.Length > 0))
                {
                    return ((XmlEnumAttribute)attributes[0]).Name;
                }
            }
            return e.ToString();
        }


        // ***************************************
        // Nested Types
        // ***************************************


        /// <summary>
        /// Rappresenta le informazioni dell'Header del file
        /// </summary>
        [XmlRoot("Header")]
        public class XmlHeaderNode
        {
            /// <summary>
            /// XmlSerializer, whose XmlRoot and XmlElement attributes name the Header node and its
            /// children here, needs a public parameterless constructor.
            /// </summary>
            public XmlHeaderNode() { }
            public XmlHeaderNode(string traceFileVersion, DateTime creationDate)
            {
                TraceFileVersion = traceFileVersion;
                CreationDate = creationDate;
            }

            /// <summary>
            /// 
            /// </summary>
            [XmlElement("TraceFileVersion")]
            public string TraceFileVersion { get; set; }

            /// <summary>
            /// 
            /// </summary>
            [XmlElement("CreationDate")]
            public DateTime CreationDate { get; set; }

            /// <summary>
            /// Serializza l'header per la creazione del file xml
            /// </summary>
            /// <returns></returns>
            public string ToXml()
            {
                return ObjectsUtils.ConvertToXML(this, true, true);
            }
        }
    }
}
