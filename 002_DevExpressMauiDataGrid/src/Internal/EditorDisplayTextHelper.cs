/*
 * Formats a cell value as display text for a grid column, choosing the rule by column type. Date
 * and template columns use DisplayFormat, text columns use their mask when one is set, time
 * columns a 12- or 24-hour pattern, number columns the numeric editor formatter, and picker
 * columns the column's own lookup. A null value gives an empty string, and any unmatched column
 * type gives value.ToString().
 */
using DevExpress.Maui.Core.Internal;
using DevExpress.Maui.Editors;
using DevExpress.Maui.Editors.Internal;
using System;

namespace DevExpress.Maui.DataGrid.Internal {
	public static class EditorDisplayTextHelper {
		public static string GetDisplayText(GridColumn column, object value) {
			if(value == null) return string.Empty;
			if(column is TextColumn textColumn) return GetDisplayText(textColumn, value);
			if(column is DateColumn dateColumn) {
				return GetDisplayTextCore(dateColumn, value);
			}
			if(column is TimeColumn timeColumn) {
				return GetDisplayText(timeColumn, value);
			}
			if(column is NumberColumn numberColumn) {
				return GetDisplayText(numberColumn, value);
			}
			if(column is PickerColumn pickerColumn) {
				return GetDisplayText(pickerColumn, value);
			}
			if(column is TemplateColumn templateColumn) {
				return GetDisplayTextCore(templateColumn, value);
			}
			return value.ToString();
		}
		static string GetDisplayTextCore(GridColumn column, object value) {
			return DisplayTextHelper.Instance.GetDisplayText(column.DisplayFormat, value);
		}
		static string GetDisplayText(TextColumn textColumn, object value) {
			if(!string.IsNullOrEmpty(textColumn.Mask)) {
				return MaskHelper.GetDisplayText(textColumn.Mask, textColumn.MaskPlaceholderChar, value != null ? value.ToString() : string.Empty);
			}
			return GetDisplayTextCore(textColumn, value);
		}
		static string GetDisplayText(TimeColumn timeColumn, object value) {
			// A DateTime or a TimeSpan is shown as a time; a TimeSpan is first turned into a
			// DateTime by DateTimeConverter.
			DateTime? dateTime = value as DateTime?;
			TimeSpan timeSpan;
			if(value is TimeSpan) {
				timeSpan = (TimeSpan)value;
				dateTime = DateTimeConverter.TimeFromTimeSpan(timeSpan);
			}
			if(dateTime.HasValue) {
                // For example, 14:05 shows as "14:05" in 24-hour mode and as "02:05 PM" in 12-hour
                // mode under an English culture.
                var format = EditorsHelper.GetIs24HourFormat(timeColumn.TimeFormatMode) ? "HH:mm" : "hh:mm tt";
                return dateTime.Value.ToString(format);
			}
			// A value of any other type is shown through its ToString.
			return value.ToString();
		}
		static string GetDisplayText(NumberColumn numberColumn, object value) {
			try {
				// Values that cannot become decimal, such as "abc" or a double beyond decimal
				// range, throw and fall back to ToString.
				decimal decimalValue = (decimal)Convert.ChangeType(value, typeof(decimal));
				return NumericEditFormatter.GetDisplayText(decimalValue, numberColumn.MaxDecimalDigitCount, numberColumn.DisplayFormat);
			} catch {
				return value.ToString();
			}
		}
		static string GetDisplayText(PickerColumn pickerColumn, object value) {
			return pickerColumn.GetActualDisplayText(value);
		}
	}
}
