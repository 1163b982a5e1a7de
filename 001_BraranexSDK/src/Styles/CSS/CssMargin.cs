using System;
using Braranex.SDK.CommonsUtils;

namespace Braranex.SDK.Styles.CSS
{
    /// <summary>
    /// Un oggetto che rappresenta il margine all'interno del controllo
    /// </summary>
    [Serializable()]
    public class CssMargin:ICloneable<CssMargin>
    {
        /// <summary>
        /// Oggetto CSS che rappresenta lo spessore
        /// del margine SUPERIORE del controllo
        /// </summary>
        public CssSizeValue Top { get; set; }
        /// <summary>
        /// Oggetto CSS che rappresenta lo spessore
        /// del margine SINISTRO del controllo
        /// </summary>
        public CssSizeValue Left { get; set; }
        /// <summary>
        /// Oggetto CSS che rappresenta lo spessore
        /// del margine DESTRO del controllo
        /// </summary>
        public CssSizeValue Right { get; set; }
        /// <summary>
        /// Oggetto CSS che rappresenta lo spessore
        /// del margine INFERIORE del controllo
        /// </summary>
        public CssSizeValue Bottom { get; set; }


        #region ICloneable Members

        /// <summary>
        /// Each side is null until assigned. Copies through ObjectsUtils.CloneObject; the
        /// non-generic Clone below forwards here.
        /// </summary>
        public CssMargin Clone()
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
