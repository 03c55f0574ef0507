/*
 * Builds the grid's combined filter criteria from a user-set expression plus one auto-filter per
 * column whose filter value is set, and reports changes through ActualFilterExpression. Column
 * collection events and column property events drive UpdateAutoFilter, which creates, replaces or
 * removes that column's GridAutoFilter. The auto-filter collection's own change events raise the
 * notification, and so does an explicit call when an existing entry changes in place. Readers then
 * read ActualFilterExpression, which ANDs the stored expression with the auto-filters in list
 * order.
 */
namespace DevExpress.Maui.DataGrid.Internal {
    using DevExpress.Maui.Core;
    using DevExpress.Data.Filtering;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Collections.ObjectModel;
    using System.Collections.Specialized;
    using System.ComponentModel;
    using DevExpress.Maui.Core.Internal;

    internal class GridFilter : NotificationObject {
        readonly GridColumnCollection columns;
        /// <summary>
        /// Holds at most one entry per column, because UpdateAutoFilter reuses the entry found by
        /// GetFilter rather than adding a second one.
        /// </summary>
        readonly ObservableCollection<GridAutoFilter> autoFilters;
        CriteriaOperator filterExpression;

        public CriteriaOperator ActualFilterExpression {
            get {
                CriteriaOperator where = FilterExpression;
                // Computed on every read, so it reflects the current auto-filters without keeping
                // a cached result.
                return AppendFilters(where, AutoFilters);
            }
        }
        public CriteriaOperator FilterExpression {
            get { return filterExpression; }
            set {
                // Object.Equals skips the notification when the same or an equal criteria is
                // assigned again.
                if(Object.Equals(FilterExpression, value)) return;
                filterExpression = value;
                OnPropertyChanged("ActualFilterExpression");
            }
        }
        IList<GridAutoFilter> AutoFilters { get { return autoFilters; } }

        bool isActive = true;
        public bool IsActive {
            get { return isActive; }
            set {
                if(isActive != value) {
                    isActive = value;
                    OnPropertyChanged("IsActive");
                }
            }
        }

        internal GridFilter(GridColumnCollection columns) {
            this.columns = columns;
            // The constructor attaches these handlers itself, so SubscribeColumnsEvents should
            // only follow UnsubscribeColumnsEvents; otherwise each column event would reach the
            // handlers twice.
            this.columns.CollectionChanged += OnColumnsCollectionChanged;
            this.columns.ColumnPropertyChanged += OnColumnPropertyChanged;
            autoFilters = new ObservableCollection<GridAutoFilter>();
            autoFilters.CollectionChanged += OnCollectionChanged;
        }

