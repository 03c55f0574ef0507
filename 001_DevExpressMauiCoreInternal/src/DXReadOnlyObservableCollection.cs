/*
 * Republishes the CollectionChanged and PropertyChanged events, which ReadOnlyObservableCollection
 * keeps protected, as public events that forward each add and remove to the base, so callers can
 * subscribe without casting to an interface.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Collections.Specialized;

namespace DevExpress.Maui.Core.Internal {
    public class DXReadOnlyObservableCollection<T> : ReadOnlyObservableCollection<T> {
        public DXReadOnlyObservableCollection(ObservableCollection <T> list) : base(list) { }
        public new event NotifyCollectionChangedEventHandler CollectionChanged {
            add { base.CollectionChanged += value; }
            remove { base.CollectionChanged -= value; }
        }

        public new event PropertyChangedEventHandler PropertyChanged {
            add { base.PropertyChanged += value; }
            remove { base.PropertyChanged -= value; }
        }
    }
}
