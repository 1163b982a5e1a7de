using Braranex.SDK.Collections;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Serialization;

namespace Braranex.SDK.Abal
{
    /// <summary>
    /// STX original file representation.
    /// </summary>
    public class StxFileInfo
    {

        #region Fields #################################################################

        /// <summary>
        /// Base startup file.
        /// </summary>
        FileInfo _fi;
        /// <summary>
        /// Order list of raw data read from stx stampa config section.
        /// </summary>
        List<string> _stampaConfigSection;
        /// <summary>
        /// Ordered list of raw data read from stx header section.
        /// </summary>
        List<string> _headerSection;
        /// <summary>
        /// Ordered list of documents retreive from stx file.
        /// </summary>
        List<StxDocumentInfo> _documentsInfo;
        /// <summary>
        /// Expression <c>true</c> if the document ready is a document a preview type.
        /// This value is retrieved from the STX @ESEG tag.
        /// </summary>
        bool _isPreview;
        /// <summary>
        /// true if Execution of this filr should be hidden, otherwise, false.
        /// </summary>
        bool _isHiddenExecution;
        /// <summary>
        /// Locate where documents should be generated.
        /// </summary>
        ManageGenerationLocations _manageGenerationLocation;
        /// <summary>
        /// Returns document publication path.
        /// This path represent file system path where documents are stored; it is
        /// read from the @PATH tag, otherwise its value is empty.
        /// </summary>
        string _publicationPath;
        /// <summary>
        /// Expression yse to manage document, whether genearated documents should be sent 
        /// vai fax or email or stored on publication path.
        /// </summary>
        ManageDocumentOptions _manageDocument;

        #endregion #####################################################################

        #region Properties #############################################################

        /// <summary>
        /// Returns the full path of stx file.
        /// </summary>
        public string FullName { get { return _fi.FullName; } }
        /// <summary>
        /// Returns the name of stx file.
        /// </summary>
        public string Name { get { return _fi.Name; } }
        /// <summary>
        /// Returns the extension of stx file.
        /// </summary>
        public string Extension { get { return _fi.Extension; } }
        /// <summary>
        /// Returns the full path of directory containing stx file.
        /// </summary>
        public string DirectoryName { get { return _fi.DirectoryName; } }
        /// <summary>
        /// Returns an expression <c>true</c> if document generated from the current stx
        /// file should be a preview document; this value is retrieved from the STX
        /// @ESEG tag and it is <c>false</c> only when the tag value is STA.
        /// </summary>
        public bool IsPreview { get { return _isPreview; } }
        /// <summary>
        /// Returns an expression <c>true</c> if documents produced by the instance file
        /// should be managed as not visble by operators.
        /// </summary>
        public bool IsHiddenExecution { get { return _isHiddenExecution; } }
        /// <summary>
        /// Returns path on a file system on witch publication service will collect
        /// documents to be treated. This path is read from the @PATH tag and is empty
        /// by default.
        /// </summary>
        public string PublicationPath { get { return _publicationPath; } }
        /// <summary>
        /// Returns the managing procedure for generated documents.
        /// </summary>
        public ManageDocumentOptions ManageDocument { get { return _manageDocument; } }
        /// <summary>
        /// Returns generation locations option, whether documents should be generated
        /// on  server or clients.
        /// </summary>
        public ManageGenerationLocations ManageGenerationLocation
        {
            get { return _manageGenerationLocation; }
        }

        /// <summary>
        /// Returns the STAMPA.CONFIG section raw data.
        /// </summary>
        public IEnumerable<string> StampaConfigSection
        {
            get { return _stampaConfigSection; }
        }
        /// <summary>
        /// Returns the header data lines of the file.
        /// </summary>
        public IEnumerable<string> HeaderSection
        {
            get { return _headerSection; }
        }
        /// <summary>
        /// Returns the documents information retrieved from the file.
        /// </summary>
        public IEnumerable<StxDocumentInfo> DocumentsInfo
        {
            get { return _documentsInfo; }
        }

