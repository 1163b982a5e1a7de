using System;

namespace Braranex.SDK.Styles.CSS
{
    /// <summary>
    /// Background Css Value
    /// </summary>
    [Serializable()]
    public class CssBackground
    {
        /// <summary>
        /// Get / set the background color
        /// </summary>
        public CssColorValue Color { get; set; }
        /// <summary>
        /// Get / set the background image
        /// </summary>
        public CssImageValue Image { get; set; }
        /// <summary>
        /// Get / set the background gradient
        /// </summary>
        public CssGradientValue Gradient { get; set; }

    }
}
