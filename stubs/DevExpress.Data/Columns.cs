// Stand-in for the data controller's column, sort and summary descriptions.
using System.Collections.ObjectModel;
using System.ComponentModel;
using DevExpress.XtraGrid;

namespace DevExpress.Data
{
    /// <summary>A field of the rows: a property (or nested property path) of the items, or an unbound column.</summary>
    public class DataColumnInfo
    {
        public DataColumnInfo(PropertyDescriptor propertyDescriptor, UnboundColumnInfo unbound = null)
        {
            PropertyDescriptor = propertyDescriptor;
            Unbound = unbound;
        }
        public PropertyDescriptor PropertyDescriptor { get; }
        public string Name => PropertyDescriptor.Name;
        public Type Type => PropertyDescriptor.PropertyType;
        public Type GetDataType() => Type;
        public bool ReadOnly => PropertyDescriptor.IsReadOnly && Unbound == null;
        public UnboundColumnInfo Unbound { get; }
        public override string ToString() => Name;
    }

    /// <summary>A column that is not a plain property of the items: a nested path or an unbound column.</summary>
    sealed class ColumnPropertyDescriptor : PropertyDescriptor
    {
        readonly Type type;
        readonly Func<object, object> getter;
        readonly Action<object, object> setter;
        public ColumnPropertyDescriptor(string name, Type type, Func<object, object> getter, Action<object, object> setter) : base(name, null)
        {
            this.type = type;
            this.getter = getter;
            this.setter = setter;
        }
        public override Type ComponentType => typeof(object);
        public override bool IsReadOnly => setter == null;
        public override Type PropertyType => type;
        public override bool CanResetValue(object component) => false;
        public override object GetValue(object component) => getter?.Invoke(component);
        public override void ResetValue(object component) { }
        public override void SetValue(object component, object value) => setter?.Invoke(component, value);
        public override bool ShouldSerializeValue(object component) => false;
    }

    public class DataColumnInfoCollection : ReadOnlyCollection<DataColumnInfo>
    {
        public DataColumnInfoCollection(IList<DataColumnInfo> list) : base(list) { }
        public DataColumnInfo this[string name] => name == null ? null : this.FirstOrDefault(c => c.Name == name);
    }

    public class UnboundColumnInfo
    {
        /// <summary>
        /// This stub drops the readOnly argument and DataColumnInfo.ReadOnly is false for any
        /// unbound column here, while the library's UnboundColumnInfo keeps it as its ReadOnly
        /// property.
        /// </summary>
        public UnboundColumnInfo(string name, UnboundColumnType unboundType, bool readOnly, string expression)
        {
            Name = name;
            UnboundType = unboundType;
            Expression = expression;
        }
        public string Name { get; }
        public UnboundColumnType UnboundType { get; }
        public string Expression { get; }
        public Type DataType => UnboundType switch
        {
            UnboundColumnType.Integer => typeof(int),
            UnboundColumnType.Decimal => typeof(decimal),
            UnboundColumnType.DateTime => typeof(DateTime),
            UnboundColumnType.String => typeof(string),
            UnboundColumnType.Boolean => typeof(bool),
            _ => typeof(object),
        };
    }

    public class UnboundColumnInfoCollection : Collection<UnboundColumnInfo> { }

    /// <summary>Nested property paths ("Address.City") to expose as columns.</summary>
    public class ComplexColumnInfoCollection : Collection<string> { }

    public class DataColumnSortInfo
    {
        /// <summary>
        /// This stub drops groupInterval, so grouping here always uses whole values, while the
        /// library's DataColumnSortInfo keeps it as GroupInterval.
        /// </summary>
        public DataColumnSortInfo(DataColumnInfo columnInfo, ColumnSortOrder sortOrder, ColumnGroupInterval groupInterval = ColumnGroupInterval.Default)
        {
            ColumnInfo = columnInfo;
            SortOrder = sortOrder;
        }
        public DataColumnInfo ColumnInfo { get; }
        public ColumnSortOrder SortOrder { get; }
    }

    /// <summary>Sort columns; the first GroupCount of them also group the rows.</summary>
    public class DataColumnSortInfoCollection : ReadOnlyCollection<DataColumnSortInfo>
    {
        readonly Action changed;
        internal DataColumnSortInfoCollection(Action changed) : base(new List<DataColumnSortInfo>()) => this.changed = changed;
        public int GroupCount { get; private set; }
        public void ClearAndAddRange(DataColumnSortInfo[] sortInfo, int groupCount = 0)
        {
            Items.Clear();
            foreach (var info in sortInfo)
                Items.Add(info);
            GroupCount = Math.Min(groupCount, Count);
            changed();
        }
    }

    public class SummaryItem
    {
        public SummaryItem(DataColumnInfo columnInfo, SummaryItemType summaryType, object key, bool ignoreNullValues)
        {
            ColumnInfo = columnInfo;
            SummaryType = summaryType;
            Key = key ?? this;
            IgnoreNullValues = ignoreNullValues;
        }
        public DataColumnInfo ColumnInfo { get; }
        public SummaryItemType SummaryType { get; }
        public object Key { get; }
        public bool IgnoreNullValues { get; }
        public object SummaryValue { get; internal set; }
    }

    public class SummaryItemCollection : ReadOnlyCollection<SummaryItem>
    {
        readonly Action changed;
        internal SummaryItemCollection(Action changed) : base(new List<SummaryItem>()) => this.changed = changed;
        public void ClearAndAddRange(SummaryItem[] items)
        {
            Items.Clear();
            foreach (var item in items)
                Items.Add(item);
            changed();
        }
        public SummaryItem GetSummaryItemByKey(object key) => this.FirstOrDefault(i => Equals(i.Key, key));
    }
}