        #endregion #####################################################################

        #region Constructor ############################################################

        /// <summary>
        /// Construct a new instance od StxFileInfo for the file identified by 
        /// <paramref name="filePath"/>.
        /// </summary>
        /// <param name="filePath"></param>
        public StxFileInfo(string filePath)
        {
            // Defaults are set before parsing so they hold when the file lacks the tags: preview
            // is on, execution is visible and the publication path is empty.
            _fi = new FileInfo(filePath);
            _stampaConfigSection = new List<string>();
            _headerSection = new List<string>();
            _documentsInfo = new List<StxDocumentInfo>();
            _isPreview = true;
            _isHiddenExecution = false;
            _publicationPath = string.Empty;
            // Any failure while reading or parsing is rethrown as StxParsingFileException, with
            // the cause as inner exception. This includes the PIDX/MPDX conversion errors raised
            // per document.
            try
            {
                ParseFile();
            }
            catch (Exception ex)
            {
                throw new StxParsingFileException("Unexpected Stx parsing file error",ex);
            }
        }

        #endregion #####################################################################

        /// <summary>
        /// Parse current instance file.
        /// </summary>
        void ParseFile()
        {
            // The first pass sorts every line into the STAMPA.CONFIG section, a file-level tag or
            // the list of remaining lines. The second pass groups the remaining lines into one
            // packet per document.
            string[] fileContent = File.ReadAllLines(_fi.FullName, new AbalEncoding());
            List<string> mailHeaders = new List<string>();
            int stampaConfigStartIndex = -1;
            int stampaConfigEndIndex = -1;
            bool isRichiestaLocalProcedure = false;
            bool isCreaPdfSulServer = false;
            string convertPath = null;
            bool setErasePath = false;

            for (int i = 0; i < fileContent.Count(); i++)
            {
                string line = fileContent[i];
                if (line != null)
                {
                    #region Stampa.config #########################################

                    // Only the first opening marker counts; the line is trimmed and compared
                    // ignoring case.
                    if (stampaConfigStartIndex < 0 && 
                        line.Trim().Equals("<STAMPA.CONFIG>", 
                            StringComparison.OrdinalIgnoreCase))
                    {
                        stampaConfigStartIndex = i;
                    }
                    else if (stampaConfigEndIndex < 0 && 
                        line.Trim().Equals("</STAMPA.CONFIG>", 
                            StringComparison.OrdinalIgnoreCase))
                    {
                        // The closing marker is kept in the section and is not examined as a tag.
                        stampaConfigEndIndex = i;
                        _stampaConfigSection.Add(line);
                        continue;
                    }
                    // Lines inside the section, the opening marker included, skip the tag chain
                    // below, so they never become file tags or mail headers.
                    if (stampaConfigStartIndex >= 0 && stampaConfigEndIndex <= 0)
                    {
                        _stampaConfigSection.Add(line);
                    }

                    #endregion ####################################################

                    #region Secondo livello #######################################

                    else if (line.StartsWith("@ESEG=", StringComparison.OrdinalIgnoreCase))
                    {
                        // The last @ESEG line wins. Any value other than STA, including an empty
                        // one, means preview.
                        if (line.Substring(6).Trim().
                            Equals("STA", StringComparison.OrdinalIgnoreCase))
                        {
                            _isPreview = false;
                        }
                        else
                        {
                            _isPreview = true;
                        }
                    }
                    else if (line.Equals("@HIDDEN", StringComparison.OrdinalIgnoreCase))
                    {
                        _isHiddenExecution = true;
                    }
                    else if (line.StartsWith("@AVES=", StringComparison.OrdinalIgnoreCase))
                    {
                        // The value only has to start with LOCAL, ignoring case.
                        if (line.Substring(6).Trim().StartsWith("LOCAL", 
                                StringComparison.OrdinalIgnoreCase))
                        {
                            isRichiestaLocalProcedure = true;
                        }
                    }
                    else if (line.Equals("@CREAPDFSULSERVER", 
                            StringComparison.OrdinalIgnoreCase))
                    {
                        isCreaPdfSulServer = true;
                    }
                    else if (line.StartsWith("@OUTPUTFILE=", 
                            StringComparison.OrdinalIgnoreCase) &&
                        line.Trim().Length > 12)
                    {
                        // The length check requires text after the 12-character "@OUTPUTFILE="
                        // prefix. The last occurrence wins.
                        convertPath = line.Substring(12).Trim();
                    }
                    else if (line.StartsWith("@PATH=", StringComparison.OrdinalIgnoreCase) &&
                        line.Trim().Length > 6)
                    {
                        // Any @PATH with a value switches the file to publishing; the last value
                        // wins.
                        setErasePath = true;
                        _publicationPath = line.Substring(6).Trim();
                    }
                    else
                    {
                        // Every other line, blank ones included, is handed to the per-document
                        // grouping below.
                        mailHeaders.Add(line);
                    }

                    #endregion ####################################################
                }
            }
            if (setErasePath)
            {
                _manageDocument = ManageDocumentOptions.Publish;
            }
            else
            {
                _manageDocument = ManageDocumentOptions.Send;
            }
            // If all above settings are verified:
            // - user wants that local procedure perform operation
            // - no request to just create pdf 
            // e.g.: no conversion from stx to pdf is requeted.
            if (!isCreaPdfSulServer && isRichiestaLocalProcedure)
            {
                // Client generation needs both the LOCAL request and no @CREAPDFSULSERVER; server
                // PDF creation takes precedence.
                _manageGenerationLocation = ManageGenerationLocations.OnClient;
            }
            else
            {
                _manageGenerationLocation = ManageGenerationLocations.OnServer;
            }

            // Retrieve standard documents meta info
            // Mail settings:
            string sender = string.Empty;
            // list of in mails recipients packets structured as follows:
            // first-index - items referring each document
            // second-index - items referring each mail recipient info
            List<List<string>> inMailsRecipients = new List<List<string>>();
            // list of NOT in mails recipients packets structured as follows:
            // first-index - items referring each document
            // second-index - items referring each mail recipient info
            List<List<string>> notInMailsRecipients = new List<List<string>>();
            // thi item stores recipient's data foreach document; it is closed and
            // added to the packets when a @FAXS or @NO_FAXS tag is found.
            List<string> recipients = new List<string>();

            // Order matters here. Lines accumulate into the current packet until @FAXS closes it
            // as a delivered document or @NO_FAXS closes it as a not-delivered one.
            foreach (string line in mailHeaders)
            {
                #region Reading mail header

                // These header tags are matched by prefix and never join a document packet.
                if (line.StartsWith("@SCHE", StringComparison.OrdinalIgnoreCase) ||
                    line.StartsWith("@AZIE", StringComparison.OrdinalIgnoreCase) ||
                    line.StartsWith("@UTEN", StringComparison.OrdinalIgnoreCase) ||
                    line.StartsWith("@XPOS", StringComparison.OrdinalIgnoreCase) ||
                    line.Equals("@CPDF", StringComparison.OrdinalIgnoreCase) ||
                    line.StartsWith("@VRIV", StringComparison.OrdinalIgnoreCase) ||
                    line.StartsWith("@VRIP", StringComparison.OrdinalIgnoreCase) ||
                    line.Equals("@VERSIONE", StringComparison.OrdinalIgnoreCase))
                {
                    _headerSection.Add(line);
                }
                else if (line.StartsWith("@FROM=", StringComparison.OrdinalIgnoreCase) &&
                    line.Trim().Length > 6)
                {
                    // The sender keeps the text after "@FROM=" untrimmed. The last one wins and it
                    // is shared by every document.
                    sender = line.Substring(6);
                }
                else if (line.Equals("@FAXS", StringComparison.OrdinalIgnoreCase))
                {
                    // A closing tag with no lines before it adds an empty packet. That packet has
                    // no layout, so it later yields no document.
                    inMailsRecipients.Add(recipients);
                    recipients = new List<string>();
                }
                else if (line.Equals("@NO_FAXS", StringComparison.OrdinalIgnoreCase))
                {
                    notInMailsRecipients.Add(recipients);
                    recipients = new List<string>();
                }
                else if (!line.IsEmpty())
                {
                    // Lines IsEmpty reports as empty are dropped; @LARG lines stay in their
                    // packet.
                    recipients.Add(line);
                }

                #endregion Reading mail header
            }
            // A @LARG value is used as a default for other packets only when exactly one exists
            // across the whole file.
            List<string> globalLayOutValues = mailHeaders.Where(
                i => i.StartsWith("@LARG=",StringComparison.OrdinalIgnoreCase)).ToList();
            // Lines after the last closing tag form a final delivered packet.
            if (recipients.Count > 0)
            {
                inMailsRecipients.Add(recipients);
            }
            int documentIndex = 1;
            // The total counts packets, including those later discarded, so it decides between the
            // single-name and numbered-name schemes.
            int totalDocuments = inMailsRecipients.Count + notInMailsRecipients.Count;
            string documentPath = string.Empty;
            foreach (List<string> receivedDocument in inMailsRecipients)
            {
                if (globalLayOutValues.Count == 1)
                {
                    if (receivedDocument.Where(
                        i => i.StartsWith("@LARG=", StringComparison.OrdinalIgnoreCase)).
                        Count() == 0)
                    {
                        // The value is inserted first so later @LARG lines in the packet still
                        // override it.
                        receivedDocument.Insert(0, globalLayOutValues[0]);
                    }
                }

                // The index advances only for accepted documents, so numbered names have no gaps.
                documentPath = GetDocumentName(convertPath, documentIndex, totalDocuments);
                StxDocumentInfo stxDocInfo = 
                    TryGenerateDocumentInfo(documentPath, receivedDocument, sender);
                if (stxDocInfo != null)
                {
                    _documentsInfo.Add(stxDocInfo);
                    documentIndex++;
                }
            }

            foreach (List<string> notReceivedDocument in notInMailsRecipients)
            {
                if (globalLayOutValues.Count == 1)
                {
                    if (notReceivedDocument.Where(
                        i => i.StartsWith("@LARG=", StringComparison.OrdinalIgnoreCase)).
                        Count() == 0)
                    {
                        notReceivedDocument.Insert(0, globalLayOutValues[0]);
                    }
                }
                documentPath = GetDocumentName(convertPath, documentIndex, totalDocuments);
                StxDocumentInfo stxDocInfo = TryGenerateDocumentInfo(documentPath,
                    notReceivedDocument, sender);
                if (stxDocInfo != null)
                {
                    // Not-delivered documents drop mail and fax details even when their packet
                    // carried such tags.
                    stxDocInfo.DeliveryMode = DeliveryModes.NotDeliver;
                    stxDocInfo.Mail = null;
                    stxDocInfo.Fax = null;
                    _documentsInfo.Add(stxDocInfo);
                    documentIndex++;
                }
            }
        }

