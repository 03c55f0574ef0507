/*
 * Supplies Android views for a template column that has no native fallback. Each cell view is a
 * DXGridViewContainer built from the display template, or from the filter template for negative
 * row indexes. UpdateContent rebinds the container to fresh CellData for the row and field, and
 * appearance updates are ignored.
 */
using Android.Content;
using Android.Views;
using DevExpress.Android.Grid.Models.Appearance;
using DevExpress.Android.Grid.Models.Columns;
using DevExpress.Android.Grid.Providers;
using DevExpress.Maui.Core.Internal;
using DevExpress.Maui.DataGrid.Internal;
using Microsoft.Maui.Controls;

namespace DevExpress.Maui.DataGrid.Android.Internal {
	public class TemplateViewProvider : ViewProviderBase, IViewProvider {
		readonly TemplateColumn gridColumn;
		DataTemplate ViewTemplate => gridColumn.DisplayTemplate;
		DataTemplate FilterTemplate => gridColumn.FilterDisplayTemplate ?? gridColumn.DisplayTemplate;
		public TemplateViewProvider(Context context, DataGridView gridView, TemplateColumn gridColumn) : base(context, gridView) {
			this.gridColumn = gridColumn;
		}

		public View RequestView(Context context, int rowIndex) {
			return GetContainer(GetActualTemplate(rowIndex), GetBindingContext(rowIndex, gridColumn.FieldName, null));
		}


		public void UpdateContent(View view, IDataProvider dataProvider, string fieldName, int rowIndex) {
			// The view must be a DXGridViewContainer as made by RequestView; when the template
			// selects nothing, the cell's value is shown as text.
			UpdateContentCore((DXGridViewContainer)view, GetActualTemplate(rowIndex), GetBindingContext(rowIndex, fieldName, null), (bindingContext) => ((CellData)bindingContext).Value?.ToString(), rowIndex);
		}
		public void UpdateAppearance(View view, GridColumnModel gridColumnModel, AppearanceBase customAppearance, int rowIndex) {
		}
		DataTemplate GetActualTemplate(int rowIndex) => rowIndex >= 0 ? ViewTemplate : FilterTemplate;
	}
}
