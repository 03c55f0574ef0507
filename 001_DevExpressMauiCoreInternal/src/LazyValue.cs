/*
 * Defers creating a reference-type value until Value is first read, then caches it; a null result
 * also counts as loaded, so the loader runs only once.
 */
using System;

namespace DevExpress.Maui.Core.Internal {
    public class LazyValue<T> where T : class {
        T value;
        bool loaded;
        Func<T> loader;
        public bool Loaded {
            get { return loaded; }
        }
        public LazyValue(Func<T> loader) {
            value = null;
            loaded = false;
            this.loader = loader;
        }
        public T Value {
            get {
                if(!loaded) {
                    value = loader();
                    loaded = true;
                }
                return value;
            }
        }
    }
}
