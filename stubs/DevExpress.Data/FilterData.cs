// Stand-in for the data library's per-column sort and filter helpers: the grid's column data
// classes derive from these; they hand the controller comparers for custom and display-text sort,
// group intervals and custom grouping.
using DevExpress.Utils;
using DevExpress.XtraGrid;

namespace DevExpress.Data.Helpers
{
    public abstract class BaseFilterData
    {
        protected Dictionary<object, BaseGridColumnInfo> Columns { get; } = new();
        protected object GetKey(DataColumnInfo column) => column;
        protected abstract void OnFillColumns();
        public virtual int GetSortIndex(object column) => -1;
        public virtual int GroupCount => 0;
        public virtual int SortCount => 0;
        protected virtual string[] GetOutlookLocalizedStrings() => Array.Empty<string>();

        /// <summary>Called before each sort: the columns are looked at anew.</summary>
        public void OnStart()
        {
            Columns.Clear();
            OnFillColumns();
        }

        public BaseGridColumnInfo GetInfo(DataColumnInfo column) => column != null && Columns.TryGetValue(GetKey(column), out var info) ? info : null;
        public bool IsRequired(DataColumnInfo column) => GetInfo(column)?.Required ?? false;
    }

    public abstract class BaseGridColumnInfo
    {
        protected BaseGridColumnInfo(BaseFilterData data, object column)
        {
            Data = data;
            Column = column;
        }
        protected BaseFilterData Data { get; }
        public object Column { get; }
        public virtual bool Required { get; set; }
        public ColumnSortMode SortMode { get; set; }
        public ColumnGroupInterval GroupInterval { get; set; }

        public virtual string GetDisplayText(int listSourceIndex, object val) => val?.ToString() ?? string.Empty;
        protected virtual int? RaiseCustomGroup(int listSourceRow1, int listSourceRow2, object value1, object value2, ColumnSortOrder columnSortOrder) => null;
        protected virtual int? RaiseCustomSort(int listSourceRow1, int listSourceRow2, object value1, object value2, ColumnSortOrder sortOrder) => null;

        bool HasInterval => GroupInterval != ColumnGroupInterval.Default && GroupInterval != ColumnGroupInterval.Value;

        public ExpressiveSortInfo.Cell GetCompareSortValuesInfo(Type baseExtractorType, ColumnSortOrder order)
        {
            if (SortMode == ColumnSortMode.Custom)
                return new ExpressiveSortInfo.Cell((r1, r2, v1, v2) => RaiseCustomSort(r1, r2, v1, v2, order));
            if (SortMode == ColumnSortMode.DisplayText)
                return new ExpressiveSortInfo.Cell((r1, r2, v1, v2) => string.Compare(GetDisplayText(r1, v1), GetDisplayText(r2, v2), StringComparison.CurrentCulture));
            return null;
        }

        public ExpressiveSortInfo.Cell GetCompareGroupValuesInfo(Type baseExtractorType) => !HasInterval ? null
            : new ExpressiveSortInfo.Cell((r1, r2, v1, v2) => GroupValue(r1, v1) is var a && GroupValue(r2, v2) is var b ? GridDataController.CompareValues(a, b) : 0);

        /// <summary>0 when the two rows fall into one group; null leaves it to the plain values.</summary>
        public int? CompareGroupValues(int listSourceRow1, int listSourceRow2, object value1, object value2)
        {
            var custom = RaiseCustomGroup(listSourceRow1, listSourceRow2, value1, value2, ColumnSortOrder.Ascending);
            if (custom.HasValue) return custom;
            return HasInterval ? GridDataController.CompareValues(GroupValue(listSourceRow1, value1), GroupValue(listSourceRow2, value2)) : null;
        }

        object GroupValue(int listSourceRow, object value) => GroupInterval == ColumnGroupInterval.DisplayText ? GetDisplayText(listSourceRow, value) : UpdateGroupDisplayValue(value);

        /// <summary>The value a group row shows: the date, month or year of a date, the first letter of a text.</summary>
        public object UpdateGroupDisplayValue(object value) => (GroupInterval, value) switch
        {
            (ColumnGroupInterval.Date or ColumnGroupInterval.DateRange, DateTime d) => d.Date,
            (ColumnGroupInterval.DateMonth, DateTime d) => new DateTime(d.Year, d.Month, 1),
            (ColumnGroupInterval.DateYear, DateTime d) => new DateTime(d.Year, 1, 1),
            (ColumnGroupInterval.Alphabetical, not null) when value.ToString().Length > 0 => char.ToUpperInvariant(value.ToString()[0]).ToString(),
            _ => value,
        };

        public FormatInfo GetColumnGroupFormat() => GroupInterval switch
        {
            ColumnGroupInterval.Date or ColumnGroupInterval.DateRange => new FormatInfo("d"),
            ColumnGroupInterval.DateMonth => new FormatInfo("MMMM yyyy"),
            ColumnGroupInterval.DateYear => new FormatInfo("yyyy"),
            _ => null,
        };

        public string GetGroupDisplayText(object value, string displayText) => displayText;
    }
}

namespace DevExpress.Utils
{
    public enum DefaultBoolean { True, False, Default }

    public class FormatInfo
    {
        /// <summary>
        /// In this stub the format string can be set only through this constructor and is read-only
        /// afterwards, unlike the library's FormatInfo, which also has a parameterless constructor,
        /// a settable FormatString and a FormatType.
        /// </summary>
        public FormatInfo(string formatString) => FormatString = formatString;
        public string FormatString { get; }
    }
}

namespace DevExpress.Utils.Helpers
{
    public static class NativeField
    {
        /// <summary>The first instance field of the type with one of the names (or an auto-property's backing field of that name), public or not; null when none.</summary>
        public static System.Reflection.FieldInfo Ensure(Type type, params string[] names) =>
            type == null ? null : names.SelectMany(n => new[] { n, $"<{n}>k__BackingField" })
                .Select(n => type.GetField(n, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic)).FirstOrDefault(f => f != null);
    }
}

namespace DevExpress.Data.Utils
{
    /// <summary>
    /// An event handler that holds its owner weakly: once the owner is collected, the next event
    /// detaches the handler from its source instead.
    /// </summary>
    public class WeakEventHandler<TOwner, TEventArgs, THandler> where TOwner : class
    {
        readonly WeakReference<TOwner> owner;
        readonly Action<TOwner, object, TEventArgs> onEvent;
        readonly Action<WeakEventHandler<TOwner, TEventArgs, THandler>, object> onDetach;

        public WeakEventHandler(TOwner owner, Action<TOwner, object, TEventArgs> onEventAction,
            Action<WeakEventHandler<TOwner, TEventArgs, THandler>, object> onDetachAction,
            Func<WeakEventHandler<TOwner, TEventArgs, THandler>, THandler> createHandlerFunction)
        {
            this.owner = new WeakReference<TOwner>(owner);
            onEvent = onEventAction;
            onDetach = onDetachAction;
            Handler = createHandlerFunction(this);
        }

        public THandler Handler { get; }

        public void OnEvent(object source, TEventArgs eventArgs)
        {
            if (owner.TryGetTarget(out var target)) onEvent(target, source, eventArgs);
            else onDetach(this, source);
        }
    }
}

namespace DevExpress.Data.Filtering.Helpers
{
    public static class NullableHelpers
    {
        public static bool CanAcceptNull(Type type) => !type.IsValueType || Nullable.GetUnderlyingType(type) != null;
    }
}
