/*
 * Plain holder pairing a grid column with its total summary text, without change notification.
 */
namespace DevExpress.Maui.DataGrid {
    public class TotalSummaryData {
        public GridColumn Column { get; set; }
        public string Summary { get; set; }
    }
}
