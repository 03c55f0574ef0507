/*
 * Holds the state of one grid cell: its value, display text, selection flag, owning item and
 * position. Each setter raises PropertyChanged only when it actually changes the stored value.
 * CellIndex identifies a cell by row handle and field name, and its equality compares only those
 * two parts.
 */
using DevExpress.Maui.DataGrid.Internal;
using System;

namespace DevExpress.Maui.DataGrid {
    public class CellData : NotificationObject {
        object _value;
        string _displayText;
        bool _isSelected;
        object _item;
        /// <summary>
        /// Only Value has a public setter. A change sets IsValueChanged to true, and this setter
        /// never sets it back to false.
        /// </summary>
        public object Value {
            get { return _value; }
            set {
                if(_value != value) {
                    _value = value;
                    IsValueChanged = true;
                    OnPropertyChanged("Value");
                }
            }
        }
        public string DisplayText {
            get { return _displayText; }
            internal set { 
                if(_displayText != value) {
                    _displayText = value;
                    OnPropertyChanged("DisplayText");
                }
            }
        }
        public bool IsSelected {
            get { return _isSelected; }
            internal set {
                if(_isSelected != value) {
                    _isSelected = value;
                    OnPropertyChanged("IsSelected");
                }
            }
        }
        public object Item {
            get { return _item; }
            internal set {
                if(_item != value) {
                    _item = value;
                    OnPropertyChanged("Item");
                }
            }
        }
        public CellIndex Index { get; internal set; }
        public bool IsValueChanged { get; internal set; }
    }
    public struct CellIndex {
        readonly int rowHandle;
        readonly string fieldName;
        /// <summary>
        /// The invalid index pairs int.MinValue with an empty field name. IsValid compares against
        /// it with ==, so IsValid is false only when both parts match.
        /// </summary>
        public static CellIndex InvalidIndex { get { return new CellIndex(int.MinValue, string.Empty); } }
        public static bool operator ==(CellIndex a, CellIndex b) { 
            return a.rowHandle == b.rowHandle && a.fieldName == b.fieldName;
        }
        public static bool operator !=(CellIndex a, CellIndex b) {
            return !(a == b);
        }
        public int RowHandle { get => rowHandle; }
        public string FieldName { get => fieldName; }
        public bool IsValid { get => this != InvalidIndex; }
        /// <summary>
        /// ColumnIndex is left out of ==, Equals and GetHashCode, so two indexes that differ only
        /// here are equal. The constructor starts it at -1.
        /// </summary>
        internal int ColumnIndex { get; set; }
        public CellIndex(int rowHandle, string fieldName) {
            this.fieldName = fieldName;
            this.rowHandle = rowHandle;
            ColumnIndex = -1;
        }
        public override bool Equals(object obj) {
            if(obj == null) return false;
            if(obj.GetType() != GetType()) return false;
            CellIndex other = (CellIndex)obj;
            return other.rowHandle == rowHandle && other.fieldName == fieldName;
        }
        public override int GetHashCode() {
            // XORs the row handle with the field name's hash, and a null field name contributes 0;
            // for example, row 5 with a null name hashes to 5.
            return rowHandle ^ (fieldName == null ? 0 : fieldName.GetHashCode());
        }
    }
}
