// Stand-in for EnhancedScroller's SmallList<T> (EnhancedUI): a growable list with the calls the project makes.
using System;

namespace EnhancedUI
{
    public class SmallList<T>
    {
        T[] items = new T[8];

        public int Count { get; private set; }

        public T this[int i]
        {
            get { Check(i); return items[i]; }
            set { Check(i); items[i] = value; }
        }

        public void Add(T item)
        {
            if (Count == items.Length) Array.Resize(ref items, items.Length * 2);
            items[Count++] = item;
        }

        /// <summary>Removes the first equal item; false when there is none.</summary>
        public bool Remove(T item)
        {
            int i = Array.IndexOf(items, item, 0, Count);
            if (i < 0) return false;
            Array.Copy(items, i + 1, items, i, Count - i - 1);
            items[--Count] = default(T);
            return true;
        }

        public void Clear()
        {
            Array.Clear(items, 0, Count);
            Count = 0;
        }

        void Check(int i)
        {
            if (i < 0 || i >= Count) throw new ArgumentOutOfRangeException("index", i, "SmallList has " + Count + " items");
        }
    }
}
