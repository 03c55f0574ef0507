// Stand-in for the data library's grid data controller. It does the work the grid's data provider
// asks of it over a list: columns from the item type, rows that pass the filter criteria, sorted by
// several columns (a sort client may compare), group rows (negative handles) with expand and
// collapse, total and group summaries (custom ones through CustomSummary), the current row, cell
// edits, deletes and finds. Data rows have handles 0..n-1 in sorted order; visible indexes count
// the group rows and the rows of expanded groups.
using System.Collections;
using System.Collections.Specialized;
using System.ComponentModel;
using DevExpress.Data.Filtering;

namespace DevExpress.Data
{
    public class GridDataController
    {
        public const int InvalidRow = int.MinValue;

        IList list;
        List<int> rows = new();
        List<Group> groups = new();
        List<int> visible = new();
        readonly HashSet<string> collapsed = new();
        readonly Dictionary<int, Hashtable> groupSummaries = new();
        CriteriaOperator filterCriteria;
        int updateCount;
        int currentRow = InvalidRow;
        object currentObject;

        public GridDataController()
        {
            SortInfo = new DataColumnSortInfoCollection(RefreshData);
            TotalSummary = new SummaryItemCollection(UpdateSummaries);
            GroupSummary = new SummaryItemCollection(UpdateSummaries);
            GroupInfo = new GroupRowInfoCollection(this);
            Columns = new DataColumnInfoCollection(new List<DataColumnInfo>());
        }

        public IDataControllerVisualClient VisualClient { get; set; }
        public IDataControllerData DataClient { get; set; }
        public IDataControllerValidationSupport ValidationClient { get; set; }
        public IDataControllerCurrentSupport CurrentClient { get; set; }
        public IDataControllerSort SortClient { get; set; }
        public event EventHandler<CustomSummaryEventArgs> CustomSummary;
        public event ListChangedEventHandler ListChanged;

        public DataColumnInfoCollection Columns { get; private set; }
        public DataColumnSortInfoCollection SortInfo { get; }
        public SummaryItemCollection TotalSummary { get; }
        public SummaryItemCollection GroupSummary { get; }
        public GroupRowInfoCollection GroupInfo { get; }
        public bool AutoExpandAllGroups { get; set; }
        public bool AllowCurrentControllerRow { get; set; } = true;
        public bool KeepFocusedRowOnUpdate { get; set; } = true;
        public bool IsSorted => SortInfo.Count > 0;
        public bool IsGrouped => SortInfo.GroupCount > 0;
        public int GroupRowCount => groups.Count;
        public int VisibleCount => visible.Count;
        public int VisibleListSourceRowCount => rows.Count;

        public CriteriaOperator FilterCriteria
        {
            get => filterCriteria;
            set
            {
                if (ReferenceEquals(filterCriteria, value)) return;
                filterCriteria = value;
                RefreshData();
            }
        }

        public int CurrentControllerRow
        {
            get => currentRow;
            set
            {
                if (value != InvalidRow && (value >= rows.Count || (value < 0 && FindGroup(value) == null))) return;
                if (!AllowCurrentControllerRow && value != InvalidRow) return;
                var oldObject = currentObject;
                var changed = currentRow != value;
                currentRow = value;
                currentObject = value >= 0 ? GetRow(value) : null;
                if (changed) CurrentClient?.OnCurrentControllerRowChanged(new CurrentRowEventArgs());
                if (changed || !ReferenceEquals(oldObject, currentObject)) CurrentClient?.OnCurrentControllerRowObjectChanged(new CurrentRowChangedEventArgs(currentObject));
            }
        }

        #region data source and refresh
        public void SetDataSource(IList dataSource)
        {
            Unsubscribe();
            list = dataSource;
            Subscribe();
            currentRow = InvalidRow;
            currentObject = null;
            collapsed.Clear();
            RePopulateColumns(false);
            VisualClient?.ColumnsRenewed();
            RefreshData();
        }

