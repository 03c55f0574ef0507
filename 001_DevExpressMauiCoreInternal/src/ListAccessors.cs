/*
 * Gives CollectionWrapper indexed access, a count and IndexOf over sources with different
 * capabilities. NullAccessor represents an absent collection and reports zero items. BaseAccessor
 * answers everything by walking the enumerator from the start on each call. CollectionAccessor
 * takes Count from ICollection, and ListAccessor delegates all three members to IList.
 */
using System;
using System.Collections;

namespace DevExpress.Maui.Core.Internal {
    class NullAccessor : IListAccessor {
        /// <summary>
        /// Created lazily on first access and shared afterwards.
        /// </summary>
        static NullAccessor instance;
        public static NullAccessor Instance { 
            get {
                if(instance == null) {
                    instance = new NullAccessor();
                }
                return instance;
            } 
        }
        NullAccessor() { }

        public object this[int index] {
            get { return null; }
        }
        public int Count {
            get { return 0; }
        }

        public int IndexOf(object value) {
            return -1;
        }
    }
    class BaseAccessor<T> : IListAccessor where T : IEnumerable {
        protected T source;
        
        public virtual object this[int index] {
            get {
                var e = source.GetEnumerator();
                bool moved;
                // Example: index 2 on [a, b, c] advances three times and stops on c; index 3 runs
                // past the end and gives null.
                while((moved = e.MoveNext()) && index > 0) {
                    --index;
                }
                if(!moved || index != 0) {
                    return null;
                }
                return e.Current;
            }
        }

        public virtual int Count {
            get {
                // Walks the whole source on every call; checked makes a count past int.MaxValue
                // throw OverflowException instead of wrapping to a negative number.
                int result = 0;
                var e = source.GetEnumerator();
                while(e.MoveNext()) checked { ++result; }
                return result;
            }
        }

        public BaseAccessor(T collection) {
            if(collection == null) throw new ArgumentNullException("collection");
            source = collection;
        }

        public virtual int IndexOf(object value) {
            int index = 0;
            var e = source.GetEnumerator();
            try {
                while(e.MoveNext()) {
                    var item = e.Current;
                    // Matches with object.Equals, so a null value finds the first null item; the
                    // finally block disposes the enumerator even on an early return.
                    if(object.Equals(item, value)) return index;
                    ++index;
                }                
            } finally {
                var disposable = e as IDisposable;
                if(disposable != null) disposable.Dispose();
            }

            return -1;
        }
    }

    class DefaultAccessor : BaseAccessor<IEnumerable> {
        public DefaultAccessor(IEnumerable enumerable) : base(enumerable) { }
    }

    class CollectionAccessor : BaseAccessor<ICollection> {
        public override int Count {
            get { return source.Count; }
        }
        public CollectionAccessor(ICollection collection) : base(collection) { }
    }

    class ListAccessor : BaseAccessor<IList> {
        public override int Count {
            get { return source.Count; }
        }
        /// <summary>
        /// Uses the list indexer directly, so an out-of-range index follows the list's own rule
        /// rather than the base walk's null result.
        /// </summary>
        public override object this[int index] {
            get { return source[index]; }
        }
        public ListAccessor(IList list) : base(list) { }

        public override int IndexOf(object value) {
            return source.IndexOf(value);
        }
    }
}
