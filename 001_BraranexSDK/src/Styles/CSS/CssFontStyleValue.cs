using System;

namespace Braranex.SDK.Styles.CSS
{
    /// <summary>
    /// Rappresent a CSS font style value
    /// </summary>
    [Serializable()]
    public class CssFontStyleValue : CssBaseValue
    {
        /// <summary>
        /// Default constructor
        /// </summary>
        public CssFontStyleValue()
        {

        }
        /// <summary>
        /// Inizialize the actual class with the given font style
        /// </summary>
        /// <param name="value"></param>
        /// <param name="important"></param>
        public CssFontStyleValue(FontStyles value, bool important)
        {
            // Parameterless construction leaves default(FontStyles) and Important false.
            this.Value = value;
            this.Important = important;
        }
        /// <summary>
        /// Get / set the actual font style
        /// </summary>
        public FontStyles Value { get; set; }
    }
}
