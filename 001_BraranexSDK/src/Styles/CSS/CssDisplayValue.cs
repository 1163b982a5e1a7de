using Braranex.SDK.CommonsUtils;
using System;

namespace Braranex.SDK.Styles.CSS
{
    /// <summary>
    /// Rappresent a CSS Display value
    /// </summary>
    [Serializable()]
    public class CssDisplayValue : CssBaseValue
    {
        /// <summary>
        /// Default constructor
        /// </summary>
        public CssDisplayValue()
        {

        }
        /// <summary>
        /// Inizialize the actual class with the given Display value
        /// </summary>
        /// <param name="value"></param>
        /// <param name="important"></param>
        public CssDisplayValue(DisplayTypes value, bool important)
        {
            // Parameterless construction leaves default(DisplayTypes) and Important false.
            this.Value = value;
            this.Important = important;
        }
        /// <summary>
        /// Get / set the actual display value
        /// </summary>
        public DisplayTypes Value { get; set; }
    }
}
