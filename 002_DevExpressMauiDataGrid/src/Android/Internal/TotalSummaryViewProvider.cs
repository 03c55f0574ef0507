/*
 * Builds total summary views for the grid's visible columns. A grid-level TotalSummaryTemplate,
 * when set, is used for every column; otherwise each column's own template is resolved against
 * that column's summary model.
 */
using Android.Content;
using Android.Views;
using DevExpress.Android.Grid.Providers;
using DevExpress.Maui.Core.Internal;

namespace DevExpress.Maui.DataGrid.Android.Internal {
	class TotalSummaryViewProvider : ViewProviderBase, ITotalSummaryViewProvider {
		public TotalSummaryViewProvider(Context context, DataGridView dataGridView) : base(context, dataGridView) {
		}
		public View GetTotalSummaryView(Context context, int columnIndex) {
			if(dataGridView.TotalSummaryTemplate != null)
				return GetTemplatedView(dataGridView.TotalSummaryTemplate, dataGridView.GetTotalSummaryModel(columnIndex));

			// columnIndex counts visible columns only.
			var column = dataGridView.VisibleColumns[columnIndex];
			var dataTemplate = column.TotalSummaryTemplate.SelectTemplate(dataGridView.GetTotalSummaryModel(columnIndex), dataGridView);
			return dataTemplate != null ? GetTemplatedView(dataTemplate, dataGridView.GetTotalSummaryModel(columnIndex)) : null;
		}
		/// <summary>
		/// Makes the same decision as GetTotalSummaryView without creating a view, so true means
		/// that a view will be returned rather than null.
		/// </summary>
		public bool CanGet(int columnIndex) {
			if(dataGridView.TotalSummaryTemplate != null)
				return true;

			var column = dataGridView.VisibleColumns[columnIndex];
			var dataTemplate = column.TotalSummaryTemplate.SelectTemplate(dataGridView.GetTotalSummaryModel(columnIndex), dataGridView);
			return dataTemplate != null;
		}
	}
}
