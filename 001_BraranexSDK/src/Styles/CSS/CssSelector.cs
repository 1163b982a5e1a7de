using System;

namespace Braranex.SDK.Styles.CSS
{
    /// <summary>
    /// Rappresents a CSS selector with the style it declares. Every value is null when the style
    /// does not set it.
    /// </summary>
    [Serializable()]
    public class CssSelector
    {
        #region Fields
        private SelectorTypes _selectorType;
        private string _selectorName;
        #endregion

        #region Constructors
        /// <summary>
        /// Inizialize the selector with its type and its name, without prefix
        /// </summary>
        /// <param name="selectorType"></param>
        /// <param name="name"></param>
        public CssSelector(SelectorTypes selectorType, string name)
        {
            this._selectorType = selectorType;
            this._selectorName = name;
        }
        #endregion

        #region Public Properties
        /// <summary>
        /// Get the selector type
        /// </summary>
        public SelectorTypes SelectorType
        {
            get { return this._selectorType; }
        }
        /// <summary>
        /// Get the selector name, without prefix
        /// </summary>
        public string SelectorName
        {
            get { return this._selectorName; }
        }
        /// <summary>
        /// Get / set the background
        /// </summary>
        public CssBackground Background { get; set; }
        /// <summary>
        /// Get / set the border
        /// </summary>
        public CssBorder Border { get; set; }
        /// <summary>
        /// Get / set the font
        /// </summary>
        public CssFont Font { get; set; }
        /// <summary>
        /// Get / set the margin
        /// </summary>
        public CssMargin Margin { get; set; }
        /// <summary>
        /// Get / set the padding
        /// </summary>
        public CssPadding Padding { get; set; }
        /// <summary>
        /// Get / set the line
        /// </summary>
        public CssLine Line { get; set; }
        /// <summary>
        /// Get / set the text colour
        /// </summary>
        public CssColorValue Color { get; set; }
        /// <summary>
        /// Get / set the display
        /// </summary>
        public CssDisplayValue Display { get; set; }
        /// <summary>
        /// Get / set the position
        /// </summary>
        public CssItemPositionValue Position { get; set; }
        /// <summary>
        /// Get / set the top coordinate
        /// </summary>
        public CssCoordinateValue Top { get; set; }
        /// <summary>
        /// Get / set the left coordinate
        /// </summary>
        public CssCoordinateValue Left { get; set; }
        /// <summary>
        /// Get / set the width
        /// </summary>
        public CssSizeValue Width { get; set; }
        /// <summary>
        /// Get / set the height
        /// </summary>
        public CssSizeValue Height { get; set; }
        #endregion
    }
}
