using System;

namespace Braranex.SDK.Styles.CSS
{
    /// <summary>
    /// Rappresents a CSS Base Value, refer this to a top level value
    /// </summary>
    [Serializable()]
    public abstract class CssBaseValue : ICssValue
    {
        #region Public Properties

        /// <summary>
        /// Get / Set if the current value is important !
        /// </summary>
        public bool Important { get; set; }

        #endregion
    }
}
