using System;
using Braranex.SDK.CommonsUtils;

namespace Braranex.SDK.Styles.CSS
{
    /// <summary>
    /// Border Options
    /// </summary>
    [Serializable()]
    public class CssBorderStyleValue : CssBaseValue, ICloneable<CssBorderStyleValue>
    {
        #region Constructors

        /// <summary>
        /// Default dummy constructor class
        /// </summary>
        public CssBorderStyleValue()
        {

        }

        /// <summary>
        /// Inizialize the class with the given paramenters
        /// </summary>
        /// <param name="value"></param>
        /// <param name="important"></param>
        public CssBorderStyleValue(BorderStyles value, bool important)
        {
            // Sets both the style and the important flag; the parameterless constructor leaves
            // default(BorderStyles) and false.
            this.Value = value;
            this.Important = important;
        }
        #endregion


        #region Public Properties
        /// <summary>
        /// Get / set the border style value
        /// </summary>
        public BorderStyles Value { get; set; }

        #endregion

        /// <summary>
        /// The copy comes from ObjectsUtils.CloneObject; the non-generic Clone below forwards here,
        /// so both return the same kind of copy.
        /// </summary>
        public CssBorderStyleValue Clone()
        {
            return ObjectsUtils.CloneObject(this);
        }

        #region ICloneable Members

        object ICloneable.Clone()
        {
            return this.Clone();
        }

        #endregion
    }
}
