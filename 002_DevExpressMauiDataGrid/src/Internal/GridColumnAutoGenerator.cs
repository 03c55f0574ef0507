/*
 * Picks a grid column class from a field's type, sets the field name and any caption on it, and
 * also holds a default that tests can change. Nullable types are unwrapped first, and the type is
 * then tested in a fixed order.
 */
using System;
using Microsoft.Maui.Controls;

namespace DevExpress.Maui.DataGrid.Internal {
    /// <summary>Makes the column that suits a field's type when the grid generates its columns.</summary>
    static class GridColumnAutoGenerator {
        public static GridColumn TryCreateColumnByValueType(Type type, string fieldName, string caption) {
            // A null type is treated as object and so becomes a TextColumn. For int? the
            // underlying int is used, and for a non-nullable type GetUnderlyingType returns null,
            // so the type itself is kept.
            Type actual = Nullable.GetUnderlyingType(type ?? typeof(object)) ?? type ?? typeof(object);
            GridColumn column;
            if(actual == typeof(bool))
                column = new CheckBoxColumn();
            else if(actual == typeof(DateTime) || actual == typeof(DateOnly))
                column = new DateColumn();
            else if(actual == typeof(TimeSpan) || actual == typeof(TimeOnly))
                column = new TimeColumn();
            else if(actual.IsEnum)
                column = new ComboBoxColumn();
            else if(typeof(ImageSource).IsAssignableFrom(actual))
                column = new ImageColumn();
            else if(IsNumeric(actual))
                column = new NumberColumn();
            else
                column = new TextColumn();
            column.FieldName = fieldName;
            // A null caption leaves the new column's default caption untouched.
            if(caption != null)
                column.Caption = caption;
            return column;
        }
        static bool IsNumeric(Type type) {
            // Decides by TypeCode only, so char, string, bool, DateTime and any type whose code is
            // Object, such as BigInteger, count as non-numeric.
            switch(Type.GetTypeCode(type)) {
                case TypeCode.Byte: case TypeCode.SByte: case TypeCode.Int16: case TypeCode.UInt16: case TypeCode.Int32: case TypeCode.UInt32:
                case TypeCode.Int64: case TypeCode.UInt64: case TypeCode.Single: case TypeCode.Double: case TypeCode.Decimal:
                    return true;
                default:
                    return false;
            }
        }
    }

    /// <summary>Defaults that tests may change before grids are created.</summary>
    static class DataGridTestInitializer {
        public static bool AllowCascadeUpdateDefaultValue = true;
    }
}
