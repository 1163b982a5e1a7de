using System;
using System.Collections;
using Braranex.SDK.Collections;
using System.Collections.Generic;

namespace Braranex.SDK.Collections
{
    /// <summary>
    /// Describes the action that caused a System.ComponentModel.IBindingList.ListChanged
    /// event.
    /// </summary>
    public enum ListChangedAction
    {
        /// <summary>
        /// An item added to the list.
        /// </summary>
        Add = 0,
        /// <summary>
        /// An item was removed
        /// </summary>
        Remove = 1,
        /// <summary>
        /// An item was changed.
        /// </summary>
        Replace = 2,
        /// <summary>
        /// Clear all list data
        /// </summary>
        Reset = 3
    }

    /// <summary>
    /// Defines an interface which represent a comparer with multiple properties
    /// used in context to a binding list which informs user interface for a binding data.
    /// With comparer you can specifies sort order.
    /// </summary>
    public interface IBindingComparer<T> : IComparer<T>, IComparer
    {
        /// <summary>
        /// Returns property name specified in a comparison; returns <c>null</c> if comparison
        /// should be done on item.
        /// </summary>
        IList<PropertyCompareInfo> Properties { get; }
    }

    /// <summary>
    /// Describes classes which support multiple sorting at once.
    /// </summary>
    public interface IMultipleOrder
    {
        /// <summary>
        /// Gets or sets a value indicating if collection should be sorted on more then
        /// one property.
        /// </summary>
        Boolean MultipleOrder { get; set; }
    }

    /// <summary>
    /// Represents a collection with read only interface.
    /// The collection is notified about its sorting order
    /// </summary>
    public interface ISortingNotify
    {
        /// <summary>
        /// Event fired when collection items are required to be sorted.
        /// </summary>
        event EventHandler<SortingRequestEventArgs> SortingRequest;
    }

    /// <summary>
    /// Handler for typed list change notifications.
    /// </summary>
    public delegate void ListChangedEventHandler<T>(object sender,
        ListChangedEventArgs<T> e);

    /// <summary>
    /// Implemented by collections that raise typed change events.
    /// </summary>
    public interface INotifyListChanged<T>
    {
        event ListChangedEventHandler<T> ListChanged;
    }

    /// <summary>
    /// Reporesenting a collection with read only interface.
    /// </summary>
    /// <typeparam name="T">Object typed in the collection.</typeparam>
    public interface IReadOnlyCollection<out T> : IEnumerable<T>, IEnumerable
    {
        /// <summary>
        /// Returns size of the collection.
        /// </summary>
        Int32 Count { get; }
    }

    /// <summary>
    /// Represent an in memory key/value read only collection.
    /// </summary>
    /// <typeparam name="TKey">Type of key associated to collections value.</typeparam>
    /// <typeparam name="TValue">Value type stinod inte the collection.</typeparam>
    public interface IReadOnlyDictionary<TKey, TValue> : 
        IReadOnlyCollection<KeyValuePair<TKey, TValue>>
    {
        /// <summary>
        /// Gets th evalue associated with the <paramref name="key"/>
        /// </summary>
        /// <param name="key">Key to find value of.</param>
        /// <returns>Value associated to the key.</returns>
        TValue this[TKey key] { get; }
        /// <summary>
        /// Gets collections keys.
        /// </summary>
        IEnumerable<TKey> Keys { get; }
        /// <summary>
        /// Gets collection values.
        /// </summary>
        IEnumerable<TValue> Values { get; }
        /// <summary>
        /// Check for the key presence in the collection.
        /// </summary>
        /// <param name="key">Key to verify.</param>
        /// <returns>
        /// boolean expression <c>true</c> if the key is contained in collection,
        /// otherwise returns <c>false</c>
        /// </returns>
        bool ContainsKey(TKey key);
        /// <summary>
        /// Gets the value associated with the specified key.
        /// </summary>
        /// <param name="key">Key to get value of.</param>
        /// <param name="value">Key value output argument</param>
        /// <returns>
        /// Returns <c>true</c> if the key has at least a value associated,
        /// otherwise returns <c>false</c>
        /// </returns>
        bool TryGetValue(TKey key, out TValue value);
    }
}
