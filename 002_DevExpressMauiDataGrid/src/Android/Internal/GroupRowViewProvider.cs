/*
 * Builds and refreshes whole group-row views from the grid's GroupRowTemplate, using the row's
 * GroupRowData, read from the grid through IGridDataProvider, as the binding context.
 */
using Android.Content;
using Android.Runtime;
using Android.Views;
using DevExpress.Android.Grid.Providers;
using DevExpress.Maui.Core.Internal;
using DevExpress.Maui.Core.Native;
using DevExpress.Maui.DataGrid.Internal;
using Microsoft.Maui.Controls;
using View = Android.Views.View;
namespace DevExpress.Maui.DataGrid.Android.Internal {
	public class GroupRowViewProvider : ViewProviderBase, IGroupRowViewProvider {
		public GroupRowViewProvider(Context context, DataGridView dataGridView) : base(context, dataGridView) {
		}
		public View GetView(Context context, int rowIndex) {
			var data = GetBindingContext(rowIndex);
			var template = DataTemplateExtensions.SelectTemplate(dataGridView.GroupRowTemplate, data, dataGridView);
			// Unlike CanUpdate, a null selected template is still passed on to GetTemplatedView.
			return GetTemplatedView(template, data);
		}
		/// <summary>
		/// Names GroupText, the GroupRowData member, as the default template path for the base
		/// class.
		/// </summary>
		protected override string DefaultTemplatePath => "GroupText";
		public void UpdateView(Context context, View view, int rowIndex) {
			// The view must be a DXGridViewContainer. GroupText is the text accessor handed to
			// UpdateContentCore.
			var container = (DXGridViewContainer)view;
			UpdateContentCore(container, dataGridView.GroupRowTemplate, GetBindingContext(rowIndex), (bindingContext) => ((GroupRowData)bindingContext).GroupText, rowIndex);
		}
		public bool CanUpdate(int rowIndex) {
			var data = GetBindingContext(rowIndex);
			var template = DataTemplateExtensions.SelectTemplate(dataGridView.GroupRowTemplate, data, dataGridView);
			return template != null;
		}
		private object GetBindingContext(int rowIndex) {
			return ((IGridDataProvider)dataGridView).GetGroupRowData(rowIndex);
		}
	}
}
