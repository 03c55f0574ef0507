/*
 * Creates a data form editor item that fits a grid column's type, for the row given by rowHandle.
 * CreateDataFormItem clears result, lets the column dispatch through Accept to the Visit overload
 * for its type, and then sets the caption and field name on the item that overload stored. Combo
 * box and picker columns register their values with the shared DataFormComboBoxDataProvider by
 * field name, while image and template columns read row data from the DataGridView. Because result
 * is one shared field, one instance builds one item at a time.
 */
using DevExpress.Maui.Core.Internal;
using DevExpress.Maui.DataForm;
using DevExpress.Maui.Editors;
using Microsoft.Maui.Controls;
using System;

namespace DevExpress.Maui.DataGrid.Internal {
	class DataFormItemFactory : IGridColumnVisitor {
		DataFormItem result;
		int rowHandle;
		DataFormComboBoxDataProvider dataFormComboBoxDataProvider;
		DataGridView dataGridView;

		public DataFormItemFactory(DataFormComboBoxDataProvider dataFormComboBoxDataProvider, int rowHandle, DataGridView dataGridView) {
			this.rowHandle = rowHandle;
			this.dataFormComboBoxDataProvider = dataFormComboBoxDataProvider;
			this.dataGridView = dataGridView;
		}

		public DataFormItem CreateDataFormItem(GridColumn column) {
			result = null;
			column.Accept(this);

			// If no Visit overload set result, null is returned and no caption is set.
			if(result != null) {
				// EditFormCaption is used when it is not empty; a null or "" caption falls back to
				// ActualCaption.
				result.LabelText = string.IsNullOrEmpty(column.EditFormCaption) ? column.ActualCaption : column.EditFormCaption;
				result.FieldName = column.FieldName;
			}
			return result;
		}

		#region IGridColumnVisitor
		void IGridColumnVisitor.Visit(AutoCompleteColumn column) {
			var autoCompleteItem = new DataFormAutoCompleteItem() {
				DisplayMember = column.DisplayMember,
				NoResultsFoundText = column.NoResultsFoundText,
				LoadingProgressMode = column.LoadingProgressMode,
				ItemsSourceProvider = column.ItemsSourceProvider,
				SubmitIconVisibility = column.SubmitIconVisibility,
				IsReadOnly = column.IsReadOnly
			};
			AutoCompleteEdit autoCompleteEdit = (AutoCompleteEdit)autoCompleteItem.InnerEditor;
			// Typing in the form's editor is reported through the column's own text-changed event,
			// together with the change reason.
			autoCompleteEdit.TextChanged += (s, e) => { column.RaiseTextChanged(autoCompleteEdit, e.Reason); };
			result = autoCompleteItem;
		}
		void IGridColumnVisitor.Visit(CheckBoxColumn column) {
			result = new DataFormCheckBoxItem() {
				AllowIndeterminateInput = column.AllowIndeterminateInput
			};
		}
		void IGridColumnVisitor.Visit(ComboBoxColumn column) {
			result = new DataFormComboBoxItem() {
				IsReadOnly = column.IsReadOnly,
				DisplayMember = column.DisplayMember,
				ValueMember = column.ValueMember
			};
			// The combo box item gets its list from the provider, keyed by field name, rather than
			// from the item itself.
			dataFormComboBoxDataProvider.SetSource(column.FieldName, column.ActualValues);
		}
		void IGridColumnVisitor.Visit(DateColumn column) {
			var dateItem = new DataFormDateItem() {
				IsReadOnly = column.IsReadOnly,
				UseNativePicker = column.UseNativePicker,
				PickerActiveViewType = column.PickerActiveViewType,
				PickerDisplayDate = column.PickerDisplayDate,
				PickerFirstDayOfWeek = column.PickerFirstDayOfWeek,
				PickerShowTrailingDays = column.PickerShowTrailingDays,
			};
			// The column's picker appearance and disabled-date handlers also serve the form's date
			// picker.
			dateItem.PickerCustomDayCellAppearance += column.OnPickerCustomDayCellAppearance;
			dateItem.PickerCustomDayOfWeekCellAppearance += column.OnPickerCustomDayOfWeekCellAppearance;
			dateItem.PickerCustomMonthCellAppearance += column.OnPickerCustomMonthCellAppearance;
			dateItem.PickerCustomYearCellAppearance += column.OnPickerCustomYearCellAppearance;
			dateItem.PickerDisableDate += column.OnPickerDisableDate;
			result = dateItem;
		}

		void IGridColumnVisitor.Visit(ImageColumn column) {
			// The image is read from the cell value once; a value that is not an ImageSource shows
			// no image.
			result = new DataFormCustomItem() {
				EditorView = new Image { Source = dataGridView.GetCellValue(rowHandle, column.FieldName) as ImageSource }
			};
		}
		void IGridColumnVisitor.Visit(NumberColumn column) {
			result = new DataFormNumericItem() {
				IsReadOnly = column.IsReadOnly
			};
		}
		void IGridColumnVisitor.Visit(PickerColumn column) {
			result = new DataFormComboBoxItem() {
				IsReadOnly = column.IsReadOnly,
				DisplayMember = column.DisplayMember,
				ValueMember = column.ValueMember,
			};
			dataFormComboBoxDataProvider.SetSource(column.FieldName, column.ActualValues);
		}
		void IGridColumnVisitor.Visit(TemplateColumn column) {
			// A fresh CellData is built for this row rather than taken from the grid's cells; its
			// value starts as unchanged.
			CellData cellData = GetCellData(column.FieldName);

			DataTemplate dataTemplate = column.EditTemplate.SelectTemplate(cellData, dataGridView);
			if(dataTemplate != null) {
				View content = dataTemplate.CreateContent() as View;
				content.BindingContext = cellData;
				var item = new DataFormCustomItem() { EditorView = content };
				// A two-way binding on CellData.Value carries the editor's value into the form
				// item and back.
				item.SetBinding(DataFormCustomItem.EditorValueProperty, new Binding("Value", BindingMode.TwoWay, source: cellData));
				result = item;
			}
			else {
				// Without an edit template, the column is edited as multiline text.
				result = new DataFormMultilineItem() {
					IsReadOnly = column.IsReadOnly
				};
			}
		}

		void IGridColumnVisitor.Visit(TextColumn column) {
			// Single-line text gets a masked editor using the column's Mask; otherwise a multiline
			// editor is used.
			if(column.IsSingleLine) {
				result = new DataFormMaskedItem() {
					IsReadOnly = column.IsReadOnly,
					Mask = column.Mask
				};
			}
			else {
				result = new DataFormMultilineItem() {
					IsReadOnly = column.IsReadOnly
				};
			}
		}
		void IGridColumnVisitor.Visit(TimeColumn column) {
			result = new DataFormTimeItem() {
				IsReadOnly = column.IsReadOnly
			};
		}
		#endregion
		CellData GetCellData(string fieldName) {
			return new CellData() {
				Index = new CellIndex(rowHandle, fieldName),
				Item = dataGridView.GetRowItem(rowHandle),
				IsValueChanged = false
			};
		}
	}
}
