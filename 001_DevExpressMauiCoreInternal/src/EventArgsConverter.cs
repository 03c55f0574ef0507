/*
 * Translates change notifications from an IBindingList or an INotifyCollectionChanged source into
 * DataCollectionChangedEventArgs, which pair a change type with a NotifyCollectionChangedEventArgs
 * describing the same change. Both overloads are stateless and produce Reset for any kind of
 * change they do not list.
 */
using System.Collections.Specialized;
using System.ComponentModel;

namespace DevExpress.Maui.Core.Internal {
    public class EventArgsConverter {
        /// <summary>
        /// The binding list is read at NewIndex for item-level changes, so it must already reflect
        /// the change when this is called.
        /// </summary>
        public static DataCollectionChangedEventArgs Convert(ListChangedEventArgs e, IBindingList bindingList) {
            switch(e.ListChangedType) {
                case ListChangedType.ItemChanged:
                    // Only ItemChanged passes both indices to the result, and it is expressed as a
                    // Replace with a null old item.
                    return new DataCollectionChangedEventArgs(DataCollectionChangedType.ItemChanged, e.NewIndex, e.OldIndex,
                        new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Replace, bindingList[e.NewIndex], null, e.NewIndex));
                case ListChangedType.ItemAdded:
                    return new DataCollectionChangedEventArgs(DataCollectionChangedType.Add, 
                        new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, bindingList[e.NewIndex], e.NewIndex));
                case ListChangedType.ItemDeleted:
                    return new DataCollectionChangedEventArgs(DataCollectionChangedType.Remove, 
                        new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, new object(), e.NewIndex));
                case ListChangedType.ItemMoved:
                    return new DataCollectionChangedEventArgs(DataCollectionChangedType.Move, 
                        new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Move, bindingList[e.NewIndex], e.NewIndex, e.OldIndex));
                case ListChangedType.Reset:
                    return new DataCollectionChangedEventArgs(DataCollectionChangedType.Reset, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
                // Changes to the property descriptors alter the shape of the items rather than
                // their values, so they become StructureChanged with a Reset.
                case ListChangedType.PropertyDescriptorAdded:
                case ListChangedType.PropertyDescriptorDeleted:
                case ListChangedType.PropertyDescriptorChanged:
                    return new DataCollectionChangedEventArgs(DataCollectionChangedType.StructureChanged, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
                default:
                    return new DataCollectionChangedEventArgs(DataCollectionChangedType.Reset, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
            }
        }
        public static DataCollectionChangedEventArgs Convert(NotifyCollectionChangedEventArgs e) {
            // Each action maps to the type of the same name, and the original args are passed
            // through unchanged.
            switch(e.Action) {
                case NotifyCollectionChangedAction.Add:
                    return new DataCollectionChangedEventArgs(DataCollectionChangedType.Add, e);
                case NotifyCollectionChangedAction.Remove:
                    return new DataCollectionChangedEventArgs(DataCollectionChangedType.Remove, e);
                case NotifyCollectionChangedAction.Move:
                    return new DataCollectionChangedEventArgs(DataCollectionChangedType.Move, e);
                case NotifyCollectionChangedAction.Replace:
                    return new DataCollectionChangedEventArgs(DataCollectionChangedType.Replace, e);
                case NotifyCollectionChangedAction.Reset:
                    return new DataCollectionChangedEventArgs(DataCollectionChangedType.Reset, e);
                default:
                    return new DataCollectionChangedEventArgs(DataCollectionChangedType.Reset, e);
            }
        }
    }
}
