/*
 * Describes a change to a data collection: the kind of change, the new and old positions, and
 * optionally the NotifyCollectionChangedEventArgs it came from. Every property is set only by the
 * constructors. The first constructor leaves OriginalEvent null, and the last leaves both NewIndex
 * and OldIndex at their default of 0.
 */
using System;
using System.Collections.Specialized;

namespace DevExpress.Maui.Core.Internal {
    public class DataCollectionChangedEventArgs : EventArgs {
        public int NewIndex { get; private set; }
        public int OldIndex { get; private set; }
        public DataCollectionChangedType Action { get; private set; }
        public NotifyCollectionChangedEventArgs OriginalEvent { get; private set; }
        public DataCollectionChangedEventArgs(DataCollectionChangedType action, int newIndex, int oldIndex) {
            this.NewIndex = newIndex;
            this.OldIndex = oldIndex;
            this.Action = action;
        }
        public DataCollectionChangedEventArgs(DataCollectionChangedType action, int newIndex, int oldIndex, NotifyCollectionChangedEventArgs originalEvent) {
            this.NewIndex = newIndex;
            this.OldIndex = oldIndex;
            this.Action = action;
            this.OriginalEvent = originalEvent;
        }
        public DataCollectionChangedEventArgs(DataCollectionChangedType action, NotifyCollectionChangedEventArgs originalEvent) {
            this.Action = action;
            this.OriginalEvent = originalEvent;
        }
    }
}
