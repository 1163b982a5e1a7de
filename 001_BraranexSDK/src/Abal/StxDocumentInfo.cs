using Braranex.SDK.Collections;
using System.Xml.Serialization;

namespace Braranex.SDK.Abal
{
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
