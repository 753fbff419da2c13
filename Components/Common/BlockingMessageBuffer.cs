using System.Collections.Generic;
using System.Threading;

namespace Common
{
    /// <summary>
    /// A bounded first-in first-out buffer shared between threads. Adding waits up to the given
    /// time for room when the buffer is full; extracting never waits, so it can be called under
    /// the caller's own lock.
    /// </summary>
    public class BlockingMessageBuffer<T>
    {
        private readonly Queue<T> _items;
        private readonly int _capacity;
        private readonly int _waitMs;

        /// <param name="capacity">The most items held at once</param>
        /// <param name="preFillPercentage">The share of the capacity allocated up front</param>
        /// <param name="waitMs">How long an add waits for room when the buffer is full</param>
        public BlockingMessageBuffer(int capacity, ushort preFillPercentage, int waitMs)
        {
            _capacity = capacity;
            _waitMs = waitMs;
            _items = new Queue<T>((int)((long)capacity * preFillPercentage / 100));
        }

        /// <summary>
        /// False when the buffer stayed full for the whole wait.
        /// </summary>
        public bool TryAddingNewItem(T item)
        {
            lock (_items)
            {
                if (_items.Count >= _capacity && (!Monitor.Wait(_items, _waitMs) || _items.Count >= _capacity))
                {
                    return false;
                }
                _items.Enqueue(item);
                return true;
            }
        }

        /// <summary>
        /// Takes the oldest item; false, leaving item as it was, when the buffer is empty.
        /// </summary>
        public bool ExtractNextItem(ref T item)
        {
            lock (_items)
            {
                if (_items.Count == 0)
                {
                    return false;
                }
                item = _items.Dequeue();
                Monitor.PulseAll(_items);
                return true;
            }
        }

        public bool Any()
        {
            lock (_items)
            {
                return _items.Count > 0;
            }
        }

        public void Clear()
        {
            lock (_items)
            {
                _items.Clear();
                Monitor.PulseAll(_items);
            }
        }
    }
}
