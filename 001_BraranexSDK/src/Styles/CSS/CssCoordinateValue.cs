using Braranex.SDK.CommonsUtils;
using System;

namespace Braranex.SDK.Styles.CSS
{
    /// <summary>
    /// Rappresent a CSS Position Coordinate
    /// </summary>
    [Serializable()]
    public class CssCoordinateValue : CssBaseValue
    {
        /// <summary>
        /// Default constructor
        /// </summary>
        public CssCoordinateValue()
        {

        }
      
       
        /// <summary>
        /// Get / Set the actual coordinate value type
        /// </summary>
        public CoordinateValueTypes ValueType { get; set; }
        /// <summary>
        /// Get / set the actual coordinate value
        /// </summary>
        public float Value { get; set; }
    }
}
