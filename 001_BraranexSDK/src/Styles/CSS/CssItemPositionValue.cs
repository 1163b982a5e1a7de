using System;

namespace Braranex.SDK.Styles.CSS
{
    /// <summary>
    /// Rappresent a CSS item position value
    /// </summary>
    [Serializable()]
    public class CssItemPositionValue : CssBaseValue
    {
        /// <summary>
        /// Default constructor
        /// </summary>
        public CssItemPositionValue()
        {

        }
        /// <summary>
        /// Inizialize the actual class with the given position
        /// </summary>
        /// <param name="value"></param>
        /// <param name="important"></param>
        public CssItemPositionValue(CssItemPositions value, bool important)
        {
            // Parameterless construction leaves default(CssItemPositions) and Important false.
            this.Value = value;
            this.Important = important;
        }
        /// <summary>
        /// Get / set the actual position value
        /// </summary>
        public CssItemPositions Value { get; set; }
    }
}
