using System;

namespace Braranex.SDK.Styles.CSS
{
    /// <summary>
    /// Rappresent a Css color Value
    /// </summary>
    [Serializable()]
    public class CssColorValue : CssBaseValue, ICloneable<CssColorValue>
    {
        #region Costructors
        /// <summary>
        /// Inizialize the actual class with the given color
        /// </summary>
        /// <param name="name">The given color name rappresented by the actual class instance</param>
        public CssColorValue(string name, bool important)
        {
            // A named color leaves R, G and B null, and Type is Name.
            this.Important = important;
            this._name = name;
            this._type = ColorValueTypes.Name;
        }
        /// <summary>
        /// Inizialize the actual class with the given color composition
        /// </summary>
        /// <param name="R">The color red component value</param>
        /// <param name="G">The green component value</param>
        /// <param name="B">The blue component value</param>
        public CssColorValue(int R, int G, int B, bool important)
        {
            // An RGB color leaves Name null, and Type is Rgb. The components are stored exactly as
            // given.
            this.Important = important;
            this._r = R;
            this._g = G;
            this._b = B;
            this._type = ColorValueTypes.Rgb;
        }
        #endregion

        #region Fields
        /// <summary>
        /// Set only by the constructors and never changed afterwards, so Type always matches which
        /// fields are filled.
        /// </summary>
        int? _b;
        int? _g;
        int? _r;
        string _name;
        ColorValueTypes _type;
        #endregion

        #region Public Properties
        /// <summary>
        /// Get the color name
        /// </summary>
        public string Name
        {
            get { return this._name; }
        }
        /// <summary>
        /// Get the red color component
        /// </summary>
        public int? R
        {
            get { return this._r; }
        }
        /// <summary>
        /// Get the green color component
        /// </summary>
        public int? G
        {
            get { return this._g; }
        }
        /// <summary>
        /// Get the blue color component
        /// </summary>
        public int? B
        {
            get { return this._b; }
        }
        /// <summary>
        /// Get the current value type
        /// </summary>
        public ColorValueTypes Type
        {
            get { return this._type; }
        }
        #endregion

        #region ICloneable Members

        /// <summary>
        /// Copies through ObjectsUtils.CloneObject; the non-generic Clone below forwards here.
        /// </summary>
        public CssColorValue Clone()
        {
            return Braranex.SDK.CommonsUtils.ObjectsUtils.CloneObject<CssColorValue>(this);
        }

        object ICloneable.Clone()
        {
            return this.Clone();
        }

        #endregion
    }
}
