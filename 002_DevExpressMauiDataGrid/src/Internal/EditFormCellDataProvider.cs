/*
 * Adapts the edit form's EditRowViewModel to ICellDataProvider: reads, writes and error lookups
 * all go to the row being edited, by field name, and visibleIndex is ignored.
 */
using DevExpress.Maui.Core.Internal;
using DevExpress.Maui.DataGrid.Internal;

namespace DevExpress.Maui.DataGrid.Internal {
	class EditFormCellDataProvider : ICellDataProvider {
		EditRowViewModel viewModel;
		public EditFormCellDataProvider(EditRowViewModel viewModel) {
			this.viewModel = viewModel;
		}
		object ICellDataProvider.GetValue(string fieldName, int visibleIndex) {
			return viewModel.Values[fieldName];
		}
		string ICellDataProvider.SetValue(string fieldName, int visibleIndex, object value) {
			return viewModel.SetValue(fieldName, value);
		}
		string ICellDataProvider.GetError(string fieldName, int visibleIndex) {
			return viewModel.GetError(fieldName);
		}
	}
}
