/*
 * Edits a cell with the column's own MAUI editor, which is parented to the grid and wrapped in a
 * native container. Data rows and the auto filter row keep separate editors, chosen by converting
 * the visible index to a row handle. Opening, submitting and refreshing therefore reach the editor
 * made for that kind of row. Values are written through the cell data provider, while the auto
 * filter editor is filled from the column's AutoFilterValue.
 */
using Android.Content;
using Android.Views;
using DevExpress.Android.Grid;
using DevExpress.Android.Grid.Models.Appearance;
using DevExpress.Android.Grid.Providers;
using DevExpress.Maui.DataGrid.Internal;
using DevExpress.Maui.Editors;
using Java.Lang;
using Microsoft.Maui.Controls;
using AndroidView = Android.Views.View;



namespace DevExpress.Maui.DataGrid.Android.Internal {

	public class XamarinEditViewProvider : ViewProviderBase, IEditViewProvider {

		const int AutoFilterRowHandle = -2147483647;

		GridColumn gridColumn;
		ICellDataProvider cellDataProvider;

		/// <summary>
		/// Only the latest editor of each kind is kept, and a new GetEditableView call for that
		/// kind replaces it.
		/// </summary>
		VisualElement editor = null;
		VisualElement autoFilterEditor = null;


		public XamarinEditViewProvider(Context context, DataGridView dataGridView, GridColumn gridColumn, ICellDataProvider cellDataProvider) : base(context, dataGridView) {
			this.gridColumn = gridColumn;
			this.cellDataProvider = cellDataProvider;
		}


		/// <summary>
		/// Only text columns report padding inside the editor.
		/// </summary>
		public bool IsPaddingInEditor { get => gridColumn is TextColumnBase; }


		public AndroidView GetEditableView(Context context, int rowIndex) {
			var rowHandle = dataGridView.GetRowHandleByVisibleIndex(rowIndex);
			var element = gridColumn.CreateEditor(rowHandle);
			element.Parent = dataGridView;

			if(rowHandle == AutoFilterRowHandle) {
				autoFilterEditor = element;
			}
			else {
				editor = element;
			}
			return new DXGridViewContainer(this.context, element, null);
		}

		public void Open(bool isTapInCell, int rowIndex) {
			CheckEdit checkEdit;

			var actualEditor = GetActualEditor(rowIndex);
			gridColumn.OnOpenEditableView(actualEditor);
			// A tap that opens a CheckEdit also toggles it. With indeterminate input allowed, null
			// becomes false, false becomes true and true becomes null. Otherwise true becomes
			// false, and false or null becomes true.
			if(isTapInCell && (checkEdit = actualEditor as CheckEdit) != null) {
				if(checkEdit.AllowIndeterminateInput) {
					var value = checkEdit.IsChecked;
					checkEdit.IsChecked = value == null ? false : value == true ? null : true;
				} else
					checkEdit.IsChecked = checkEdit.IsChecked != true;
			}
		}

		public void SetRequestUpdateRunnable(IRunnable requestUpdateRunnable, int rowIndex) {
			// Replaces any earlier action and ignores rowIndex, so the column's value changes run
			// whichever runnable was passed last.
			gridColumn.ValueChangedAction = () => {
				requestUpdateRunnable?.Run();
			};
		}

		public string SubmitEditValue(AndroidView editableView, int rowIndex) {
			var value = gridColumn.GetEditValue(GetActualEditor(rowIndex));
			return cellDataProvider.SetValue(gridColumn.FieldName, rowIndex, value);
		}

		public void UpdateAppearance(AppearanceBase appearance, int rowIndex) {
			//do nothing
		}

		public void UpdateAppearance(int rowIndex) {
			//do nothing
		}

		public void UpdateContent(int rowIndex) {
			var rowHandle = dataGridView.GetRowHandleByVisibleIndex(rowIndex);
			object value;
			if(rowHandle == AutoFilterRowHandle) {
				value = gridColumn.AutoFilterValue;
				gridColumn.UpdateEditableViewContent(autoFilterEditor, value);
			}else {
				value = cellDataProvider.GetValue(gridColumn.FieldName, rowIndex);
				gridColumn.UpdateEditableViewContent(editor, value);
			}
		}

		/// <summary>
		/// Converts the visible index to a row handle first, as GetEditableView and UpdateContent do.
		/// </summary>
		VisualElement GetActualEditor(int rowIndex) {
			return dataGridView.GetRowHandleByVisibleIndex(rowIndex) == AutoFilterRowHandle ? autoFilterEditor : editor;
		}
	}
}
