using System.ComponentModel;

namespace Braranex.SDK.Collections
{
    /// <summary>
    /// A property taking part in a comparison, with its sort direction.
    /// </summary>
    public class PropertyCompareInfo
    {
        /// <summary>
        /// Gets or sets the name of the compared property.
        /// </summary>
        public string PropertyName { get; set; }
        /// <summary>
        /// Gets or sets the sort direction.
        /// </summary>
        public ListSortDirection Direction { get; set; }
    }
}
