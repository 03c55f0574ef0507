/*
 * Builds the templated view of one swipe button for a given row. The template is fixed at
 * construction, while the binding data is fetched per row from the grid as a SwipeItemData. When
 * template selection yields nothing, null is returned.
 */
using Android.Content;
using Android.Graphics.Drawables;
using Android.Views;
using Android.Widget;
using DevExpress.Android.Grid.Providers;
using DevExpress.Maui.Core.Internal;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using View = Android.Views.View;

namespace DevExpress.Maui.DataGrid.Android.Internal { 
	public class SwipeItemViewProvider : ViewProviderBase, ISwipeButtonViewProvider {
		readonly SwipeItem swipeItem;
		readonly DataTemplate swipeItemTemplate;
		public SwipeItemViewProvider(Context context, DataGridView dataGridView, SwipeItem swipeItem, DataTemplate swipeItemTemplate) : base(context, dataGridView) {
			this.swipeItem = swipeItem;
			this.swipeItemTemplate = swipeItemTemplate;
		}
		public View GetView(Context context, int rowIndex) {
			SwipeItemData data = dataGridView.GetSwipeItemModel(rowIndex, swipeItem);
			var template = DataTemplateExtensions.SelectTemplate(swipeItemTemplate, data, dataGridView);
			return template == null ? null : GetTemplatedView(template, data);
		}
	}
}
