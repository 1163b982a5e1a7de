using System;
using System.Collections.Generic;

namespace Braranex.SDK.Styles.CSS
{
    /// <summary>
    /// Questa classe rappresenta un intero foglio di stile
    /// </summary>
    [Serializable()]
    public class CssSheet
    {
        #region Private Fields
        /// <summary>
        /// Every collection starts non-null and empty, so a new sheet can be read and filled
        /// straight away.
        /// </summary>
        private Exception[] _cssSerializationErrors = new Exception[0];
        private Dictionary<string, CssSelector> _typeSelectors = new Dictionary<string, CssSelector>();
        private Dictionary<string, CssSelector> _classSelectors = new Dictionary<string, CssSelector>();
        private Dictionary<string, CssSelector> _idSelectors = new Dictionary<string, CssSelector>();
        private Dictionary<string, CssSelector> _insideSelectors = new Dictionary<string, CssSelector>();
        #endregion

        #region Public Properties
        /// <summary>
        /// Ottiene le proprietà relative a tutti i tipi selettori
        /// </summary>
        public Dictionary<string, CssSelector> TypeSelectors
        {
            // Returns the live dictionary, so changes made by callers affect this sheet.
            get { return this._typeSelectors; }
        }
        /// <summary>
        /// Ottiene le proprietà relative a tutti i tipi di classi
        /// </summary>
        public Dictionary<string, CssSelector> ClassSelectors
        {
            get { return this._classSelectors; }
        }
        /// <summary>
        /// Ottiene le proprietà relative a tutti gli id di controlli
        /// </summary>
        public Dictionary<string, CssSelector> IdSelectors
        {
            get { return this._idSelectors; }
        }
        /// <summary>
        /// Ottiene le proprietà relative a tutti i selettori interni
        /// </summary>
        public Dictionary<string, CssSelector> InsideSelectors
        {
            get { return this._insideSelectors; }
        }

        /// <summary>
        /// Get all CSS Serialization exceptions
        /// </summary>
        public Exception[] CssSerializationErrors
        {
            get { return this._cssSerializationErrors; }
        }
        #endregion

        #region Internal Methods
        /// <summary>
        /// The given dictionary is stored as is, not copied; later changes to it show through this
        /// sheet.
        /// </summary>
        internal void SetTypeSelectors(Dictionary<string, CssSelector> selectorsDictionary)
        {
            this._typeSelectors = selectorsDictionary;
        }
        internal void SetClassSelectors(Dictionary<string, CssSelector> selectorsDictionary)
        {
            this._classSelectors = selectorsDictionary;
        }
        internal void SetIdSelectors(Dictionary<string, CssSelector> selectorsDictionary)
        {
            this._idSelectors = selectorsDictionary;
        }
        internal void SetInsideSelectors(Dictionary<string, CssSelector> selectorsDictionary)
        {
            this._insideSelectors = selectorsDictionary;
        }
        /// <summary>
        /// Dictionary.Add throws ArgumentException when a selector with the same name and type is
        /// already present. Selectors of any other type are ignored without error.
        /// </summary>
        internal void AddSelector(CssSelector selector)
        {
            switch (selector.SelectorType)
            {
                case SelectorTypes.ClassSelector:
                    this._classSelectors.Add(selector.SelectorName, selector);
                    break;
                case SelectorTypes.TypeSelector:
                    this._typeSelectors.Add(selector.SelectorName, selector);
                    break;
                case SelectorTypes.IdSelector:
                    this._idSelectors.Add(selector.SelectorName, selector);
                    break;
                case SelectorTypes.InsideSelector:
                    this._insideSelectors.Add(selector.SelectorName, selector);
                    break;
                default:
                    // In this case we cant manage the element because we dont know what kind of element it is
                    break;
            }


        }

        /// <summary>
        /// Null is turned into an empty array, so CssSerializationErrors is never null.
        /// </summary>
        internal void SetCssSerializationErrors(Exception[] cssSerializationErrors)
        {
            if (cssSerializationErrors == null)
            {
                this._cssSerializationErrors = new Exception[0];
                return;
            }
            this._cssSerializationErrors = cssSerializationErrors;
        }
        #endregion

        #region Static Methods
        /// <summary>
        /// Create a new Empty CSS StyleSheet resource
        /// </summary>
        /// <returns></returns>
        public static CssSheet Empty()
        {
            // A fresh sheet with empty collections and no errors.
            return new CssSheet();
        }
        #endregion
    }
}
