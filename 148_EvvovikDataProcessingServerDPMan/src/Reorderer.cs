using System;
using System.Collections.Generic;
using System.Linq;

namespace Evvovik.DataProcessing.Tools.Reorderer
{
    /// <summary>
    /// Passes items on in the order of their key: an item leaves through Dequeued as soon as all
    /// items with smaller keys (counted from the first key) have left; the others wait.
    /// </summary>
    public class Reorderer<T>
    {
        private readonly Func<T, int> _keySelector;
        private readonly int _firstKey;
        private readonly SortedDictionary<int, T> _waiting = new SortedDictionary<int, T>();
        private readonly object _lock = new object();
        private int _nextKey;

        public Reorderer(Func<T, int> keySelector, int firstKey)
        {
            _keySelector = keySelector;
            _firstKey = firstKey;
            _nextKey = firstKey;
        }

        public event Action<T> Dequeued;

        public void Add(T item)
        {
            lock (_lock)
            {
                _waiting[_keySelector(item)] = item;
                while (_waiting.TryGetValue(_nextKey, out T next))
                {
                    _waiting.Remove(_nextKey);
                    _nextKey++;
                    Dequeued?.Invoke(next);
                }
            }
        }

        /// <summary>
        /// Passes on all waiting items in key order, gaps notwithstanding.
        /// </summary>
        public void ForceDequeue()
        {
            lock (_lock)
            {
                foreach (var entry in _waiting.ToList())
                {
                    _waiting.Remove(entry.Key);
                    _nextKey = entry.Key + 1;
                    Dequeued?.Invoke(entry.Value);
                }
            }
        }

        public void Reset()
        {
            lock (_lock)
            {
                _waiting.Clear();
                _nextKey = _firstKey;
            }
        }
    }
}
