/*
 * Adds binary search, range insertion and range removal to any IList<T>, using List<T>'s own
 * methods when the list is one and element-by-element loops otherwise.
 */
namespace DevExpress.Maui.Core.Internal {
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public static class IListExtensions {
        public static int BinarySearch<T>(this IList<T> list, T item) {
            return BinarySearch<T>(list, 0, list.Count, item, Comparer<T>.Default);
        }

        public static int BinarySearch<T>(this IList<T> list, int index, int count, T item, IComparer<T> comparer)
        {
            if (comparer == null)
                comparer = Comparer<T>.Default;
            return BinarySearchCore<T>(list, index, count, item, comparer);
        }

        /// <summary>
        /// Searches the sorted slice [index, index + count) and returns the match or the complement
        /// of the insertion point: for [1, 3, 5] and 4, lo ends at 2 and the result is ~2 = -3.
        /// Halving hi - lo keeps the midpoint from overflowing.
        /// </summary>
        static int BinarySearchCore<T>(IList<T> list, int index, int count, T item, IComparer<T> comparer) {
            int lo = index;
            int hi = lo + count - 1;
            while(lo <= hi) {
                int middle = lo + ((hi - lo) >> 1);
                int comparison = comparer.Compare(item, list[middle]);
                if(comparison == 0) return middle;
                if(comparison > 0) lo = middle + 1; else hi = middle - 1;
            }
            return ~lo;
        }

        /// <summary>
        /// In the fallback path, index advances after each insert so the items keep their order.
        /// </summary>
        public static void InsertRange<T>(this IList<T> list, int index, IEnumerable<T> items) {
            List<T> inner = list as List<T>;
            if(inner != null) inner.InsertRange(index, items);
            else foreach(T item in items) list.Insert(index++, item);
        }

        public static void RemoveRange<T>(this IList<T> list, int index, int count) {
            List<T> inner = list as List<T>;
            if(inner != null) inner.RemoveRange(index, count);
            else {
                // Removing at the same index count times works because each removal shifts the
                // next item down into that slot.
                for(int i = 0; i < count; i++)
                    list.RemoveAt(index);
            }
        }
    }
}