        void OnColumnsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e) {
            switch(e.Action) {
                case NotifyCollectionChangedAction.Add:
                    // Only the column at NewStartingIndex is processed, so a multi-item add
                    // updates just the first added column.
                    UpdateAutoFilter(columns[e.NewStartingIndex]);
                    break;
                case NotifyCollectionChangedAction.Remove:
                    // Likewise only OldItems[0] is handled for a removal.
                    RemoveFilter((GridColumn)e.OldItems[0]);
                    break;
                case NotifyCollectionChangedAction.Reset:
                    // Reset drops every auto-filter without re-reading the columns that remain.
                    autoFilters.Clear();
                    break;
                // Filters are keyed by column instance rather than by position, so a move changes
                // nothing.
                case NotifyCollectionChangedAction.Move:
                    break;
                case NotifyCollectionChangedAction.Replace:
                    if(e.OldItems != null && e.OldItems.Count > 0)
                        RemoveFilter(e.OldItems[0] as GridColumn);
                    UpdateAutoFilter(columns[e.NewStartingIndex]);
                    break;
            }
        }
        void OnColumnPropertyChanged(object sender, PropertyChangedEventArgs e) {
            // Only properties that GridColumn reports as filter-relevant rebuild that column's
            // criteria.
            if(GridColumn.IsPropertyAffectsFilter(e.PropertyName))
                UpdateAutoFilter(sender as GridColumn);
        }
        void OnAutoFilterChanged() {
            OnPropertyChanged("ActualFilterExpression");
        }
        void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e) {
            OnPropertyChanged("ActualFilterExpression");
        }
        void UpdateAutoFilters() {
            foreach(GridColumn column in columns)
                UpdateAutoFilter(column);
        }
        internal void UpdateAutoFilter(GridColumn column) {
            if(column == null)
                return;
            GridAutoFilter autoFilter = null;
            // All three conditions are needed to keep a filter; if any one fails, for example when
            // AutoFilterValue is cleared to null, the column's existing entry is removed.
            if(column.AllowAutoFilter && column.AutoFilterValue != null && !String.IsNullOrEmpty(column.FieldName)) {
                CriteriaOperator filterExpression = CreateAutoFilterExpression(column);
                autoFilter = GetFilter(column);
                if(autoFilter == null) {
                    autoFilter = new GridAutoFilter() { Column = column, FilterExpression = filterExpression };
                    // Adding raises the collection's CollectionChanged event, which notifies
                    // through OnCollectionChanged.
                    autoFilters.Add(autoFilter);
                }
                else {
                    autoFilter.FilterExpression = filterExpression;
                    // Changing an entry in place raises no collection event, so the notification
                    // is sent explicitly here.
                    OnAutoFilterChanged();
                }
            }
            else {
                RemoveFilter(column);
            }
        }
        void RemoveFilter(GridColumn column) {
            if(column == null)
                return;
            for(int i = 0; i < autoFilters.Count; i++) {
                if(autoFilters[i].Column == column) {
                    autoFilters.RemoveAt(i);
                    return;
                }
            }
        }
        GridAutoFilter GetFilter(GridColumn column) {
            for(int i = 0; i < autoFilters.Count; i++) {
                if(autoFilters[i].Column == column)
                    return autoFilters[i];
            }
            return null;
        }
        /// <summary>
        /// Returns null when the trimmed text is empty, and UpdateAutoFilter stores that null as
        /// the entry's expression.
        /// </summary>
        CriteriaOperator CreateAutoFilterExpression(GridColumn column) {
            object value = column.AutoFilterValue;
            string s;
            if(column.ActualAutoFilterCondition == DataFilterCondition.Equals) {
                // In display mode the raw value becomes its formatted text before comparison, so a
                // DateColumn then takes the plain equality branch because the value is no longer a
                // DateTime.
                if(column.FilterMode == Core.DataFilterMode.Display)
                    value = DisplayTextHelper.Instance.GetDisplayText(column.DisplayFormat, value);
                if(column is DateColumn && value is DateTime) {
                    // Matches the whole calendar day: a value at 14:37 yields a range from that
                    // day's 00:00:00 to 23:59:59.
                    DateTime dayStart = ((DateTime)value).Date + new TimeSpan(0, 0, 0);
                    DateTime dayEnd = ((DateTime)value).Date + new TimeSpan(23, 59, 59);
                    return new BetweenOperator(column.FieldName, dayStart, dayEnd);
                }
                else if(column is TimeColumn) {
                    if(value is DateTime dateTimeValue) {
                        var toDouble = new Func<CriteriaOperator, CriteriaOperator>(criteriaOperator =>
                                new FunctionOperator(FunctionOperatorType.ToDouble, criteriaOperator));
                        var left = toDouble(new OperandProperty(column.FieldName));
                        // Truncates to the minute: 14:37:25.300 gives a start of 14:37:00.000 and
                        // an end of 14:37:59.999, and both the field and the bounds are converted
                        // to doubles before comparing.
                        var minuteStart = dateTimeValue - new TimeSpan(0, 0, 0, dateTimeValue.Second, dateTimeValue.Millisecond);
                        var minuteEnd = minuteStart + new TimeSpan(0, 0, 0, 59, 999);
                        var start = toDouble(new OperandValue(minuteStart));
                        var end = toDouble(new OperandValue(minuteEnd));
                        return new BetweenOperator(left, start, end);
                    }
                    if(value is TimeSpan timeSpanValue) {
                        // Uses the same one-minute window for TimeSpan values, but compares them
                        // directly without conversion.
                        TimeSpan time = timeSpanValue - new TimeSpan(0, 0, 0, timeSpanValue.Seconds, timeSpanValue.Milliseconds);
                        TimeSpan afterTime = time + new TimeSpan(0, 0, 0, 59, 999);
                        return new BetweenOperator(column.FieldName, time, afterTime);
                    }
                }
                else
                    return new BinaryOperator(column.FieldName, value, BinaryOperatorType.Equal);
            }
            // Reached for the Contains and StartsWith conditions, and also for a TimeColumn whose
            // value is neither a DateTime nor a TimeSpan, such as display text; the value is then
            // matched as a string.
            s = value.ToString();
            s = s.Trim();
            if(String.IsNullOrEmpty(s))
                return null;
            // Contains uses the text as it is. Otherwise a leading '_' or '%' is stripped and also
            // selects Contains, so '%abc' searches for 'abc' anywhere, while 'abc' matches values
            // that start with it.
            if(column.ActualAutoFilterCondition == DataFilterCondition.Contains)
                return new FunctionOperator(FunctionOperatorType.Contains, new OperandProperty(column.FieldName), s);
            else if(s[0] == '_' || s[0] == '%')
                return new FunctionOperator(FunctionOperatorType.Contains, new OperandProperty(column.FieldName), s.Substring(1));
            else
                return new FunctionOperator(FunctionOperatorType.StartsWith, new OperandProperty(column.FieldName), s);
        }
        CriteriaOperator AppendFilters(CriteriaOperator where, IList<GridAutoFilter> filters) {
            // ANDs each auto-filter onto the stored expression in list order; with no auto-filters
            // the stored expression is returned unchanged.
            for(int i = filters.Count, j = 0; j < i; j++)
                where = CriteriaOperator.And(where, filters[j].FilterExpression);
            return where;
        }
        internal void ClearFilter() {
            // Clearing each column's value may already remove entries through
            // OnColumnPropertyChanged; the Clear call afterwards empties the list even if it did
            // not.
            foreach(GridColumn column in columns)
                column.AutoFilterValue = null;
            AutoFilters.Clear();
            FilterExpression = null;
        }
        /// <summary>
        /// Detaching stops column changes from reaching this filter; call SubscribeColumnsEvents to
        /// reattach.
        /// </summary>
        internal void UnsubscribeColumnsEvents() {
            columns.CollectionChanged -= OnColumnsCollectionChanged;
            columns.ColumnPropertyChanged -= OnColumnPropertyChanged;
        }
        internal void SubscribeColumnsEvents() {
            columns.CollectionChanged += OnColumnsCollectionChanged;
            columns.ColumnPropertyChanged += OnColumnPropertyChanged;
        }
    }
}
