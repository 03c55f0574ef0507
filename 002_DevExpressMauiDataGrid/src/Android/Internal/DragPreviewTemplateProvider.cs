/*
 * Supplies the native drag-preview view for a row. RowDragPreviewTemplate picks a template from
 * the row's data, and that template is inflated with the same data.
 */
using Android.Content;
using Android.Views;
using DevExpress.Android.Grid.Providers;
using DevExpress.Maui.Core.Internal;
using Microsoft.Maui.Controls;
using AndroidView = Android.Views.View;
namespace DevExpress.Maui.DataGrid.Android.Internal {
	public class DragPreviewTemplateProvider : ViewProviderBase, IDragPreviewTemplateProvider {
		public DragPreviewTemplateProvider(Context context, DataGridView dataGridView) : base(context, dataGridView) {
		}
		public AndroidView GetDragPreview(Context context, int rowIndex) {
			var previewTemplate = dataGridView.RowDragPreviewTemplate.SelectTemplate(dataGridView.GetRowData(rowIndex), dataGridView);
			// If the selector returns no template, the preview view is null.
			return previewTemplate != null ? GetTemplatedView(previewTemplate, dataGridView.GetRowData(rowIndex)) : null;
		}
	}
}
