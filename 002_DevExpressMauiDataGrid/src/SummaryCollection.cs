/*
 * Observable list of column summaries. The lookup returns the first summary that matches both
 * field name and summary type. It returns null when the name is null or empty or when nothing
 * matches.
 */
using DevExpress.Maui.Core;
using DevExpress.Maui.Core.Internal;

namespace DevExpress.Maui.DataGrid {
    public class SummaryCollection : DXObservableCollection<GridColumnSummary> {
        internal GridColumnSummary GetColumnSummaryByFieldNameAndType(string fieldName, DataSummaryType type) {
            if(string.IsNullOrEmpty(fieldName) || Count == 0) return null;
            foreach(GridColumnSummary columnSummary in this) {
                if(columnSummary.FieldName == fieldName && columnSummary.Type == type) return columnSummary;
            }
            return null;
        }
    }
}
