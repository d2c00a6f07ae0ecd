// Stand-in for the Spine runtime (Spine): the list type whose backing array callers read directly.
using System.Collections;
using System.Collections.Generic;

namespace Spine
{
    /// <summary>
    /// A growable list that exposes its backing array: <see cref="Items"/> holds the elements in
    /// [0, <see cref="Count"/>).
    /// </summary>
    public class ExposedList<T> : IEnumerable<T>
    {
        public T[] Items = new T[4];
        public int Count;

        public void Add(T item)
        {
            EnsureCount(Count + 1);
            Items[Count - 1] = item;
        }

        /// <summary>Grows Count to at least <paramref name="count"/>, filling new places with default.</summary>
        internal void EnsureCount(int count)
        {
            if (count <= Count)
            {
                return;
            }

            if (count > Items.Length)
            {
                System.Array.Resize(ref Items, System.Math.Max(count, Items.Length * 2));
            }

            Count = count;
        }

        public IEnumerator<T> GetEnumerator()
        {
            for (int i = 0; i < Count; i++)
            {
                yield return Items[i];
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