        void Subscribe()
        {
            if (list is IBindingList binding) binding.ListChanged += OnSourceListChanged;
            else if (list is INotifyCollectionChanged notify) notify.CollectionChanged += OnSourceCollectionChanged;
        }

        void Unsubscribe()
        {
            if (list is IBindingList binding) binding.ListChanged -= OnSourceListChanged;
            else if (list is INotifyCollectionChanged notify) notify.CollectionChanged -= OnSourceCollectionChanged;
        }

        void OnSourceCollectionChanged(object sender, NotifyCollectionChangedEventArgs e) =>
            OnSourceListChanged(sender, new ListChangedEventArgs(e.Action switch
            {
                NotifyCollectionChangedAction.Add => ListChangedType.ItemAdded,
                NotifyCollectionChangedAction.Remove => ListChangedType.ItemDeleted,
                NotifyCollectionChangedAction.Move => ListChangedType.ItemMoved,
                NotifyCollectionChangedAction.Replace => ListChangedType.ItemChanged,
                _ => ListChangedType.Reset,
            }, e.NewStartingIndex, e.OldStartingIndex));

        void OnSourceListChanged(object sender, ListChangedEventArgs e)
        {
            if (e.ListChangedType == ListChangedType.PropertyDescriptorAdded || e.ListChangedType == ListChangedType.PropertyDescriptorDeleted)
                RePopulateColumns(true);
            if (e.ListChangedType == ListChangedType.ItemChanged)
                ValidationClient?.OnControllerItemChanged(e);
            RefreshData();
            ListChanged?.Invoke(this, e);
        }

        public void BeginUpdate() => updateCount++;

        public void EndUpdate()
        {
            if (updateCount > 0 && --updateCount == 0)
                RefreshData();
        }

        /// <summary>
        /// Both arguments are ignored in this stub and the whole list is filtered, sorted, grouped
        /// and summarised again, unlike the library, which refreshes only the given row.
        /// </summary>
        public void RefreshRow(int rowHandle, object row) => RefreshData();

        public void RefreshData()
        {
            if (updateCount > 0) return;
            var kept = KeepFocusedRowOnUpdate ? currentObject : null;
            Filter();
            SortClient?.BeforeSorting();
            Sort();
            SortClient?.AfterSorting();
            SortClient?.BeforeGrouping();
            BuildGroups();
            SortClient?.AfterGrouping();
            BuildVisible();
            CalculateSummaries();
            var handle = kept != null ? FindRowByRowValue(kept, -1) : InvalidRow;
            if (handle == InvalidRow && AllowCurrentControllerRow && rows.Count > 0)
                handle = Math.Clamp(currentRow < 0 ? 0 : currentRow, 0, rows.Count - 1);
            CurrentControllerRow = handle;
            VisualClient?.UpdateLayout();
        }

        public void RePopulateColumns(bool notify = true)
        {
            var result = new List<DataColumnInfo>();
            PropertyDescriptorCollection properties = null;
            if (list is ITypedList typed) properties = typed.GetItemProperties(null);
            else if (ItemType(list) is Type type) properties = TypeDescriptor.GetProperties(type);
            if (properties != null && DataClient is IDataControllerData2 data2) properties = data2.PatchPropertyDescriptorCollection(properties);
            foreach (PropertyDescriptor p in properties ?? new PropertyDescriptorCollection(null))
                result.Add(new DataColumnInfo(p));
            if (DataClient is IDataControllerData2 complex)
                foreach (var path in complex.GetComplexColumns() ?? new ComplexColumnInfoCollection())
                    if (result.All(c => c.Name != path)) result.Add(ComplexColumn(path));
            foreach (var unbound in DataClient?.GetUnboundColumns() ?? new UnboundColumnInfoCollection())
            {
                result.RemoveAll(c => c.Name == unbound.Name);
                result.Add(new DataColumnInfo(new ColumnPropertyDescriptor(unbound.Name, unbound.DataType, null, null), unbound));
            }
            Columns = new DataColumnInfoCollection(result);
            if (notify) VisualClient?.UpdateColumns();
        }

