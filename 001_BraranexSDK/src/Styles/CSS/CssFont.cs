using System;
using Braranex.SDK.CommonsUtils;

namespace Braranex.SDK.Styles.CSS
{
    /// <summary>
    /// Rappresents a CSS Font value
    /// </summary>
    [Serializable()]
    public class CssFont : ICloneable<CssFont>
    {
        /// <summary>
        /// Get / set the font family
        /// </summary>
        public CssStringArrayValue Family { get; set; }
        /// <summary>
        /// Get / set the font size in points
        /// </summary>
        public CssFloatValue SizeInPoints { get; set; }
        /// <summary>
        /// Get / set the font weight
        /// </summary>
        public CssFontWheightValue Weight { get; set; }
        /// <summary>
        /// Get / set the font style
        /// </summary>
        public CssFontStyleValue Style { get; set; }

        #region ICloneable Members

        /// <summary>
        /// All four parts are null until assigned. Copies through ObjectsUtils.CloneObject; the
        /// non-generic Clone below forwards here.
        /// </summary>
        public CssFont Clone()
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
