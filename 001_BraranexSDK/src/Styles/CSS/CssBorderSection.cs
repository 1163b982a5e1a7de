using System;

namespace Braranex.SDK.Styles.CSS
{
    /// <summary>
    /// Rappresents a CSS Border section
    /// </summary>
    [Serializable()]
    public class CssBorderSection
    {
        /// <summary>
        /// Returns the border style
        /// </summary>
        public CssBorderStyleValue Style { get; set; }

        /// <summary>
        /// Returns the border color
        /// </summary>
        public CssColorValue Color { get; set; }

        /// <summary>
        /// Returns the border size
        /// </summary>
        public CssSizeValue Width { get; set; }

    }
}