        string GetDocumentName(string outputPath, int documentIndex, int totalDocuments)
        {
            string name;
            // The file name must contain a dot, otherwise LastIndexOf returns -1 and Substring
            // throws.
            string nameWithoutExtension = Name.Substring(0, Name.LastIndexOf('.'));
            if (totalDocuments == 1)
            {
                // With a single document, a given @OUTPUTFILE path is used as is; otherwise
                // "<name>.pdf" is placed next to the file.
                if (!outputPath.IsEmpty())
                {
                    name = outputPath;
                }
                else
                {
                    name = 
                        CommonsUtils.PathsUtils.CombineWinPath(_fi.Directory.FullName,
                            string.Format("{0}.pdf", nameWithoutExtension));
                }
            }
            else
            {
                // With several documents @OUTPUTFILE is ignored. For example, job.stx with index 3
                // gives job_0003.pdf in the same directory.
                name = 
                    CommonsUtils.PathsUtils.CombineWinPath(_fi.Directory.FullName,
                        string.Format("{0}_{1}.pdf", nameWithoutExtension, documentIndex.ToString("0000")));
            }
            return name;
        }

        /// <summary>
        /// Execute a parse operation for one <c>StxDocumentInfo</c> retrieving all
        /// document meta informations.
        /// </summary>
        /// <param name="documentPath">
        /// Represent output file path to be associated to the <c>StxDocumentInfo</c>
        /// object
        /// </param>
        /// <param name="xmlDocumentTags"></param>
        /// <returns></returns>
        StxDocumentInfo TryGenerateDocumentInfo(string documentPath,
            List<string> xmlDocumentTags, string mailSender)
        {
            // Builds one document from its packet. It returns null when no layout is set, or when
            // a non-HighQuality layout has no @RIGA line. It throws StxParsingFileException on a
            // non-numeric id.
            StringBuilder mailBodyBuilder = new StringBuilder();
            string mailTitle = string.Empty;
            string mailSubject = string.Empty;
            StxMailInfo mail = new StxMailInfo();
            StxFaxInfo fax = new StxFaxInfo();
            int layoutCount = 0;
            StxDocumentInfo documentInfo = new StxDocumentInfo(documentPath);
            bool isHighQuality = false;
            List<string> rawData = new List<string>();
            
            foreach (string line in xmlDocumentTags)
            {
                if (line.StartsWith("@PIDX=", StringComparison.OrdinalIgnoreCase) &&
                    line.Trim().Length > 6)
                {
                    uint id = 0;
                    // Split('=')[1] stops at a second '='. Negative, non-numeric or above-uint
                    // values throw.
                    if (!uint.TryParse(line.Split('=')[1], out id))
                    {
                        string msg =
                            "Stx parsing file error, errore di conversione del codice " +
                            "PIDX di maslst associata alla stampa";
                        throw new StxParsingFileException(msg);
                    }
                    documentInfo.PrintID = id;
                }
                else if (line.StartsWith("@MPDX=", StringComparison.OrdinalIgnoreCase) &&
                    line.Trim().Length > 6)
                {
                    uint tempMasdocPIDX = 0;
                    if (!uint.TryParse(line.Split('=')[1], out tempMasdocPIDX))
                    {
                        string msg =
                            "Stx parsing file error, errore di conversione del codice " +
                            "PIDX di masdoc associata alla stampa";
                        throw new StxParsingFileException(msg);
                    }
                    documentInfo.ArchiviationID = tempMasdocPIDX;
                }
                else if (line.StartsWith("@IPRE=", StringComparison.OrdinalIgnoreCase) &&
                    line.Trim().Length > 6)
                {
                    // Other @IPRE values leave the delivery mode unchanged.
                    string mode = line.Substring(6).Trim();
                    if (mode.Equals("MAIL", StringComparison.OrdinalIgnoreCase) ||
                        mode.Equals("EMAIL", StringComparison.OrdinalIgnoreCase))
                    {
                        documentInfo.DeliveryMode = DeliveryModes.Mail;
                        continue;
                    }
                    else if (mode.Equals("FAX", StringComparison.OrdinalIgnoreCase))
                    {
                        documentInfo.DeliveryMode = DeliveryModes.Fax;
                        continue;
                    }
                }
                else if (line.StartsWith("@CC__=",StringComparison.OrdinalIgnoreCase) &&
                    line.Trim().Length > 6)
                {
                    mail.CCRecipients.AddRange(line.Substring(6).
                        Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries));
                    continue;
                }
                else if (line.StartsWith("@CCN_=",StringComparison.OrdinalIgnoreCase) &&
                    line.Trim().Length > 6)
                {
                    mail.BCCRecipients.AddRange(line.Substring(6).
                        Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries));
                    continue;
                }
                else if (line.StartsWith("@EMAI=",StringComparison.OrdinalIgnoreCase) &&
                    line.Trim().Length > 6)
                {
                    mail.Recipients.AddRange(line.Substring(6).
                        Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries));
                    continue;
                }
                else if (line.StartsWith("@CORP=", StringComparison.OrdinalIgnoreCase) &&
                    line.Trim().Length >= 6)
                {
                    mailBodyBuilder.AppendLine(line.Substring(6));
                    continue;
                }
                else if (line.StartsWith("@OGGE=", StringComparison.OrdinalIgnoreCase) &&
                    line.Trim().Length > 6)
                {
                    // The first @OGGE wins, but @TITO/@TIFE applied after the loop override it.
                    if (!mail.Subject.IsEmpty())
                    {
                        continue;
                    }
                    mail.Subject = line.Substring(6);
                    continue;
                }
                else if (line.StartsWith("@TITO=", StringComparison.OrdinalIgnoreCase) &&
                    line.Trim().Length > 6)
                {
                    mailTitle = line.Substring(6);
                }
                else if (line.StartsWith("@TIFE=", StringComparison.OrdinalIgnoreCase) &&
                    line.Trim().Length > 6)
                {
                    mailSubject = line.Substring(6);
                }
                else if (line.StartsWith("@FILE=", StringComparison.OrdinalIgnoreCase) &&
                    line.Trim().Length > 6)
                {
                    mail.Attachments.Add(line.Substring(6));
                    continue;
                }
                else if (line.StartsWith("@FAXD=", StringComparison.OrdinalIgnoreCase) &&
                    line.Trim().Length > 6)
                {
                    fax.Recipient = line.Substring(6);
                    continue;
                }
                else if (line.StartsWith("@FAXN=", StringComparison.OrdinalIgnoreCase) &&
                    line.Trim().Length > 6)
                {
                    fax.FaxNumber = line.Substring(6);
                    continue;
                }
                else if (line.StartsWith("@LARG=", StringComparison.OrdinalIgnoreCase) &&
                    line.Trim().Length > 6)
                {
                    StxDocumentLayoutTypes currentLayoutType =
                        GetDocumentLayoutType(line.Substring(6));

                    // Two @LARG lines with different layouts mark the document as mixed; the last
                    // layout is kept.
                    if (layoutCount >= 1 && documentInfo.LayoutType != currentLayoutType)
                    {
                        isHighQuality = true;
                    }

                    documentInfo.LayoutType = currentLayoutType;

                    layoutCount++;
                }
                else if (line.Equals("@EOM_",StringComparison.OrdinalIgnoreCase))
                {
                    // End of message tag; continue;
                    continue;
                }
                else if (line.StartsWith("@RIGA=", StringComparison.OrdinalIgnoreCase))
                {
                    string rigaText = line.Substring(6);
                    // A @RIGA line whose first character code is below 32 marks the document as
                    // mixed.
                    if (rigaText.Length > 0 && rigaText[0].Asc() < 32)
                    {
                        isHighQuality = true;
                    }
                }
                else if ((line.StartsWith("@LOGO=", StringComparison.OrdinalIgnoreCase) &&
                         line.Trim().Length > 6) || 
                        (line.StartsWith("@LOGV=", StringComparison.OrdinalIgnoreCase) &&
                            line.Trim().Length > 6))
                {
                    isHighQuality = true;
                }

