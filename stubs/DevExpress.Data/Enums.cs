// Stand-in for the data library's enumerations that the core and the grid name.
namespace DevExpress.Data
{
    public enum ColumnSortOrder { None, Ascending, Descending }
    public enum SummaryItemType { Sum, Min, Max, Count, Average, Custom }
    public enum UnboundColumnType { Bound, Integer, Decimal, DateTime, String, Boolean, Object, NoBound = Bound }
    public enum CustomSummaryProcess { Start, Calculate, Finalize }
}

namespace DevExpress.XtraGrid
{
    public enum ColumnSortMode { Default, Value, DisplayText, Custom }
    public enum ColumnGroupInterval { Default, Value, Date, DateMonth, DateYear, DateRange, Alphabetical, DisplayText }
}

namespace DevExpress.Data.Helpers
{
    public enum ItemPropertyNotificationMode { None, PropertyChanged }
}

namespace DevExpress.Data.Mask
{
    /// <summary>The kinds of input mask an editor can apply.</summary>
    public enum MaskType { None, Numeric }
}