        static Type ItemType(IList list)
        {
            if (list == null) return null;
            var generic = list.GetType().GetInterfaces().Append(list.GetType())
                .FirstOrDefault(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IList<>));
            var type = generic?.GetGenericArguments()[0];
            if ((type == null || type == typeof(object)) && list.Count > 0 && list[0] != null) type = list[0].GetType();
            return type;
        }

        static DataColumnInfo ComplexColumn(string path)
        {
            var names = path.Split('.');
            object Get(object row)
            {
                foreach (var name in names)
                    row = row == null ? null : TypeDescriptor.GetProperties(row)[name]?.GetValue(row);
                return row;
            }
            void Set(object row, object value)
            {
                for (var i = 0; i < names.Length - 1 && row != null; i++)
                    row = TypeDescriptor.GetProperties(row)[names[i]]?.GetValue(row);
                if (row != null) TypeDescriptor.GetProperties(row)[names[^1]]?.SetValue(row, value);
            }
            return new DataColumnInfo(new ColumnPropertyDescriptor(path, typeof(object), Get, Set));
        }
        #endregion

        #region values
        public object GetListSourceRowValue(int listSourceRow, DataColumnInfo column)
        {
            if (column == null || list == null || listSourceRow < 0 || listSourceRow >= list.Count) return null;
            if (column.Unbound == null) return column.PropertyDescriptor.GetValue(list[listSourceRow]);
            object value = null;
            if (!string.IsNullOrEmpty(column.Unbound.Expression) && CriteriaOperator.TryParse(column.Unbound.Expression) is CriteriaOperator expression)
                value = expression.Evaluate(name => GetListSourceRowValue(listSourceRow, Columns[name]));
            return DataClient != null ? DataClient.GetUnboundData(listSourceRow, column, value) : value;
        }

        public object GetRow(int rowHandle) => rowHandle >= 0 && rowHandle < rows.Count ? list[rows[rowHandle]] : null;
        public object GetRowByListSourceIndex(int listSourceRow) => list != null && listSourceRow >= 0 && listSourceRow < list.Count ? list[listSourceRow] : null;
        public int GetListSourceRowIndex(int rowHandle) => rowHandle >= 0 && rowHandle < rows.Count ? rows[rowHandle] : InvalidRow;
        public int GetControllerRow(int listSourceRow) { var i = rows.IndexOf(listSourceRow); return i < 0 ? InvalidRow : i; }

        public object GetRowValue(int rowHandle, string fieldName)
        {
            if (IsGroupRowHandle(rowHandle))
            {
                var group = FindGroup(rowHandle);
                return group != null && SortInfo[group.Level].ColumnInfo.Name == fieldName ? group.Value : null;
            }
            return GetListSourceRowValue(GetListSourceRowIndex(rowHandle), Columns[fieldName]);
        }

        public void SetRowValue(int rowHandle, string fieldName, object value)
        {
            var column = Columns[fieldName];
            var source = GetListSourceRowIndex(rowHandle);
            if (column == null || source == InvalidRow) return;
            try
            {
                if (column.Unbound != null) DataClient?.SetUnboundData(source, column, value);
                else if (column.PropertyDescriptor.IsReadOnly) throw new InvalidOperationException($"{fieldName} is read-only.");
                else column.PropertyDescriptor.SetValue(list[source], ConvertTo(value, column.Type));
            }
            catch (Exception e)
            {
                var error = e is System.Reflection.TargetInvocationException { InnerException: { } inner } ? inner : e;
                ValidationClient?.OnPostCellException(new ControllerRowCellExceptionEventArgs(error));
                return;
            }
            RefreshData();
            VisualClient?.UpdateRow(rowHandle);
        }

