// Stand-in for the data controller's client interfaces and event arguments: the shapes are those
// that the core's DataGridDataProvider implements and raises.
using System.ComponentModel;

namespace DevExpress.Data
{
    public interface IDataSync { }
    public interface IBoundControl { }

    public interface IDataControllerCurrentSupport
    {
        void OnCurrentControllerRowChanged(CurrentRowEventArgs e);
        void OnCurrentControllerRowObjectChanged(CurrentRowChangedEventArgs e);
    }

    public interface IDataControllerVisualClient
    {
        int TopRowIndex { get; }
        int PageRowCount { get; }
        int VisibleRowCount { get; }
        bool IsInitializing { get; }
        void ColumnsRenewed();
        void RequestSynchronization();
        void RequireSynchronization(IDataSync dataSync);
        void UpdateColumns();
        void UpdateLayout();
        void UpdateRow(int controllerRowHandle);
        void UpdateRowIndexes(int newTopRowIndex);
        void UpdateRows(int topRowIndexDelta);
        void UpdateScrollBar();
        void UpdateTotalSummary();
    }

    public interface IDataControllerSort
    {
        void BeforeGrouping();
        void BeforeSorting();
        void AfterGrouping();
        void AfterSorting();
        ExpressiveSortInfo.Row GetCompareRowsMethodInfo();
        string[] GetFindByPropertyNames();
        bool RequireDisplayText(DataColumnInfo column);
        string GetDisplayText(int listSourceRow, DataColumnInfo info, object value, string columnName);
        ExpressiveSortInfo.Cell GetSortCellMethodInfo(DataColumnInfo dataColumnInfo, Type baseExtractorType, ColumnSortOrder order);
        ExpressiveSortInfo.Cell GetSortGroupCellMethodInfo(DataColumnInfo dataColumnInfo, Type baseExtractorType);
        bool? IsEqualGroupValues(int listSourceRow1, int listSourceRow2, object value1, object value2, DataColumnInfo sortColumn);
        void SubstituteSortInfo(SubstituteSortInfoEventArgs args);
    }

    public interface IDataControllerData
    {
        UnboundColumnInfoCollection GetUnboundColumns();
        object GetUnboundData(int listSourceRow1, DataColumnInfo column, object value);
        void SetUnboundData(int listSourceRow1, DataColumnInfo column, object value);
    }

    public interface IDataControllerData2
    {
        bool HasUserFilter { get; }
        bool CanUseFastProperties { get; }
        bool? IsRowFit(int listSourceRow, bool fit);
        ComplexColumnInfoCollection GetComplexColumns();
        PropertyDescriptorCollection PatchPropertyDescriptorCollection(PropertyDescriptorCollection collection);
        void SubstituteFilter(SubstituteFilterEventArgs args);
    }

    public interface IDataControllerValidationSupport
    {
        IBoundControl BoundControl { get; }
        void OnBeginCurrentRowEdit();
        void OnControllerItemChanged(ListChangedEventArgs e);
        void OnCurrentRowUpdated(ControllerRowEventArgs e);
        void OnEndNewItemRow();
        void OnPostCellException(ControllerRowCellExceptionEventArgs e);
        void OnPostRowException(ControllerRowExceptionEventArgs e);
        void OnStartNewItemRow();
        void OnValidatingCurrentRow(ValidateControllerRowEventArgs e);
    }

    /// <summary>Comparers that a sort client may hand the controller instead of comparing values itself.</summary>
    public static class ExpressiveSortInfo
    {
        public sealed class Row
        {
        }

        /// <summary>Compares two rows' values of one column: less than, equal to or more than zero; null leaves it to the controller.</summary>
        public sealed class Cell
        {
            public Cell(Func<int, int, object, object, int?> compare) => Compare = compare;
            public Func<int, int, object, object, int?> Compare { get; }
        }
    }

    public class CurrentRowEventArgs : EventArgs { }

    public class CurrentRowChangedEventArgs : EventArgs
    {
        public CurrentRowChangedEventArgs(object currentRow) => CurrentRow = currentRow;
        public object CurrentRow { get; }
    }

    /// <summary>
    /// This stub's ControllerRowEventArgs is empty, unlike the library's class, which carries the
    /// row's RowHandle and Row.
    /// </summary>
    public class ControllerRowEventArgs : EventArgs { }

    public class ControllerRowExceptionEventArgs : ControllerRowEventArgs
    {
        public ControllerRowExceptionEventArgs(Exception exception) => Exception = exception;
        public Exception Exception { get; }
    }

    public class ControllerRowCellExceptionEventArgs : ControllerRowExceptionEventArgs
    {
        public ControllerRowCellExceptionEventArgs(Exception exception) : base(exception) { }
    }

    /// <summary>
    /// This stub's ValidateControllerRowEventArgs is empty, while the library's class carries Valid
    /// and ErrorText, which a validation handler sets to reject a row.
    /// </summary>
    public class ValidateControllerRowEventArgs : ControllerRowEventArgs { }

    public class SubstituteSortInfoEventArgs : EventArgs { }
    public class SubstituteFilterEventArgs : EventArgs { }

    /// <summary>One step of a custom summary: Start, Calculate for each row, then Finalize.</summary>
    public class CustomSummaryEventArgs : EventArgs
    {
        public CustomSummaryProcess SummaryProcess { get; set; }
        public object Item { get; set; }
        public object FieldValue { get; set; }
        public object TotalValue { get; set; }
        public bool TotalValueReady { get; set; }
        public int RowHandle { get; set; }
        public object Row { get; set; }
        public int GroupRowHandle { get; set; }
        public int GroupLevel { get; set; }
        public bool IsTotalSummary => GroupRowHandle == GridDataController.InvalidRow;
        public bool IsGroupSummary => !IsTotalSummary;
    }
}
