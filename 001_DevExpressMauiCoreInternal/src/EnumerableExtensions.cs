using System;
using System.Collections.Generic;

namespace DevExpress.Maui.Core.Internal {
    public static class EnumerableExtensions {
        public static IEnumerable<T> Yield<T>(this T item) {
            yield return item;
        }
        /// <summary>
        /// Every item followed by its descendants, depth first.
        /// </summary>
        public static IEnumerable<T> Flatten<T>(this IEnumerable<T> items, Func<T, IEnumerable<T>> getChildren) {
            foreach(T item in items) {
                yield return item;
                foreach(T child in getChildren(item).Flatten(getChildren))
                    yield return child;
            }
        }
        /// <summary>
        /// The seed, then each next item in turn, until one meets the stop condition (that one is
        /// not yielded).
        /// </summary>
        public static IEnumerable<T> Unfold<T>(this T seed, Func<T, T> next, Func<T, bool> stop) {
            for(T item = seed; !stop(item); item = next(item))
                yield return item;
        }
    }
}
