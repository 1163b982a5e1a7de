/*
 * Describes a CSS selector that pairs a parent selector with a child selector, each given as a
 * type and a name. The public properties only read these four values. They can be changed only
 * through the internal setters, so only code in the same assembly can fill them in after
 * construction.
 */
using System;

namespace Braranex.SDK.Styles.CSS
{
    [Serializable]
    public class CssInsideSelector : CssSelector
    {
        /// <summary>
        /// Until a setter runs, both type fields hold the enum's default value and both name fields
        /// are null.
        /// </summary>
        private SelectorTypes _parentSelectorType;
        private string _parentSelectorName;
        private SelectorTypes _childSelectorType;
        private string _childSelectorName;

        #region Properties

        public SelectorTypes ParentSelectorType
        {
            get
            {
                return this._parentSelectorType;
            }
        }

        public string ParentSelectorName
        {
            get
            {
                return this._parentSelectorName;
            }
        }

        public SelectorTypes ChildSelectorType
        {
            get
            {
                return this._childSelectorType;
            }
        }

        public string ChildSelectorName
        {
            get
            {
                return this._childSelectorName;
            }
        }


        #endregion

        #region Constructors

        /// <summary>
        /// The constructor only passes its arguments to the base class and leaves the parent and
        /// child parts unset.
        /// </summary>
        public CssInsideSelector(SelectorTypes selectorType, string name) : base(selectorType, name)
        {
        }

        #endregion

        /// <summary>
        /// None of the setters checks its input, and a later call simply overwrites the earlier
        /// value.
        /// </summary>
        internal void SetParentSelectorType(SelectorTypes value)
        {
            this._parentSelectorType = value;
        }
        internal void  SetParentSelectorName(string value)
        {
            this._parentSelectorName = value;
	    }
        internal void SetChildSelectorType(SelectorTypes value)
        {
            this._childSelectorType = value;
        }
        internal void SetChildSelectorName(string value)
        {
            this._childSelectorName = value;
        }
    }
}
