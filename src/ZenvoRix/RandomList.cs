using System.Collections.Generic;

namespace ZenvoRix
{
    /// <summary>
    /// Hands out the items of a list in random order: every item comes once before any comes
    /// again, and the same item never comes twice in a row (with two or more items).
    /// </summary>
    public class RandomList<T>
    {
        private readonly List<T> _items;
        private readonly List<T> _remaining = new List<T>();
        private bool _hasLast;
        private T _last;

        public RandomList(List<T> list)
        {
            _items = new List<T>(list);
        }

        public T GetAny()
        {
            if (_items.Count == 0)
            {
                return default(T);
            }
            if (_remaining.Count == 0)
            {
                _remaining.AddRange(_items);
            }

            int index = UnityEngine.Random.Range(0, _remaining.Count);
            if (_hasLast && _remaining.Count > 1 && EqualityComparer<T>.Default.Equals(_remaining[index], _last))
            {
                // Takes the next one instead, so a refilled round does not start with the last item.
                index = (index + 1) % _remaining.Count;
            }

            T item = _remaining[index];
            _remaining.RemoveAt(index);
            _last = item;
            _hasLast = true;
            return item;
        }
    }
}
