/*
 * Resolves a template for an item: a DataTemplateSelector picks one for the item and container,
 * and any other template comes back unchanged.
 */
using Microsoft.Maui;
using Microsoft.Maui.Controls;

namespace DevExpress.Maui.Core.Internal{
    public static class DataTemplateExtensions{
        public static DataTemplate SelectTemplate(this DataTemplate x, object item, BindableObject container){
            if(x is DataTemplateSelector selector)
                return selector.SelectTemplate(item, container);
            return x;
        }
    }
}
