using System;

namespace Braranex.SDK.Styles.CSS
{
    /// <summary>
    /// Rappresents the CSS Image Value
    /// </summary>
    [Serializable()]
    public class CssImageValue : CssBaseValue
    {
        /// <summary>
        /// Set only by the constructor; assigning a new Url later does not update IsRelative.
        /// </summary>
        private bool _isRelative;
        /// <summary>
        /// Image Url
        /// </summary>
        public string Url { get; set; }
        /// <summary>
        /// Verify whether the image Url is rappresented with a relative path 
        /// </summary>
        public bool IsRelative
        {
            get { return this._isRelative; }
        }
        /// <summary>
        /// Default Constructor
        /// </summary>
        /// <param name="url"></param>
        /// <param name="isRelative"></param>
        /// <param name="important"></param>
        public CssImageValue(string url, bool isRelative, bool important)
        {
            this.Url = url;
            this._isRelative = isRelative;
            this.Important = important;
        }
    }
}
