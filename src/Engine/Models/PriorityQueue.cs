using System.Collections;
using System.Collections.Generic;

namespace Engine.Models
{
    /// <summary>
    /// A queue kept in the order of its comparer; equal items keep the order they came in.
    /// </summary>
    public class PriorityQueue<T> : IEnumerable<T>
    {
        private readonly IComparer<T> _comparer;
        private readonly List<T> _list = new List<T>();

        public PriorityQueue(IComparer<T> comparer)
        {
            _comparer = comparer;
        }

        public int Count { get { return _list.Count; } }

        /// <summary>
        /// The items, first to dequeue first.
        /// </summary>
        public IList<T> List { get { return _list.AsReadOnly(); } }

        public void Enqueue(T item)
        {
            int index = _list.Count;
            while (index > 0 && _comparer.Compare(_list[index - 1], item) > 0)
                index--;
            _list.Insert(index, item);
        }

        public T Dequeue()
        {
            T item = _list[0];
            _list.RemoveAt(0);
            return item;
        }

        public bool Remove(T item)
        {
            return _list.Remove(item);
        }

        public IEnumerator<T> GetEnumerator()
        {
            return _list.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
