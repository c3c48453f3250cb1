using System.Collections.Generic;
using System.Linq;

namespace LanraVia.Geo.RTree
{
    /// <summary>
    /// In-memory index of items by their boxes: finds the items whose boxes overlap a query box.
    /// </summary>
    public class RTreeMemoryIndex<T>
    {
        private readonly List<KeyValuePair<BoxF2D, T>> _items = new List<KeyValuePair<BoxF2D, T>>();

        public int Count => _items.Count;

        public void Add(BoxF2D box, T item)
        {
            _items.Add(new KeyValuePair<BoxF2D, T>(box, item));
        }

        public IEnumerable<T> Get(BoxF2D box)
        {
            return _items.Where(i => i.Key.Overlaps(box)).Select(i => i.Value).ToList();
        }

        public IEnumerable<T> Query(BoxF2D box)
        {
            return Get(box);
        }
    }
}
