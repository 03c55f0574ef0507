/*
 * Observable wrapper that pairs a swipe item with the row data item it acts on, plus a flag for
 * whether the default action is active.
 */
using DevExpress.Maui.DataGrid.Internal;

namespace DevExpress.Maui.DataGrid {
    public class SwipeItemData : NotificationObject {
        object item;
        SwipeItem swipeItem;
        bool isDefaultActionActive;

        public object Item { get { return item; } set {
                if(item == value) return;
                item = value;
                OnPropertyChanged(nameof(Item));
            }
        }
        public SwipeItem SwipeItem { get { return swipeItem; } set {
                if(swipeItem == value) return;
                swipeItem = value;
                OnPropertyChanged(nameof(SwipeItem));
            }
        }
        public bool IsDefaultActionActive { get { return isDefaultActionActive; } set {
                if(isDefaultActionActive == value) return;
                isDefaultActionActive = value;
                OnPropertyChanged(nameof(IsDefaultActionActive));
            }
        }

        /// <summary>
        /// Values are set through the properties, so each raises a change notification;
        /// IsDefaultActionActive starts false.
        /// </summary>
        public SwipeItemData(SwipeItem swipeItem, object item) {
            this.Item = item;
            this.SwipeItem = swipeItem;
        }
    }
}
