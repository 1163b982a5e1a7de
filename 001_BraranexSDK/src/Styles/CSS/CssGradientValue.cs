using Braranex.SDK.Styles.CSS;
using System;
using Braranex.SDK.CommonsUtils;

namespace Braranex.SDK.Styles.CSS
{
    /// <summary>
    /// Rappresents a CSS Gradient value
    /// </summary>
    [Serializable()]
    public class CssGradientValue : CssBaseValue, ICloneable<CssGradientValue>
    {
        /// <summary>
        /// Get / Set the CSS gradient type
        /// </summary>
        public GradientsTypes GradientType { get; set; }
        /// <summary>
        /// Get / set the CSS gradient orientation
        /// </summary>
        public GradientOrientations Orientation { get; set; }
        /// <summary>
        /// Get / set the start color for a gradient
        /// </summary>
        public CssGradientColorValue StartColor { get; set; }
        /// <summary>
        /// Get / set the end color for a gradient
        /// </summary>
        public CssGradientColorValue EndColor { get; set; }


        #region ICloneable Members

        /// <summary>
        /// StartColor and EndColor are null until assigned. The copy comes from
        /// ObjectsUtils.CloneObject, and the non-generic Clone forwards here.
        /// </summary>
        public CssGradientValue Clone()
        {

            return Braranex.SDK.CommonsUtils.ObjectsUtils.CloneObject(this);
        }

        object ICloneable.Clone()
        {
            return this.Clone();
        }

        #endregion
    }
}
