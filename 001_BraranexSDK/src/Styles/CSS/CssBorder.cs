using Braranex.SDK.CommonsUtils;
using System;

namespace Braranex.SDK.Styles.CSS
{
    /// <summary>
    /// Rappresents a CSS Border value
    /// </summary>
    [Serializable()]
    public class CssBorder : ICloneable<CssBorder>
    {
        /// <summary>
        /// Returns the CSS Border top section
        /// </summary>
        public CssBorderSection Top { get { return this._top; } }

        /// <summary>
        /// Returns the CSS Border left section
        /// </summary>
        public CssBorderSection Left { get { return this._left; } }

        /// <summary>
        /// Returns the CSS Border right section
        /// </summary>
        public CssBorderSection Right { get { return this._right; } }

        /// <summary>
        /// Returns the CSS Border bottom section
        /// </summary>
        public CssBorderSection Bottom { get { return this._bottom; } }
        /// <summary>
        /// Border radius
        /// </summary>
        public CssSizeValue Radius { get; set; }
        #region Fields
        /// <summary>
        /// The four sections are created with the object and have no setters, so they are never
        /// null and are changed in place. Radius stays null until assigned.
        /// </summary>
        CssBorderSection     _top=new CssBorderSection();
        CssBorderSection     _left = new CssBorderSection();
        CssBorderSection _right = new CssBorderSection();
        CssBorderSection _bottom = new CssBorderSection();
        #endregion

        #region ICloneable Members

        /// <summary>
        /// Copies through ObjectsUtils.CloneObject; the non-generic member below forwards here.
        /// </summary>
        public CssBorder Clone()
        {
            return ObjectsUtils.CloneObject(this);
        }

        object ICloneable.Clone()
        {
            return this.Clone();
        }

        #endregion
    }
}
