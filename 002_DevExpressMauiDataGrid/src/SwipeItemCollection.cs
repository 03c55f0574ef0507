/*
 * Observable list of swipe items. A caption lookup returns the first item with exactly that
 * caption, or null for a null or empty caption.
 */
using DevExpress.Maui.Core;
using DevExpress.Maui.Core.Internal;

namespace DevExpress.Maui.DataGrid {
    public class SwipeItemCollection : DXObservableCollection<SwipeItem> {
        internal SwipeItem GetSwipeItemByCaption(string caption) {
            if(string.IsNullOrEmpty(caption) || Count == 0) return null;
            foreach(SwipeItem swipeItem in this) {
                if(swipeItem.Caption == caption) return swipeItem;
            }
            return null;
        }
    }
}
