using System;

namespace Braranex.SDK.Styles.CSS
{
    /// <summary>
    /// Rappresent a CSS float value
    /// </summary>
    [Serializable()]
    public class CssFloatValue : CssBaseValue
    {
        /// <summary>
        /// Default constructor
        /// </summary>
        public CssFloatValue()
        {

        }
        /// <summary>
        /// Inizialize the actual class with the given value
        /// </summary>
        /// <param name="value"></param>
        /// <param name="important"></param>
        public CssFloatValue(float value, bool important)
        {
            // Parameterless construction leaves 0 and Important false.
            this.Value = value;
            this.Important = important;
        }
        /// <summary>
        /// Get / set the actual value
        /// </summary>
        public float Value { get; set; }
    }
}
