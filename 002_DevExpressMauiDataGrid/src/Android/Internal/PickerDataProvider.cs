/*
 * Feeds a picker column's values to the native picker, both for data rows and for the filter row,
 * which a negative rowIndex marks. The filter row's list has an extra blank entry at index 0 that
 * clears the filter, so its indexes sit one above the value list. With values A, B and C the
 * filter row shows blank, A, B, C, and index 2 applies B.
 */
using System;
using System.Linq;
using Android.Content;
using Android.Runtime;
using DevExpress.Android.Grid.Providers;
using DevExpress.Maui.DataGrid.Internal;

namespace DevExpress.Maui.DataGrid.Android.Internal {
	public class PickerDataProvider : Java.Lang.Object, IPickerDataProvider {
		readonly PickerColumn pickerColumn;
		readonly ICellDataProvider dataProvider;
		public PickerDataProvider(Context context, PickerColumn pickerColumn, ICellDataProvider dataProvider) {
			this.pickerColumn = pickerColumn;
			this.dataProvider = dataProvider;
		}
		public int GetItemIndex(int rowIndex) {
			// The filter row's current value is the column's AutoFilterValue; data rows read the
			// cell value.
			object value = rowIndex < 0 ? pickerColumn.AutoFilterValue : dataProvider.GetValue(pickerColumn.FieldName, rowIndex);
			return GetRowIndex(value, rowIndex);
		}
		public int GetRowIndex(object value, int rowIndex) {
			if(rowIndex < 0 && value == null)
				return 0;
			// The values alone are searched; the filter row's blank entry is not one of them.
			var itemCount = GetItemCount(0);
			for(int i = 0; i < itemCount; i++) {
				if(GetValue(i).Equals(value))
					return rowIndex >= 0 ? i : i + 1;
			}
			return -1;
		}
		object GetValue(int index) {
			var value = pickerColumn.ActualValues.Cast<object>().ElementAt(index);
			return pickerColumn.GetActualValue(value);
		}
		public string GetText(int index, int rowIndex) {
			if(rowIndex >= 0) {
				var value = GetValue(index);
				return pickerColumn.GetActualDisplayText(value);
			}
			if(index == 0)
				return " ";
			var actValue = GetValue(index - 1);
			return pickerColumn.GetActualDisplayText(actValue);
		}
		public string SetItemIndex(int index, int rowIndex) {
			if(rowIndex >= 0) {
				return dataProvider.SetValue(pickerColumn.FieldName, rowIndex, GetValue(index));
			}
			if(index == 0) {
				// Picking the blank entry clears the filter. Filter-row changes return null, while
				// data rows return the result of the cell setter.
				pickerColumn.ApplyAutoFilterValue(null, false);
			} else {
				pickerColumn.ApplyAutoFilterValue(GetValue(index - 1), false);
			}
			return null;
		}
		public int GetItemCount(int rowIndex) {
			var count = pickerColumn.ActualValues.Cast<object>().Count();
			if(rowIndex >= 0)
				return count;
			return count + 1;
		}
	}
}