        static object ConvertTo(object value, Type type)
        {
            var target = Nullable.GetUnderlyingType(type) ?? type;
            if (value == null || target.IsInstanceOfType(value) || target == typeof(object)) return value;
            if (value is string s && s.Length == 0 && type != target) return null;
            return target.IsEnum ? Enum.Parse(target, value.ToString()) : Convert.ChangeType(value, target, System.Globalization.CultureInfo.CurrentCulture);
        }

        public void BeginCurrentRowEdit()
        {
            (GetRow(CurrentControllerRow) as IEditableObject)?.BeginEdit();
            ValidationClient?.OnBeginCurrentRowEdit();
        }

        public void EndCurrentRowEdit()
        {
            var row = GetRow(CurrentControllerRow);
            (row as IEditableObject)?.EndEdit();
            if (row != null) ValidationClient?.OnCurrentRowUpdated(new ControllerRowEventArgs());
        }

        public void DeleteRow(int rowHandle)
        {
            var source = GetListSourceRowIndex(rowHandle);
            if (source == InvalidRow || list.IsReadOnly || list.IsFixedSize) return;
            list.RemoveAt(source);
            if (list is not IBindingList && list is not INotifyCollectionChanged) RefreshData();
        }

        public int FindRowByRowValue(object row, int startRowHandle)
        {
            for (var i = Math.Max(0, startRowHandle); i < rows.Count; i++)
                if (Equals(list[rows[i]], row)) return i;
            return InvalidRow;
        }

        public int FindRowByValue(string fieldName, object value, object token)
        {
            var column = Columns[fieldName];
            if (column == null) return InvalidRow;
            for (var i = 0; i < rows.Count; i++)
                if (Equals(GetListSourceRowValue(rows[i], column), value)) return i;
            return InvalidRow;
        }
        #endregion

        #region filter and sort
        void Filter()
        {
            rows = new List<int>();
            for (var i = 0; list != null && i < list.Count; i++)
            {
                var fit = filterCriteria == null || Equals(filterCriteria.Evaluate(name => GetListSourceRowValue(i, Columns[name])), true);
                var custom = (DataClient as IDataControllerData2)?.IsRowFit(i, fit);
                if (custom ?? fit) rows.Add(i);
            }
        }

        void Sort()
        {
            if (SortInfo.Count == 0) return;
            var sorters = SortInfo.Select((info, level) => (info, cell: level < SortInfo.GroupCount
                ? SortClient?.GetSortGroupCellMethodInfo(info.ColumnInfo, typeof(object)) ?? SortClient?.GetSortCellMethodInfo(info.ColumnInfo, typeof(object), info.SortOrder)
                : SortClient?.GetSortCellMethodInfo(info.ColumnInfo, typeof(object), info.SortOrder))).ToList();
            var keys = rows.ToDictionary(r => r, r => sorters.Select(s => GetListSourceRowValue(r, s.info.ColumnInfo)).ToArray());
            int Compare(int a, int b)
            {
                for (var i = 0; i < sorters.Count; i++)
                {
                    var result = sorters[i].cell?.Compare(a, b, keys[a][i], keys[b][i]) ?? CompareValues(keys[a][i], keys[b][i]);
                    if (result != 0) return sorters[i].info.SortOrder == ColumnSortOrder.Descending ? -result : result;
                }
                return a.CompareTo(b);
            }
            rows.Sort(Compare);
        }

        public static int CompareValues(object a, object b)
        {
            if (a == null || a is DBNull) return b == null || b is DBNull ? 0 : -1;
            if (b == null || b is DBNull) return 1;
            if (a.GetType() != b.GetType() && a is IConvertible && b is IConvertible && IsNumber(a) && IsNumber(b))
                return Convert.ToDecimal(a).CompareTo(Convert.ToDecimal(b));
            if (a is string sa && b is string sb) return string.Compare(sa, sb, StringComparison.CurrentCulture);
            return a is IComparable comparable && a.GetType() == b.GetType() ? comparable.CompareTo(b) : string.Compare(a.ToString(), b.ToString(), StringComparison.CurrentCulture);
        }

