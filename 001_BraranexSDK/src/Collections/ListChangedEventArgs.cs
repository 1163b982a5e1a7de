using System;

namespace Braranex.SDK.Collections
{
    /// <summary>
    /// Data of a typed list change notification.
    /// </summary>
    /// <typeparam name="T">Type of the list items.</typeparam>
    public class ListChangedEventArgs<T> : EventArgs
    {
        /// <summary>
        /// Gets or sets the action that changed the list.
        /// </summary>
        public ListChangedAction Action { get; set; }
        /// <summary>
        /// Gets or sets the item involved in the change.
        /// </summary>
        public T Item { get; set; }
    }
}
