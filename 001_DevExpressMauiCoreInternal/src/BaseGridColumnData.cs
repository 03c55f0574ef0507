/*
 * Builds and holds per-column metadata that the grid's filtering, search and sorting code uses,
 * deciding column by column whether a column needs custom handling. `OnFillColumns` walks the
 * grid's columns and asks the virtual `CreateColumnInfo` for each one, and each subclass sets
 * `Required` by its own rule. Only required infos are stored in `Columns`. The stored
 * `GridDataColumnInfo` objects call back into the grid for display text and for custom group and
 * sort results. The grid and data controller are passed in once and shared by every info the
 * instance creates.
 */
using System;
using DevExpress.Data;
using DevExpress.Data.Filtering;
using DevExpress.Data.Helpers;
using DevExpress.Utils;
using DevExpress.XtraGrid;
using static DevExpress.Maui.Core.Internal.IDataGrid;

namespace DevExpress.Maui.Core.Internal {
    /// <summary>
    /// Base for the three column-data kinds below; subclasses differ only in how `CreateColumnInfo`
    /// builds an info and sets its `Required` flag.
    /// </summary>
    public class BaseGridColumnData : Data.Helpers.BaseFilterData {
        #region Fields
        IDataGrid gridView;
        GridDataController dataController;
        #endregion
        public BaseGridColumnData(IDataGrid gridView, GridDataController dataController) {
            this.gridView = gridView;
            this.dataController = dataController;
        }
        #region properties
        protected IDataGrid GridView { get { return gridView; } }
        protected GridDataController DataController { get { return dataController; } }
        #endregion
        #region Settings methods
        /// <summary>
        /// Runs the selection rule over every grid column; a column is stored only when the data
        /// controller knows its field and the created info reports `Required`.
        /// </summary>
        protected override void OnFillColumns() {
            foreach (IDataGrid.IColumn column in GridView.Columns) {
                // A grid column whose field the data controller does not expose is skipped before
                // any info is created for it.
                DataColumnInfo dataInfo = DataController.Columns[column.FieldName];
                if (dataInfo == null)
                    continue;
                GridDataColumnInfo info = CreateColumnInfo(column);
                // Unrequired infos are dropped, so `Columns` ends up holding only the columns the
                // subclass rule selected.
                if (!info.Required)
                    continue;
                // The entry is keyed from the controller's column info, not from the grid column,
                // so later lookups with a `DataColumnInfo` find it.
                Columns[GetKey(dataInfo)] = info;
            }
        }
        protected virtual GridDataColumnInfo CreateColumnInfo(IDataGrid.IColumn column) {
            return new GridDataColumnInfo(this, column, GridView);
        }
        public override int GetSortIndex(object column) {
            // Assumes the argument is a grid column; any other object leaves gridColumn null and the
            // next line throws.
            IDataGrid.IColumn gridColumn = column as IDataGrid.IColumn;
            return gridColumn.SortIndex;
        }
        /// <summary>
        /// Counts at most one grouped column: 1 when the grid has a group column, otherwise 0.
        /// </summary>
        public override int GroupCount {
            get {
                return (GridView.GroupColumn != null) ? 1 : 0;
            }
        }
        /// <summary>
        /// Removes the group entry from the sort total; for example, 3 `SortInfo` entries plus a
        /// group column give a `SortCount` of 2.
        /// </summary>
        public override int SortCount {
            get { return DataController.SortInfo.Count - GroupCount; }
        }
        #endregion
        #region Formatting
        protected internal string GetColumnDisplayText(int sourceIndex, IDataGrid.IColumn column, object value) {
            // `GetDisplayText` takes a controller row, so the list-source index is mapped to one
            // first.
            int controllerRow = dataController.GetControllerRow(sourceIndex);
            return GridView.GetDisplayText(value, controllerRow, column.FieldName);
        }
        #endregion
    }
    public class GridFilterData : BaseGridColumnData {
        public GridFilterData(IDataGrid gridView, GridDataController dataController)
            : base(gridView, dataController) { }
        protected override GridDataColumnInfo CreateColumnInfo(IDataGrid.IColumn column) {
            GridDataColumnInfo info = base.CreateColumnInfo(column);
            // A column gets an info only when it filters by display text.
            info.Required = column.FilterMode == DataFilterMode.DisplayText;
            return info;
        }
    }
    public class GridSearchFilterData : GridFilterData {
        public GridSearchFilterData(IDataGrid gridView, GridDataController dataController)
            : base(gridView, dataController) { }
        protected override GridDataColumnInfo CreateColumnInfo(IDataGrid.IColumn column) {
            // With no sort client, `names` stays null and no column is required, so search data
            // stores nothing.
            string[] names = DataController.SortClient != null ? DataController.SortClient.GetFindByPropertyNames() : null;
            GridDataColumnInfo info = new GridDataColumnInfo(this, column, GridView);
            // A column is selected when its field name appears among the sort client's find-by
            // property names; the match is exact and case-sensitive.
            info.Required = names != null && Array.IndexOf(names, column.FieldName) != -1;
            return info;
        }
    }
    public class GridColumnSortData : BaseGridColumnData {
        public GridColumnSortData(IDataGrid gridView, GridDataController dataController)
            : base(gridView, dataController) { }
        /// <summary>
        /// Returns the sort-specific info so its `Required` getter can consider sort mode and group
        /// interval copied from the column.
        /// </summary>
        protected override GridDataColumnInfo CreateColumnInfo(IDataGrid.IColumn column) {
            GridDataColumnSortInfo info = new GridDataColumnSortInfo(this, column, GridView);
            info.SortMode = column.SortMode;
            info.GroupInterval = column.GroupInterval;
            return info;
        }
        /// <summary>
        /// Yields null when the stored info for the column is missing or is not a sort info.
        /// </summary>
        public GridDataColumnSortInfo GetSortInfo(DataColumnInfo column) {
            return GetInfo(column) as GridDataColumnSortInfo;
        }
        protected override string[] GetOutlookLocalizedStrings() {
            return GridView.GetOutlookLocalizedGroupIntervals();
        }
    }
    /// <summary>
    /// Per-column info that forwards display text and custom group and sort decisions to the grid.
    /// </summary>
    public class GridDataColumnInfo : BaseGridColumnInfo {
#region Fields
        IDataGrid dataGridView;
#endregion
        public GridDataColumnInfo(BaseGridColumnData data, IDataGrid.IColumn column, IDataGrid dataGridView)
            : base(data, column) {
            this.dataGridView = dataGridView;
        }
#region Properties
        protected BaseGridColumnData Data {
            get { return base.Data as BaseGridColumnData; }
        }
        new public IDataGrid.IColumn Column {
            get { return base.Column as IDataGrid.IColumn; }
        }
#endregion
#region Format
        /// <summary>
        /// Passes the list-source index on unchanged; `BaseGridColumnData` does the row mapping.
        /// </summary>
        public override string GetDisplayText(int listSourceIndex, object val) {
            return Data.GetColumnDisplayText(listSourceIndex, Column, val);
        }
#endregion
        protected override int? RaiseCustomGroup(int listSourceRow1, int listSourceRow2, object value1, object value2, ColumnSortOrder columnSortOrder) {
            bool? group = dataGridView.RaiseCustomColumnGroup(Column, listSourceRow1, listSourceRow2, value1, value2);
            // Maps the grid's answer to a comparison value: true becomes 0, false becomes -1, and
            // no answer stays null.
            return group.HasValue ? group.Value ? 0 : -1 : (int?)null;
        }
        /// <summary>
        /// The grid's result is returned as is; the sort order argument is not forwarded.
        /// </summary>
        protected override int? RaiseCustomSort(int listSourceRow1, int listSourceRow2, object value1, object value2, ColumnSortOrder sortOrder) {
            return dataGridView.RaiseCustomColumnSort(Column, listSourceRow1, listSourceRow2, value1, value2);
        }
    }
    public class GridDataColumnSortInfo : GridDataColumnInfo {
        public GridDataColumnSortInfo(GridColumnSortData data, IDataGrid.IColumn column, IDataGrid dataGridView)
            : base(data, column, dataGridView) {
        }
        /// <summary>
        /// True if any of three rules holds, so assigning false through the setter does not make
        /// the getter false when sort mode or group interval require the column.
        /// </summary>
        public override bool Required {
            get {
                if (base.Required) return true;
                // For example, a column with `SortMode` Custom is required even when the base flag
                // is false.
                if (SortMode == ColumnSortMode.Custom || SortMode == ColumnSortMode.DisplayText) return true;
                // Any group interval other than `Default` or `Value` makes the column required.
                if (GroupInterval != ColumnGroupInterval.Default && GroupInterval != ColumnGroupInterval.Value) return true;
                return false;
            }
            // Only the base flag is stored; the other two rules are recomputed on each read.
            set {
                base.Required = value;
            }
        }
        public string GetColumnGroupFormatString() {
            FormatInfo format = GetColumnGroupFormat();
            // Returns an empty string rather than null when the column has no group format.
            return format != null ? format.FormatString : string.Empty;
        }
    }
}
