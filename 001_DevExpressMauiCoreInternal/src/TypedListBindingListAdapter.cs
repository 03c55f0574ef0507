/*
 * A BindingListAdapter over a list that also implements ITypedList, forwarding both ITypedList
 * calls to that list so item properties and list name come from the source.
 */
using System.ComponentModel;
using DevExpress.Data.Helpers;

namespace DevExpress.Maui.Core.Internal
{
    public class TypedListBindingListAdapter : BindingListAdapter, ITypedList {
        ITypedList TypedList { get { return (ITypedList)source; } }
        public TypedListBindingListAdapter(System.Collections.IList source, ItemPropertyNotificationMode itemPropertyNotificationMode = default(ItemPropertyNotificationMode))
            : base(source, itemPropertyNotificationMode) {
            // The check runs after the base constructor, so a source that is not an ITypedList
            // throws only once the base adapter is built.
            if(!(source is ITypedList))
                throw new System.ArgumentException("source");
        }
        PropertyDescriptorCollection ITypedList.GetItemProperties(PropertyDescriptor[] listAccessors) {
            return TypedList.GetItemProperties(listAccessors);
        }
        string ITypedList.GetListName(PropertyDescriptor[] listAccessors) {
            return TypedList.GetListName(listAccessors);
        }
    }
}