        static bool IsNumber(object value) => value is sbyte or byte or short or ushort or int or uint or long or ulong or float or double or decimal;
        #endregion

        #region groups
        sealed class Group
        {
            public int Handle, Level, First, Count;
            public object Value;
            public string Path;
            public Group Parent;
            public List<Group> Children = new();
        }

        void BuildGroups()
        {
            groups = new List<Group>();
            roots = Split(null, 0, 0, rows.Count);
        }

        List<Group> roots = new();

        List<Group> Split(Group parent, int level, int from, int to)
        {
            var result = new List<Group>();
            if (level >= SortInfo.GroupCount) return result;
            var column = SortInfo[level].ColumnInfo;
            var start = from;
            for (var i = from + 1; i <= to; i++)
            {
                if (i < to && SameGroup(rows[start], rows[i], column)) continue;
                var value = GetListSourceRowValue(rows[start], column);
                var group = new Group { Handle = -(groups.Count + 1), Level = level, First = start, Count = i - start, Value = value, Parent = parent };
                group.Path = (parent?.Path ?? "") + "/" + value;
                groups.Add(group);
                result.Add(group);
                group.Children = Split(group, level + 1, start, i);
                start = i;
            }
            return result;
        }

        bool SameGroup(int a, int b, DataColumnInfo column)
        {
            var va = GetListSourceRowValue(a, column);
            var vb = GetListSourceRowValue(b, column);
            return SortClient?.IsEqualGroupValues(a, b, va, vb, column) ?? CompareValues(va, vb) == 0;
        }

        void BuildVisible()
        {
            visible = new List<int>();
            if (!IsGrouped) { visible.AddRange(Enumerable.Range(0, rows.Count)); return; }
            foreach (var group in roots) AddVisible(group);
        }

        void AddVisible(Group group)
        {
            visible.Add(group.Handle);
            if (!IsExpanded(group)) return;
            if (group.Children.Count > 0) foreach (var child in group.Children) AddVisible(child);
            else visible.AddRange(Enumerable.Range(group.First, group.Count));
        }

        bool IsExpanded(Group group) => AutoExpandAllGroups ? !collapsed.Contains(group.Path) : collapsed.Contains("+" + group.Path);

        void SetExpanded(Group group, bool expanded)
        {
            collapsed.Remove(group.Path);
            collapsed.Remove("+" + group.Path);
            if (AutoExpandAllGroups != expanded) collapsed.Add(AutoExpandAllGroups ? group.Path : "+" + group.Path);
        }

        Group FindGroup(int handle) => handle < 0 && handle != InvalidRow && -handle <= groups.Count ? groups[-handle - 1] : null;

        public bool IsGroupRowHandle(int rowHandle) => FindGroup(rowHandle) != null;
        public bool IsRowExpanded(int rowHandle) => FindGroup(rowHandle) is Group g && IsExpanded(g);
        public object GetGroupRowValue(int rowHandle) => FindGroup(rowHandle)?.Value;
        public int GetRowLevel(int rowHandle) => FindGroup(rowHandle)?.Level ?? SortInfo.GroupCount;

        public int GetParentRowHandle(int rowHandle)
        {
            var group = FindGroup(rowHandle);
            if (group != null) return group.Parent?.Handle ?? InvalidRow;
            var owner = groups.Where(g => g.Children.Count == 0 && rowHandle >= g.First && rowHandle < g.First + g.Count).FirstOrDefault();
            return owner?.Handle ?? InvalidRow;
        }

        public void ExpandRow(int rowHandle) => Expand(rowHandle, true);
        public void CollapseRow(int rowHandle) => Expand(rowHandle, false);
        public void ExpandAll() { foreach (var g in groups) SetExpanded(g, true); BuildVisible(); VisualClient?.UpdateRows(0); }
        public void CollapseAll() { foreach (var g in groups) SetExpanded(g, false); BuildVisible(); VisualClient?.UpdateRows(0); }

