using Braranex.SDK.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Braranex.SDK.Abal
{
    /// <summary>
    /// Represent one document described by an STX file.
    /// </summary>
    public class StxDocumentInfo
    {
        #region Fields #################################################################

        /// <summary>
        /// Output path of the document.
        /// </summary>
        string _documentPath;
        /// <summary>
        /// Raw lines of the document packet.
        /// </summary>
        List<string> _rawData;

        #endregion #####################################################################

        #region Properties #############################################################

        /// <summary>
        /// Returns the output path of the document.
        /// </summary>
        public string DocumentPath { get { return _documentPath; } }
        /// <summary>
        /// Gets or sets the print id, read from the @PIDX tag.
        /// </summary>
        public uint PrintID { get; set; }
        /// <summary>
        /// Gets or sets the archiviation id, read from the @MPDX tag.
        /// </summary>
        public uint ArchiviationID { get; set; }
        /// <summary>
        /// Gets or sets the delivery channel of the document.
        /// </summary>
        public DeliveryModes DeliveryMode { get; set; }
        /// <summary>
        /// Gets or sets the document layout.
        /// </summary>
        public StxDocumentLayoutTypes LayoutType { get; set; }
        /// <summary>
        /// Gets or sets the mail details; null when the document is not delivered.
        /// </summary>
        public StxMailInfo Mail { get; set; }
        /// <summary>
        /// Gets or sets the fax details; null when none was given.
        /// </summary>
        public StxFaxInfo Fax { get; set; }
        /// <summary>
        /// Returns the raw lines of the document packet.
        /// </summary>
        public IEnumerable<string> RawData { get { return _rawData; } }

        #endregion #####################################################################

        /// <summary>
        /// Construct a new document whose output path is <paramref name="documentPath"/>.
        /// </summary>
        public StxDocumentInfo(string documentPath)
        {
            _documentPath = documentPath;
            _rawData = new List<string>();
        }

        /// <summary>
        /// Sets the raw lines of the document packet.
        /// </summary>
        public void SetRawData(List<string> rawData)
        {
            _rawData = rawData;
        }
    }

    /// <summary>
    /// Document highlights flags.
    /// </summary>
    public enum StxDocumentLayoutTypes
    {
        /// <summary>
        /// Document layout not set.
        /// </summary>
        NotSet = 0,
        /// <summary>
        /// Normal risigrafico 132 chars.
        /// </summary>
        Normal132Chars = 1,
        /// <summary>
        /// Normal risigrafico 80 chars.
        /// </summary>
        Normal80Chars = 2,
        /// <summary>
        /// Normal risigrafico 99 chars.
        /// </summary>
        Normal99Chars = 3,
        /// <summary>
        /// Document highQuality.
        /// </summary>
        HighQuality = 5,
        /// <summary>
        /// Any other document layout.
        /// </summary>
        Other = 6,
    }

    /// <summary>
    /// Represent document STX delivery channel mode.
    /// </summary>
    public enum DeliveryModes
    {
        /// <summary>
        /// Delivery mode not set.
        /// </summary>
        NotSet = 0,
        /// <summary>
        /// Delivery mode associated with mail delivery channel.
        /// </summary>
        Mail = 10,
        /// <summary>
        /// Delivery mode associated with fax delivery channel.
        /// </summary>
        Fax = 20,
        /// <summary>
        /// Document must not be delivery; this is usefull with @NO_FAXS tag combination.
        /// </summary>
        NotDeliver = 30
    }

    /// <summary>
    /// Core options
    /// </summary>
    public enum ManageGenerationLocations
    {
        /// <summary>
        /// generate on server.
        /// </summary>
        OnServer = 0,
        /// <summary>
        /// Generate on client
        /// </summary>
        OnClient = 1
    }

    /// <summary>
    /// Procedural options
    /// </summary>
    public enum ManageDocumentOptions
    {
        /// <summary>
        /// Standard send document procedure eg:
        /// Send documents to archive service and deliver them via fax or mail accordi
        /// to @IPRE / @FAXN / @FAXD / @CC__ / @CCN_ / @EMAI directives
        /// </summary>
        Send = 0,
        /// <summary>
        /// Standard publish service:
        /// Publish documents to the path set by the @PATH directive.
        /// </summary>
        Publish = 1
    }
}
