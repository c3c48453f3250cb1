using System;
using System.Collections;
using System.Collections.Generic;

namespace LanraVia
{
    /// <summary>
    /// A list that several threads may change at once: every call takes the lock, and enumerating
    /// walks a copy taken under the lock.
    /// </summary>
    public class ConcurrentList<T> : IEnumerable<T>
    {
        private readonly List<T> _list = new List<T>();
        private readonly object _lock = new object();

        public int Count { get { lock (_lock) return _list.Count; } }

        public void Add(T item) { lock (_lock) _list.Add(item); }

        public void Insert(int index, T item) { lock (_lock) _list.Insert(index, item); }

        public bool Remove(T item) { lock (_lock) return _list.Remove(item); }

        public void Clear() { lock (_lock) _list.Clear(); }

        public void Sort(Comparison<T> comparison) { lock (_lock) _list.Sort(comparison); }

        public T Find(Predicate<T> match) { lock (_lock) return _list.Find(match); }

        /// <summary>
        /// Takes the first item out of the list; false when the list is empty.
        /// </summary>
        public bool TryTake(out T item)
        {
            lock (_lock)
            {
                if (_list.Count == 0)
                {
                    item = default(T);
                    return false;
                }
                item = _list[0];
                _list.RemoveAt(0);
                return true;
            }
        }

        /// <summary>
        /// A copy of the items, safe to walk while others change the list.
        /// </summary>
        public List<T> SaveList() { lock (_lock) return new List<T>(_list); }

        /// <summary>
        /// Replaces all items by the given ones.
        /// </summary>
        public void Recreate(IEnumerable<T> items)
        {
            lock (_lock)
            {
                _list.Clear();
                _list.AddRange(items);
            }
        }

        public IEnumerator<T> GetEnumerator() { return SaveList().GetEnumerator(); }

        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }
}
