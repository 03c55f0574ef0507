/*
 * Supplies the native grid with a header view for a visible column, built from a MAUI data
 * template. The column's own HeaderContentTemplate takes precedence over the grid-wide
 * ColumnHeaderContentTemplate, and when template selection yields nothing, null is returned.
 */
using Android.Content;
using Android.Graphics.Drawables;
using Android.Views;
using Android.Widget;
using DevExpress.Android.Grid.Providers;
using DevExpress.Maui.Core.Internal;
using DevExpress.Maui.DataGrid.Internal;
using Microsoft.Maui.Controls;
using View = Android.Views.View;

namespace DevExpress.Maui.DataGrid.Android.Internal {
	public class ColumnHeaderViewProvider : ViewProviderBase, IColumnHeaderViewProvider {
		public ColumnHeaderViewProvider(Context context, DataGridView dataGridView) : base(context, dataGridView) {
		}
		public View GetColumnHeaderView(Context context, int columnIndex) {
			// columnIndex counts visible columns only, not every entry in DataGridView.Columns.
			var column = dataGridView.VisibleColumns[columnIndex];
			var headerItemTemplate = column.HeaderContentTemplate ?? dataGridView.ColumnHeaderContentTemplate;
			var template = DataTemplateExtensions.SelectTemplate(headerItemTemplate, column, dataGridView);
			return template == null ? null : GetTemplatedView(template, column);
		}
	}
}
