using System.Collections.Concurrent;

namespace Braranex.SDK.Collections.Concurrent
{
    /// <summary>
    /// Thread safe first in first out collection that holds at most a fixed number of items: the
    /// oldest are dropped when more are enqueued.
    /// </summary>
    /// <typeparam name="T">Type of queued items.</typeparam>
    public class FixedSizeConcurrentQueue<T> : ConcurrentQueue<T>, IConcurrentQueue<T>
    {
        /// <summary>
        /// Number of items held by a queue built with the parameterless constructor.
        /// </summary>
        public const int DEFAULT_SIZE = 1000;

        private readonly object _trimLock = new object();

        private readonly int _size;

        public FixedSizeConcurrentQueue()
        {
            _size = DEFAULT_SIZE;
        }

        /// <summary>
        /// Adds an item at the end of the queue and drops the oldest items past the size.
        /// </summary>
        public new void Enqueue(T item)
        {
            base.Enqueue(item);
            lock (_trimLock)
            {
                T dropped;
                while (Count > _size && TryDequeue(out dropped))
                {
                }
            }
        }
    }
}
