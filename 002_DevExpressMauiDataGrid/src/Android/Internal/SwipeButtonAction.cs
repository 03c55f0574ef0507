/*
 * Acts as the native tap callback for a swipe button. It forwards the tapped row index to the
 * swipe item's ExecuteDelegate and does nothing when no delegate is set.
 */
using System;
using Android.Graphics.Drawables;
using DevExpress.Android.Grid.Providers;

namespace DevExpress.Maui.DataGrid.Android.Internal {
	public class SwipeButtonAction : Java.Lang.Object, ISwipeButtonAction {
		SwipeItem swipeItem;

		public SwipeButtonAction(SwipeItem swipeItem) {
			this.swipeItem = swipeItem;
		}
		public void OnTap(int rowIndex) {
			swipeItem.ExecuteDelegate?.Invoke(rowIndex);
		}
	}
}
