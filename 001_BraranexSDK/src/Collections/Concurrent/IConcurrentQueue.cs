using System.Collections;
using System.Collections.Generic;

namespace Braranex.SDK.Collections.Concurrent
{
    /// <summary>
    /// Represents a thread safe first in first out collection.
    /// </summary>
    /// <typeparam name="T">Type of queued items.</typeparam>
    public interface IConcurrentQueue<T> : IEnumerable<T>, IEnumerable, ICollection
    {
        /// <summary>
        /// Adds an item at the end of the queue.
        /// </summary>
        void Enqueue(T item);
        /// <summary>
        /// Tries to remove and return the item at the beginning of the queue.
        /// </summary>
        bool TryDequeue(out T result);
        /// <summary>
        /// Tries to return the item at the beginning of the queue without removing it.
        /// </summary>
        bool TryPeek(out T result);
    }
}
