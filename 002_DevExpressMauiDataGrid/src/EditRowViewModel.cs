/*
 * Holds the working copy of one grid row while it is edited. Values sit in an observable
 * dictionary, and each change it reports records the field name and blanks any matching entry in
 * Errors. SetValue runs the ValidateCell event before storing a value, and stores the value even
 * when validation fails. Failure text goes into a private cell-error table, which GetError
 * consults ahead of Errors.
 */
using System;
using System.Linq.Expressions;
using System.ComponentModel;
using System.Collections.Generic;
using DevExpress.Maui.Core;
using System.Linq;
using DevExpress.Maui.Core.Internal;
using Microsoft.Maui.Controls;

namespace DevExpress.Maui.DataGrid {
    public class EditRowViewModel : INotifyPropertyChanged {
        public event PropertyChangedEventHandler PropertyChanged;
        public IDictionary<string, object> Values { get => InternalValues; }
        public CellIndex CellIndex { get; internal set; }
        public DataGridView DataGridView { get; internal set; }
        public object Item { get; internal set; }
        public int RowHandle { get; internal set; }
        /// <summary>
        /// Each field name is listed once, in order of its first reported change, because
        /// OnValueChanged skips keys already present.
        /// </summary>
        internal List<string> ChangedValues { get; set; }
        Dictionary<string, string> CellErrors { get; set; }
        public IDictionary<string, string> Errors { get; } = new Dictionary<string, string>();

        [Obsolete]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public ObservableDictionary<string, bool> ColumnReadOnly { get; } = new ObservableDictionary<string, bool>();
        internal ObservableDictionary<string, object> InternalValues { get; } = new ObservableDictionary<string, object>();

        public EditRowViewModel(DataGridView dataGridView) {
            CellErrors = new Dictionary<string, string>();
            // Routes changes reported by InternalValues, which backs Values, to OnValueChanged.
            InternalValues.ValueChanged += OnValueChanged;
            this.DataGridView = dataGridView;
            ChangedValues = new List<string>();
        }

        void OnValueChanged(object sender, ObservableDictionary<string, object>.ObservableDictionaryEventHandlerArgs e) {
            if(!ChangedValues.Contains(e.Key))
                ChangedValues.Add(e.Key);
            // The entry is blanked rather than removed, so HasErrors stops counting it, and
            // GetError returns an empty string instead of null unless a cell error exists.
            if(Errors.ContainsKey(e.Key))
                Errors[e.Key] = string.Empty;
        }
        public event EventHandler<ValidateCellEventArgs> ValidateCell;
        /// <summary>
        /// Returns null when no handler is attached, which SetValue treats as success. The old
        /// value is read before SetValue writes the new one, so a field never set passes null as
        /// oldValue.
        /// </summary>
        internal string RaiseValidateCell(object value, string fieldName) {
            if(ValidateCell == null) return null;

            object oldValue = null;
            Values.TryGetValue(fieldName, out oldValue);
            var args = new ValidateCellEventArgs();
            args.Set(value, oldValue, Item, fieldName, RowHandle);
            ValidateCell(this, args);

            return args.ErrorContent;
        }

        public string GetDisplayText(object value, string fieldName) {
            return DataGridView.GetCellDisplayText(value, CellIndex.RowHandle, fieldName);
        }
        public void Raise() {
            if(PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(string.Empty));
        }
        /// <summary>
        /// Example: a handler returns "Required" → the value is still stored, CellErrors[field]
        /// becomes "Required" and "Required" is returned. A later call that validates to null or
        /// empty removes the entry.
        /// </summary>
        public string SetValue(string fieldName, object value) {
            string validationResult = RaiseValidateCell(value, fieldName);
            Values[fieldName] = value;
            if(string.IsNullOrEmpty(validationResult)) {
                if(CellErrors.ContainsKey(fieldName)) {
                    CellErrors.Remove(fieldName);
                }
            }
            else {
                CellErrors[fieldName] = validationResult;
            }
            return validationResult;
        }
        public string GetError(string fieldName) {
            string result;
            if(CellErrors.TryGetValue(fieldName, out result)) return result;
            else if(Errors.TryGetValue(fieldName, out result)) return result;
            else return null;
        }
        /// <summary>
        /// Empty strings left by OnValueChanged are ignored.
        /// </summary>
        internal bool HasErrors() {
            return Errors.Any(i => !string.IsNullOrEmpty(i.Value));
        }
        internal bool HasCellErrors() {
            return CellErrors.Count != 0;
        }
    }
}
