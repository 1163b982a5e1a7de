using System;
using Braranex.SDK.CommonsUtils;

namespace Braranex.SDK.Styles.CSS
{
    /// <summary>
    /// Un oggetto che rappresenta il padding del controllo
    /// </summary>
    [Serializable()]
    public class CssPadding:ICloneable<CssPadding>
    {
        /// <summary>
        /// Oggetto CSS che rappresenta lo spessore
        /// del padding SUPERIORE del controllo
        /// </summary>
        public CssSizeValue Top { get; set; }
        /// <summary>
        /// Oggetto CSS che rappresenta lo spessore
        /// del padding SINISTRO del controllo
        /// </summary>
        public CssSizeValue Left { get; set; }
        /// <summary>
        /// Oggetto CSS che rappresenta lo spessore
        /// del padding DESTRO del controllo
        /// </summary>
        public CssSizeValue Right { get; set; }
        /// <summary>
        /// Oggetto CSS che rappresenta lo spessore
        /// del padding INFERIORE del controllo
        /// </summary>
        public CssSizeValue Bottom { get; set; }

        #region ICloneable Members

        /// <summary>
        /// Each side is null until assigned. Copies through ObjectsUtils.CloneObject; the
        /// non-generic Clone below forwards here.
        /// </summary>
        public CssPadding Clone()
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
