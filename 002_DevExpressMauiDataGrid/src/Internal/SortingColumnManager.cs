/*
 * Listens for property changes on the grid's columns. For sorting and grouping properties it
 * rewrites the columns so that at most one is grouped and the sort indexes fit the sort mode, then
 * passes the sorted columns to the data provider in SortIndex order. The Locker is held while
 * normalizing, so the manager's own writes to SortOrder, SortIndex and IsGrouped do not re-enter
 * the handler. Create attaches the collection, and Dispose detaches it by setting a null
 * collection.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using DevExpress.Maui.Core.Internal;

namespace DevExpress.Maui.DataGrid.Internal {
    /// <summary>
    /// Keeps the columns' sort and group settings consistent for the grid's sort mode and hands
    /// them to the data provider: one grouped column at most; in single mode one sorted column;
    /// in multiple mode sorted columns numbered by SortIndex; in mode None no sorting.
    /// </summary>
    class SortingColumnManager : IDisposable {
        readonly IDataGridDataProvider data;
        readonly GridSortMode mode;
        readonly Locker locker = new Locker();
        GridColumnCollection columns;
        bool isInitialized;

        SortingColumnManager(IDataGridDataProvider data, GridSortMode mode) {
            this.data = data;
            this.mode = mode;
        }

        public static SortingColumnManager Create(GridColumnCollection columns, IDataGridDataProvider data, GridSortMode mode, bool isInitialized) {
            var manager = new SortingColumnManager(data, mode);
            manager.SetColumnsCollection(columns, isInitialized);
            return manager;
        }

        public GridColumn GroupColumn => columns?.FirstOrDefault(x => x.IsGrouped);

        public void SetColumnsCollection(GridColumnCollection columns, bool isInitialized) {
            // Unsubscribes from the previous collection so that a replaced collection no longer
            // drives sorting.
            if(this.columns != null)
                this.columns.ColumnPropertyChanged -= OnColumnPropertyChanged;
            this.columns = columns;
            this.isInitialized = isInitialized;
            if(columns == null)
                return;
            columns.ColumnPropertyChanged += OnColumnPropertyChanged;
            locker.DoLockedAction(() => {
                // ToList takes a snapshot first, because normalizing one column can clear
                // SortOrder on others while the loop runs.
                foreach(var column in columns.Where(x => x.SortOrder != DataSortOrder.None).ToList())
                    Normalize(column, nameof(GridColumn.SortOrder));
            });
        }

        public void GroupAndSortData() {
            // Sorted columns with a negative SortIndex are left out. With no collection, an empty
            // list is passed rather than null.
            var sorted = columns?.Where(x => x.SortOrder != DataSortOrder.None && x.SortIndex > -1).OrderBy(x => x.SortIndex).ToList();
            data.GroupAndSortData(sorted ?? new List<GridColumn>());
        }

        void OnColumnPropertyChanged(object sender, PropertyChangedEventArgs e) {
            // Writes made by Normalize arrive while the locker is held and are ignored here.
            if(locker || sender is not GridColumn column) return;
            switch(e.PropertyName) {
                case nameof(GridColumn.SortOrder):
                case nameof(GridColumn.SortIndex):
                case nameof(GridColumn.IsGrouped):
                case nameof(GridColumn.GroupInterval):
                case nameof(GridColumn.SortMode):
                    locker.DoLockedAction(() => Normalize(column, e.PropertyName));
                    // Runs after the lock is released, so the provider sees the columns in their
                    // final, normalized state.
                    GroupAndSortData();
                    break;
            }
        }

        void Normalize(GridColumn column, string propertyName) {
            // Grouping one column ungroups every other one; ungrouping needs no fix-up.
            // SetValueCore is used to clear the flag on the others.
            if(propertyName == nameof(GridColumn.IsGrouped) && column.IsGrouped) {
                foreach(var other in columns.Where(x => x != column && x.IsGrouped))
                    other.SetValueCore(GridColumn.IsGroupedProperty, false);
                return;
            }
            // GroupInterval, SortMode and ungrouping changes reach GroupAndSortData without any
            // renumbering.
            if(propertyName != nameof(GridColumn.SortOrder) && propertyName != nameof(GridColumn.SortIndex)) return;
            if(mode == GridSortMode.None) {
                column.SortOrder = DataSortOrder.None;
                column.SortIndex = GridColumn.defaultSortIndex;
                return;
            }
            // Clearing a sort closes the gap: with indexes 0, 1 and 2, clearing the column at 1
            // leaves the others at 0 and 1.
            if(column.SortOrder == DataSortOrder.None) {
                column.SortIndex = GridColumn.defaultSortIndex;
                Renumber();
                return;
            }
            if(mode == GridSortMode.Single) {
                foreach(var other in columns.Where(x => x != column && x.SortOrder != DataSortOrder.None)) {
                    other.SortOrder = DataSortOrder.None;
                    other.SortIndex = GridColumn.defaultSortIndex;
                }
                // In single mode the sorted column is the only sorted one, so it gets the fixed
                // single-mode index.
                column.SortIndex = GridColumn.singleModeSortIndex;
                return;
            }
            // A newly sorted column with no index goes last: with two other sorted columns it gets
            // 2.
            if(column.SortIndex < 0)
                column.SortIndex = columns.Count(x => x != column && x.SortOrder != DataSortOrder.None);
            Renumber(column);
        }

        /// <summary>Sorted columns get the indexes 0, 1, 2… in their order; the given column keeps its place.</summary>
        void Renumber(GridColumn first = null) {
            // Columns with a negative index go after all indexed ones. On equal indexes the given
            // column comes first, so if B's SortIndex is set to 0 while A already has 0, B gets 0
            // and A gets 1.
            var sorted = columns.Where(x => x.SortOrder != DataSortOrder.None)
                .OrderBy(x => x.SortIndex < 0 ? int.MaxValue : x.SortIndex).ThenBy(x => x == first ? 0 : 1).ToList();
            for(int i = 0; i < sorted.Count; i++)
                sorted[i].SortIndex = i;
        }

        /// <summary>
        /// Detaches from the collection's events; the data provider is not told.
        /// </summary>
        public void Dispose() => SetColumnsCollection(null, false);
    }
}
