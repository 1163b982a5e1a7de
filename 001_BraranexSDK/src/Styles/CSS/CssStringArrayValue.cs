using System;

namespace Braranex.SDK.Styles.CSS
{
    /// <summary>
    /// Rappresent a CSS list of strings, such as the font families
    /// </summary>
    [Serializable()]
    public class CssStringArrayValue : CssBaseValue
    {
        /// <summary>
        /// Default constructor
        /// </summary>
        public CssStringArrayValue()
        {

        }
        /// <summary>
        /// Inizialize the actual class with the given strings
        /// </summary>
        /// <param name="values"></param>
        /// <param name="important"></param>
        public CssStringArrayValue(string[] values, bool important)
        {
            this.Values = values;
            this.Important = important;
        }
        /// <summary>
        /// Get / set the strings, in their order
        /// </summary>
        public string[] Values { get; set; }
    }
}
