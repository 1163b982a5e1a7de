using System;

namespace Braranex.SDK.Styles.CSS
{
    /// <summary>
    /// Rappresent a CSS size value: auto, pixels or a percentage
    /// </summary>
    [Serializable()]
    public class CssSizeValue : CssBaseValue
    {
        /// <summary>
        /// Default constructor
        /// </summary>
        public CssSizeValue()
        {

        }
        /// <summary>
        /// Inizialize the actual class with the given size
        /// </summary>
        /// <param name="valueType"></param>
        /// <param name="value"></param>
        /// <param name="important"></param>
        public CssSizeValue(SizeValueTypes valueType, float value, bool important)
        {
            this.ValueType = valueType;
            this.Value = value;
            this.Important = important;
        }
        /// <summary>
        /// Get / set the size unit
        /// </summary>
        public SizeValueTypes ValueType { get; set; }
        /// <summary>
        /// Get / set the size, 0 for auto
        /// </summary>
        public float Value { get; set; }
    }
}