        void Expand(int rowHandle, bool expanded)
        {
            if (FindGroup(rowHandle) is not Group group) return;
            SetExpanded(group, expanded);
            BuildVisible();
            VisualClient?.UpdateRows(0);
        }

        public int GetControllerRowHandle(int visibleIndex) => visibleIndex >= 0 && visibleIndex < visible.Count ? visible[visibleIndex] : InvalidRow;
        public int GetVisibleIndex(int rowHandle) => visible.IndexOf(rowHandle);

        /// <summary>The group rows: their children are subgroups, or data rows for the innermost level.</summary>
        public class GroupRowInfoCollection
        {
            readonly GridDataController owner;
            internal GroupRowInfoCollection(GridDataController owner) => this.owner = owner;
            public int GetChildCount(int groupRowHandle) => owner.FindGroup(groupRowHandle) is Group g ? (g.Children.Count > 0 ? g.Children.Count : g.Count) : 0;
            public int GetChildRow(int groupRowHandle, int childIndex)
            {
                if (owner.FindGroup(groupRowHandle) is not Group g || childIndex < 0 || childIndex >= GetChildCount(groupRowHandle)) return InvalidRow;
                return g.Children.Count > 0 ? g.Children[childIndex].Handle : g.First + childIndex;
            }
        }
        #endregion

        #region summaries
        void UpdateSummaries()
        {
            CalculateSummaries();
            VisualClient?.UpdateTotalSummary();
        }

        void CalculateSummaries()
        {
            foreach (var item in TotalSummary)
                item.SummaryValue = Calculate(item, 0, rows.Count, InvalidRow, -1);
            groupSummaries.Clear();
            foreach (var group in groups)
            {
                var table = new Hashtable();
                foreach (var item in GroupSummary)
                    table[item.Key] = Calculate(item, group.First, group.Count, group.Handle, group.Level);
                groupSummaries[group.Handle] = table;
            }
        }

        public Hashtable GetGroupSummary(int groupRowHandle) => groupSummaries.TryGetValue(groupRowHandle, out var table) ? table : null;

        object Calculate(SummaryItem item, int first, int count, int groupHandle, int level)
        {
            var handles = Enumerable.Range(first, count);
            if (item.SummaryType == SummaryItemType.Custom)
            {
                var args = new CustomSummaryEventArgs { Item = item.Key, GroupRowHandle = groupHandle, GroupLevel = level, RowHandle = InvalidRow };
                CustomSummary?.Invoke(this, args);
                args.SummaryProcess = CustomSummaryProcess.Calculate;
                foreach (var h in handles)
                {
                    if (args.TotalValueReady) break;
                    args.RowHandle = h;
                    args.Row = GetRow(h);
                    args.FieldValue = GetListSourceRowValue(rows[h], item.ColumnInfo);
                    CustomSummary?.Invoke(this, args);
                }
                args.SummaryProcess = CustomSummaryProcess.Finalize;
                args.RowHandle = InvalidRow;
                CustomSummary?.Invoke(this, args);
                return args.TotalValue;
            }
            var values = handles.Select(h => GetListSourceRowValue(rows[h], item.ColumnInfo)).Where(v => !item.IgnoreNullValues || v != null).ToList();
            switch (item.SummaryType)
            {
                case SummaryItemType.Count: return values.Count;
                case SummaryItemType.Sum: return values.Where(v => v != null).Sum(v => Convert.ToDecimal(v));
                case SummaryItemType.Average: return values.Count == 0 ? null : values.Where(v => v != null).Sum(v => Convert.ToDecimal(v)) / values.Count;
                case SummaryItemType.Min: return values.Where(v => v != null).OrderBy(v => v, Comparer<object>.Create(CompareValues)).FirstOrDefault();
                case SummaryItemType.Max: return values.Where(v => v != null).OrderBy(v => v, Comparer<object>.Create(CompareValues)).LastOrDefault();
                default: return null;
            }
        }
        #endregion
    }
}