                rawData.Add(line);
            }

            // Marked documents become Other unless the last layout was HighQuality.
            if (isHighQuality && documentInfo.LayoutType != StxDocumentLayoutTypes.
                HighQuality)
            {
                documentInfo.LayoutType = StxDocumentLayoutTypes.Other;
            }

            documentInfo.SetRawData(rawData);
            mail.Sender = mailSender;
            // Title and subject are joined when both are present. For example, "Invoice" and
            // "Order 12" give "Invoice - Order 12"; otherwise whichever is present is used.
            if (!mailTitle.IsEmpty() && !mailSubject.IsEmpty())
            {
                mail.Subject = string.Format("{0} - {1}", mailTitle, mailSubject);
            }
            else if (!mailTitle.IsEmpty())
            {
                mail.Subject = mailTitle;
            }
            else if (!mailSubject.IsEmpty())
            {
                mail.Subject = mailSubject;
            }

            mail.Body = mailBodyBuilder.ToString();
            documentInfo.Mail = mail;

            // Fax details are attached only when a number or a recipient was given.
            if (!fax.FaxNumber.IsEmpty() || !fax.Recipient.IsEmpty())
            {
                documentInfo.Fax = fax;
            }
            // Layout could be empty if the section with all params is not correctly
            // closed or nothing is tagged as to be generate or document details
            // are not correctly toggled
            if (documentInfo.LayoutType == StxDocumentLayoutTypes.NotSet)
            {
                return null;
            }
            else
            {
                // if it is a document and has no printable text dat returns an empty
                // document - P.e.: a blank document header page.
                if (documentInfo.LayoutType != StxDocumentLayoutTypes.HighQuality)
                {
                    // HighQuality documents are kept even without any @RIGA line.
                    if (documentInfo.RawData.Where(
                        i => i.StartsWith("@RIGA=",StringComparison.OrdinalIgnoreCase)).
                        Count() == 0)
                    {
                        return null;
                    }
                }
            }
            return documentInfo;
        }

        StxDocumentLayoutTypes GetDocumentLayoutType(string value)
        {
            // Only PRO is trimmed and case-insensitive. The numeric prefixes must start the value,
            // so " 132" yields Other.
            if (value.IsEmpty())
            {
                return StxDocumentLayoutTypes.Other;
            }
            // High Quality:
            if (value.Trim().Equals("PRO", StringComparison.OrdinalIgnoreCase))
            {
                return StxDocumentLayoutTypes.HighQuality;
            }
            else if (value.StartsWith("132"))
            {
                return StxDocumentLayoutTypes.Normal132Chars;
            }
            else if (value.StartsWith("080"))
            {
                return StxDocumentLayoutTypes.Normal80Chars;
            }
            else if (value.StartsWith("099"))
            {
                return StxDocumentLayoutTypes.Normal99Chars;
            }
            else
            {
                return StxDocumentLayoutTypes.Other;
            }
        }
    }

    /// <summary>
    /// Represent mail STX document informations
    /// </summary>
    public class StxMailInfo
    {
        /// <summary>
        /// Sender account.
        /// </summary>
        public string Sender { get; set; }
        /// <summary>
        /// Mail single or gourped recipients.
        /// </summary>
        public List<string> Recipients { get; set; }
        /// <summary>
        /// CC recpients as defined by standard mail protocol.
        /// </summary>
        public List<string> CCRecipients { get; set; }
        /// <summary>
        /// BCC recpients as defined by standard mail protocol.
        /// </summary>
        public List<string> BCCRecipients { get; set; }
        /// <summary>
        /// Gets or sets subject.
        /// </summary>
        public string Subject { get; set; }
        /// <summary>
        /// Gets or sets mail body text.
        /// </summary>
        public string Body { get; set; }
        /// <summary>
        /// Files attached; files are picked up from @FILE 
        /// Xml tag defined in stx instance.
        /// </summary>
        public List<string> Attachments { get; set; }

        /// <summary>
        /// Lists are created up front so the parser can add to them directly; Sender, Subject and
        /// Body start null.
        /// </summary>
        public StxMailInfo()
        {
            Recipients = new List<string>();
            CCRecipients = new List<string>();
            BCCRecipients = new List<string>();
            Attachments = new List<string>();
        }
    }

    /// <summary>
    /// Represent fax STX document informations
    /// </summary>
    public class StxFaxInfo
    {
        /// <summary>
        /// Gets or sets the fax recipient, read from the @FAXD tag.
        /// </summary>
        public string Recipient { get; set; }
        /// <summary>
        /// Gets or sets the fax number, read from the @FAXN tag.
        /// </summary>
        public string FaxNumber { get; set; }
    }
}
