/*
 * Holds key/value pairs in a ConcurrentDictionary with a soft size limit, evicting some entries on
 * insert and disposing evicted or cleared values that implement IDisposable.
 */
using System;
using System.Collections.Concurrent;

namespace LanraVia
{
    public class ObjectCache<TKey, TValue> : ConcurrentDictionary<TKey, TValue>
    {
        private string _name;
        private int _maxItems;

        public ObjectCache(int maxitems = 1000, string name = "")
        {
            _name = name;
            _maxItems = maxitems;
        }

        /// <summary>A cache without a size limit.</summary>
        public ObjectCache() : this(int.MaxValue, "")
        {
        }

        public void Dispose()
        {
            foreach (var el in this.Values)
            {
                if (el is IDisposable)
                    ((IDisposable)el).Dispose();
            }

            this.Clear();
        }

        /// <summary>
        /// Removes the first _maxItems / 2 keys in enumeration order, not by age; keys already
        /// removed by another thread still count toward that number.
        /// </summary>
        private void MakeSpace()
        {
            int n = 0;
            foreach (var el in this)
            {
                if (this.TryRemove(el.Key, out TValue t))
                {
                    if (t is IDisposable)
                        ((IDisposable)t).Dispose();
                }
                n += 1;
                if (n == _maxItems / 2)
                    break;
            }
        }

        public bool AddItem(TKey key, TValue value)
        {
            // Count must exceed the limit, so with 1000 the cache holds 1001 entries before 500
            // are evicted.
            if (Count > _maxItems)
                MakeSpace();

            // Null values are refused; a key already present also returns false.
            if (value != null)
                return this.TryAdd(key, value);
            return false;
        }

        public bool RemoveItem(TKey key)
        {
            return this.TryRemove(key, out var _);
        }

        public TValue GetItem(TKey key)
        {
            if (this.TryGetValue(key, out var o))
                return o;
            return default(TValue);
        }
    }
}
