using System;

namespace Braranex.SDK.Styles.CSS
{
    /// <summary>
    /// Rappresent a CSS font weight value
    /// </summary>
    [Serializable()]
    public class CssFontWheightValue : CssBaseValue
    {
        /// <summary>
        /// Default constructor
        /// </summary>
        public CssFontWheightValue()
        {

        }
        /// <summary>
        /// Inizialize the actual class with the given font weight
        /// </summary>
        /// <param name="value"></param>
        /// <param name="important"></param>
        public CssFontWheightValue(FontWheight value, bool important)
        {
            // Parameterless construction leaves default(FontWheight) and Important false.
            this.Value = value;
            this.Important = important;
        }
        /// <summary>
        /// Get / set the actual font weight
        /// </summary>
        public FontWheight Value { get; set; }
    }
}
