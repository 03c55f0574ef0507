using System.ComponentModel;
using System.Linq;
using DevExpress.Maui.Core.Internal;

namespace DevExpress.Maui.DataGrid {
    /// <summary>
    /// The grid's columns. A column is found by its field name, and a change of any column's
    /// property is passed on as ColumnPropertyChanged.
    /// </summary>
    public class GridColumnCollection : DXObservableCollection<GridColumn> {
        public GridColumnCollection() {
            ItemAdding += (s, column) => column.AfterPropertyChanged += OnColumnPropertyChanged;
            ItemRemoving += (s, column) => column.AfterPropertyChanged -= OnColumnPropertyChanged;
        }
        public GridColumn this[string fieldName] {
            get { return string.IsNullOrEmpty(fieldName) ? null : this.FirstOrDefault(x => x.FieldName == fieldName); }
        }
        public GridColumn GetColumnByFieldName(string fieldName) => this[fieldName];
        public event PropertyChangedEventHandler ColumnPropertyChanged;
        void OnColumnPropertyChanged(object sender, PropertyChangedEventArgs e) {
            ColumnPropertyChanged?.Invoke(sender, e);
        }
    }
}
