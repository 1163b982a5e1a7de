using System;

namespace Braranex.SDK.Styles.CSS
{
    /// <summary>
    /// Rapprezenta le direttive di stile relative ad una linea
    /// </summary>
    [Serializable()]
    public class CssLine
    {
        /// <summary>
        /// Rappresenta l'altezza di una linea
        /// </summary>
        public CssSizeValue Height { get; set; }
    }
}
