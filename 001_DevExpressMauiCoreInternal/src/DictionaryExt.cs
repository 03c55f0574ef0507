/*
 * Extension methods that read, write and lazily fill a Dictionary, with an optional lock. Each
 * public overload without a threadSafe flag passes false to its threadSafe twin. When the flag is
 * true, the twin locks on the dictionary instance itself and calls a private Core helper;
 * otherwise it calls the same helper with no lock. The lock only excludes other callers that also
 * lock on that same dictionary object.
 */
using System;
using System.Collections.Generic;

namespace DevExpress.Maui.Core.Internal {
    internal static class DictionaryExt {
        public static TValue GetOrAdd<TKey, TValue>(this Dictionary<TKey, TValue> dictionary, TKey key, TValue newValue) {
            return dictionary.GetOrAdd(key, newValue, false);
        }
        /// <summary>
        /// The Get and Set overloads guard against a null dictionary, but this one does not: a null
        /// dictionary reaches lock or TryGetValue and throws.
        /// </summary>
        public static TValue GetOrAdd<TKey, TValue>(this Dictionary<TKey, TValue> dictionary, TKey key, TValue newValue, bool threadSafe) {
            if(threadSafe)
                lock(dictionary)
                    return GetOrAddCore(dictionary, key, newValue);
            else
                return GetOrAddCore(dictionary, key, newValue);
        }
        public static TValue GetOrAdd<TKey, TValue>(this Dictionary<TKey, TValue> dictionary, TKey key, Func<TValue> newValueDelegate) {
            return dictionary.GetOrAdd(key, newValueDelegate, false);
        }
        /// <summary>
        /// The delegate runs only on a miss. With threadSafe it runs inside the lock, so concurrent
        /// locked callers cannot both create a value for one key.
        /// </summary>
        public static TValue GetOrAdd<TKey, TValue>(this Dictionary<TKey, TValue> dictionary, TKey key, Func<TValue> newValueDelegate, bool threadSafe) {
            if(threadSafe)
                lock(dictionary)
                    return GetOrAddCore(dictionary, key, newValueDelegate);
            else
                return GetOrAddCore(dictionary, key, newValueDelegate);
        }
        public static TValue Get<TKey, TValue>(this Dictionary<TKey, TValue> dictionary, TKey key) {
            return dictionary.Get(key, false);
        }
        /// <summary>
        /// A null dictionary or null key yields default(TValue) with no lookup. For value-type keys
        /// the null test is never true. A missing key also yields default, so a stored default
        /// value cannot be told apart from an absent key.
        /// </summary>
        public static TValue Get<TKey, TValue>(this Dictionary<TKey, TValue> dictionary, TKey key, bool threadSafe) {
            if(dictionary == null || key == null)
                return default(TValue);
            if(threadSafe)
                lock(dictionary)
                    return GetCore(dictionary, key);
            else
                return GetCore(dictionary, key);
        }
        public static TValue Get<TKey, TValue>(this Dictionary<TKey, TValue> dictionary, TKey key, TValue fallbackValue) {
            return dictionary.Get(key, fallbackValue, false);
        }
        public static TValue Get<TKey, TValue>(this Dictionary<TKey, TValue> dictionary, TKey key, TValue fallbackValue, bool threadSafe) {
            if(dictionary == null || key == null)
                return fallbackValue;
            if(threadSafe)
                lock(dictionary)
                    return GetFallbackCore(dictionary, key, fallbackValue);
            else
                return GetFallbackCore(dictionary, key, fallbackValue);
        }
        public static TValue Get<TKey, TValue>(this Dictionary<TKey, TValue> dictionary, TKey key, Func<TValue> getFallbackValueDelegate) {
            return dictionary.Get(key, getFallbackValueDelegate, false);
        }
        /// <summary>
        /// The delegate is called for a null dictionary or key as well as on a miss, and not on a
        /// hit. In the null path it runs outside any lock.
        /// </summary>
        public static TValue Get<TKey, TValue>(this Dictionary<TKey, TValue> dictionary, TKey key, Func<TValue> getFallbackValueDelegate, bool threadSafe) {
            if(dictionary == null || key == null)
                return getFallbackValueDelegate();
            if(threadSafe)
                lock(dictionary)
                    return GetFallbackCore(dictionary, key, getFallbackValueDelegate);
            else
                return GetFallbackCore(dictionary, key, getFallbackValueDelegate);
        }
        public static void Set<TKey, TValue>(this Dictionary<TKey, TValue> dictionary, TKey key, TValue value) {
            dictionary.Set(key, value, false);
        }
        /// <summary>
        /// A null dictionary makes this a silent no-op. A null key is not checked here, and the
        /// indexer throws for it.
        /// </summary>
        public static void Set<TKey, TValue>(this Dictionary<TKey, TValue> dictionary, TKey key, TValue value, bool threadSafe) {
            if(dictionary == null)
                return;
            if(threadSafe)
                lock(dictionary)
                    SetCore(dictionary, key, value);
            else
                SetCore(dictionary, key, value);
        }
        /// <summary>
        /// Example: on an empty dictionary, GetOrAdd("a", 5) stores 5 and returns 5. A later
        /// GetOrAdd("a", 7) returns 5 and leaves the entry unchanged.
        /// </summary>
        static TValue GetOrAddCore<TKey, TValue>(Dictionary<TKey, TValue> dictionary, TKey key, TValue notFoundValue) {
            TValue value;
            if(!dictionary.TryGetValue(key, out value)) {
                // The indexer is used rather than Add, although TryGetValue has just reported the
                // key absent.
                dictionary[key] = notFoundValue;
                value = notFoundValue;
            }
            return value;
        }
        static TValue GetOrAddCore<TKey, TValue>(Dictionary<TKey, TValue> dictionary, TKey key, Func<TValue> notFoundValueDelegate) {
            TValue value;
            if(!dictionary.TryGetValue(key, out value)) {
                var notFoundValue = notFoundValueDelegate();
                dictionary[key] = notFoundValue;
                value = notFoundValue;
            }
            return value;
        }
        /// <summary>
        /// Marked as an extension but private, so it is only reached through the public Get
        /// overloads after their null checks.
        /// </summary>
        static TValue GetCore<TKey, TValue>(this Dictionary<TKey, TValue> dictionary, TKey key) {
            TValue value;
            if(!dictionary.TryGetValue(key, out value))
                value = default(TValue);
            return value;
        }
        static TValue GetFallbackCore<TKey, TValue>(this Dictionary<TKey, TValue> dictionary, TKey key, TValue fallbackValue) {
            TValue value;
            if(!dictionary.TryGetValue(key, out value))
                value = fallbackValue;
            return value;
        }
        static TValue GetFallbackCore<TKey, TValue>(this Dictionary<TKey, TValue> dictionary, TKey key, Func<TValue> getFallbackValueDelegate) {
            TValue value;
            if(!dictionary.TryGetValue(key, out value))
                value = getFallbackValueDelegate();
            return value;
        }
        /// <summary>
        /// Overwrites any existing entry rather than throwing on a duplicate key, unlike
        /// Dictionary.Add.
        /// </summary>
        static void SetCore<TKey, TValue>(this Dictionary<TKey, TValue> dictionary, TKey key, TValue value) {
            dictionary[key] = value;
        }
    }
}
