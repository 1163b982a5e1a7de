using System;

namespace Braranex.SDK.Styles.CSS
{
    /// <summary>
    /// Rappresent a colour stop of a CSS gradient
    /// </summary>
    [Serializable()]
    public class CssGradientColorValue : CssBaseValue
    {
        /// <summary>
        /// Default constructor
        /// </summary>
        public CssGradientColorValue()
        {

        }
        /// <summary>
        /// Inizialize the actual class with the given colour stop
        /// </summary>
        /// <param name="color"></param>
        /// <param name="offset"></param>
        /// <param name="offsetType"></param>
        /// <param name="important"></param>
        public CssGradientColorValue(CssColorValue color, float offset, GradientColorOffsetTypes offsetType, bool important)
        {
            this.Color = color;
            this.Offset = offset;
            this.OffsetType = offsetType;
            this.Important = important;
        }
        /// <summary>
        /// Get / set the stop colour
        /// </summary>
        public CssColorValue Color { get; set; }
        /// <summary>
        /// Get / set the stop position along the gradient
        /// </summary>
        public float Offset { get; set; }
        /// <summary>
        /// Get / set the unit of the offset
        /// </summary>
        public GradientColorOffsetTypes OffsetType { get; set; }
    }
}
