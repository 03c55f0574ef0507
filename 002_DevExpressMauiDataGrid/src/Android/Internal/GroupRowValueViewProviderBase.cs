/*
 * Holds the shared logic for group-row views driven by a data template that each subclass supplies
 * through GetDataTemplate. For a row index, the row's GroupRowData is fetched from the grid and
 * the template is resolved against it. The result decides whether a templated view can be produced
 * (CanUpdate), builds one (GetView) or refreshes an existing container (UpdateView).
 */
using Android.Content;
using Android.Text;
using Android.Views;
using DevExpress.Android.Grid.Providers;
using DevExpress.Maui.Core.Internal;
using DevExpress.Maui.DataGrid.Internal;
using Microsoft.Maui.Controls;
using View = Android.Views.View;
namespace DevExpress.Maui.DataGrid.Android.Internal {
	public abstract class GroupRowValueViewProviderBase : ViewProviderBase, IGroupRowValueViewProvider {
		protected abstract DataTemplate GetDataTemplate();
		protected GroupRowValueViewProviderBase(Context context, DataGridView dataGridView) : base(context, dataGridView) {
		}
		public bool CanUpdate(int rowIndex) {
			var data = GetBindingContext(rowIndex);
			var template = DataTemplateExtensions.SelectTemplate(GetDataTemplate(), data, dataGridView);
			return template != null;
		}
		public View GetView(Context context, int rowIndex) {
			var data = GetBindingContext(rowIndex);
			var template = DataTemplateExtensions.SelectTemplate(GetDataTemplate(), data, dataGridView);
			return template == null ? null : GetTemplatedView(template, data);
		}
		public void UpdateView(Context context, View view, int rowIndex) {
			// The view must be a DXGridViewContainer. GroupText is the text accessor handed to
			// UpdateContentCore.
			var container = (DXGridViewContainer)view;
			UpdateContentCore(container, GetDataTemplate(), GetBindingContext(rowIndex), (bindingContext) => ((GroupRowData)bindingContext).GroupText, rowIndex);
		}
		private object GetBindingContext(int rowIndex) {
			return((IGridDataProvider)dataGridView).GetGroupRowData(rowIndex);
		}
	}
}
