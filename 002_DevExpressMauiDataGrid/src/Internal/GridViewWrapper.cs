/*
 * Queues change requests for a platform grid view and applies them in one batched pass on the
 * grid's dispatcher. Each Update method sets a pending flag and schedules at most one callback.
 * DoInvalidate then runs every pending action in a fixed order and clears its flag. A pending
 * rebuild cancels most other pending updates. BeginUpdate and EndUpdate suspend scheduling so that
 * a series of changes costs a single pass. The editor, row-move and refresh methods flush pending
 * work synchronously before they call the view.
 */
namespace DevExpress.Maui.DataGrid.Internal {
    using DevExpress.Maui.Core.Internal;
    using System;

    internal class GridViewWrapper : IDisposable {
        DataGridView grid;
        IGridView view;
        /// <summary>
        /// True while a dispatched callback is queued but has not yet started.
        /// </summary>
        bool invalidate;
        bool disposed;
        internal IGridView RealView { get => view; }
        /// <summary>
        /// While locked, requests only set their flags; InvalidateCore and DoInvalidate both return
        /// early until EndUpdate.
        /// </summary>
        readonly Locker invalidateLocker = new Locker();

        public GridViewWrapper(DataGridView grid, IGridView view) {
            this.grid = grid;
            this.view = view;
        }
        bool rebuild;
        bool scrollToColumn;
        bool scrollToRow;
        bool focusedRowIndex;
        bool updateAppearance;
        bool updateColumnLayout;
        bool updateGridStyle;
        bool updateHeaders;
        bool updateHeaderSettings;
        bool updateRows;
        bool updateRowSettings;
        bool updateTotalSummaries;
        bool updateTotalSummaryPanel;
        bool updateShowFilterIcon;
        bool updateShowFilterRow;
        bool updateSwipeItemsAppearance;
        bool updateShouldRequestCustomCellAppearance;
        bool updateReduceHeightToContent;
        bool updateAllowCascadeUpdate;
        bool updateAllowVirtualHorizontalScrolling;
        bool updateFilterRowHeight;
        bool updateMaximumWidth;
        bool updateMaximumHeight;
        bool updateLoadMore;
        bool updatePullToRefresh;
        bool updateTemplateColumn;
        /// <summary>
        /// Target values for the scroll and focus requests. Only the latest value set before the
        /// pass is used, so ScrollToRow(5) followed by ScrollToRow(9) scrolls once, to row 9.
        /// </summary>
        int scrollToColumnValue;
        int scrollToRowValue;
        int focusedRowIndexValue;

        void DoInvalidate() {
            // The synchronous methods below also call this directly, so the same guard keeps them
            // from flushing during an update block or after disposal.
            if(disposed || invalidateLocker) return;
            // A rebuild covers these updates, so their flags are dropped. updateTemplateColumn and
            // the scroll and focus requests stay pending and still run after the rebuild.
            if(rebuild) {
                updateShouldRequestCustomCellAppearance = false;
                updateAppearance = false;
                updateColumnLayout = false;
                updateGridStyle = false;
                updateHeaders = false;
                updateHeaderSettings = false;
                updateRows = false;
                updateRowSettings = false;
                updateTotalSummaries = false;
                updateTotalSummaryPanel = false;
                updateShowFilterIcon = false;
                updateShowFilterRow = false;
                updateSwipeItemsAppearance = false;
                updateReduceHeightToContent = false;
                updateAllowCascadeUpdate = false;
                updateAllowVirtualHorizontalScrolling = false;
                updateFilterRowHeight = false;
                updateMaximumHeight = false;
                updateMaximumWidth = false;
                updateLoadMore = false;
                updatePullToRefresh = false;
            }

            // The order is fixed: rebuild first, then settings and content updates, with template
            // column, scrolling and focus last, after the layout-affecting updates of the same
            // pass.
            RunIfPending(ref rebuild,                             () => view.Rebuild(grid));
            RunIfPending(ref updateShouldRequestCustomCellAppearance, () => view.UpdateShouldRequestCustomCellAppearance(grid.ShouldRaiseCustomCellAppearance));
            RunIfPending(ref updateAppearance,                    () => view.UpdateAppearance(grid));
            RunIfPending(ref updateColumnLayout,                  () => view.UpdateColumnLayout(grid));
            RunIfPending(ref updateGridStyle,                     () => view.UpdateGridStyle(grid));
            RunIfPending(ref updateHeaders,                       () => view.UpdateHeaders(grid));
            RunIfPending(ref updateHeaderSettings,                () => view.UpdateHeaderSettings(grid));
            RunIfPending(ref updateRows,                          () => view.UpdateRows());
            RunIfPending(ref updateRowSettings,                   () => view.UpdateRowSettings(grid));
            RunIfPending(ref updateTotalSummaries,                () => view.UpdateTotalSummaries());
            RunIfPending(ref updateTotalSummaryPanel,             () => view.UpdateTotalSummaryPanel(grid));
            RunIfPending(ref updateShowFilterIcon,                () => view.UpdateShowFilterIcon(grid.ShowFilterIcon));
            RunIfPending(ref updateShowFilterRow,                 () => view.UpdateShowFilterRow(grid.ShowAutoFilterRow));
            RunIfPending(ref updateSwipeItemsAppearance,          () => view.UpdateSwipeItemsAppearance(grid));
            RunIfPending(ref updateReduceHeightToContent,         () => view.SetReduceHeightToContent(grid.ReduceHeightToContent));
            RunIfPending(ref updateAllowCascadeUpdate,            () => view.UpdateAllowCascadeUpdate(grid.AllowCascadeUpdate));
            RunIfPending(ref updateAllowVirtualHorizontalScrolling, () => view.UpdateAllowVirtualHorizontalScrolling(grid.AllowVirtualHorizontalScrolling));
            RunIfPending(ref updateFilterRowHeight,               () => view.UpdateFilterRowHeight(grid.AutoFilterRowHeight));
            RunIfPending(ref updateMaximumHeight,                 () => view.UpdateMaximumHeight(grid.MaximumHeightRequest));
            RunIfPending(ref updateMaximumWidth,                  () => view.UpdateMaximumWidth(grid.MaximumWidthRequest));
            RunIfPending(ref updateLoadMore,                      () => view.UpdateLoadMore(grid.IsLoadMoreEnabled));
            RunIfPending(ref updatePullToRefresh,                 () => view.UpdatePullToRefresh(grid.IsPullToRefreshEnabled));
            RunIfPending(ref updateTemplateColumn,                () => view.UpdateTemplateColumn(grid));
            RunIfPending(ref scrollToColumn,                      () => view.ScrollToColumn(scrollToColumnValue));
            RunIfPending(ref scrollToRow,                         () => view.ScrollToRow(scrollToRowValue));
            RunIfPending(ref focusedRowIndex,                     () => view.SetFocusedRowIndex(focusedRowIndexValue));
        }
        void Invalidate(ref bool flag) {
            // The flag is set even when scheduling is suppressed, so the request survives a
            // BeginUpdate block and runs after EndUpdate.
            flag = true;
            InvalidateCore();
        }
        /// <summary>
        /// At most one callback is queued at a time, and the invalidate field marks it as pending
        /// until the callback starts, so a request made during the pass queues the next one.
        /// </summary>
        void InvalidateCore() {
            if(invalidate || invalidateLocker) return;
            invalidate = true;
            bool dispatched = grid.Dispatcher.Dispatch(() => {
                invalidate = false;
                DoInvalidate();
            });
            // If the dispatcher refuses the work, the pending marker is reset so a later request
            // can schedule again; the flags stay set until then.
            if(!dispatched)
                invalidate = false;
        }
        public void BeginUpdate() {
            // Requests made after this only set their flags until EndUpdate is called.
            invalidateLocker.Lock();
        }
        public void EndUpdate() {
            invalidateLocker.Unlock();
            // Schedules one pass for everything flagged while locked; if the locker still reports
            // locked, nothing is scheduled.
            InvalidateCore();
        }

        public void Rebuild() => Invalidate(ref rebuild);

        public void ScrollToColumn(int index) {
            scrollToColumnValue = index;
            Invalidate(ref scrollToColumn);
        }
        public void ScrollToRow(int index) {
            scrollToRowValue = index;
            Invalidate(ref scrollToRow);
        }
        public void SetFocusedRowIndex(int visibleIndex) {
            focusedRowIndexValue = visibleIndex;
            Invalidate(ref focusedRowIndex);
        }

        public void UpdateAppearance() => Invalidate(ref updateAppearance);
        public void UpdateColumnLayout() => Invalidate(ref updateColumnLayout);
        public void UpdateGridStyle() => Invalidate(ref updateGridStyle);
        public void UpdateHeaders() => Invalidate(ref updateHeaders);
        public void UpdateHeaderSettings() => Invalidate(ref updateHeaderSettings);
        public void UpdateRows() => Invalidate(ref updateRows);
        public void UpdateRowSettings() => Invalidate(ref updateRowSettings);
        public void UpdateTotalSummaries() => Invalidate(ref updateTotalSummaries);
        public void UpdateTotalSummaryPanel() => Invalidate(ref updateTotalSummaryPanel);
        public void UpdateSwipeItemsAppearance() => Invalidate(ref updateSwipeItemsAppearance);
        public void UpdateShowFilterIcon() => Invalidate(ref updateShowFilterIcon);
        public void UpdateShowFilterRow() => Invalidate(ref updateShowFilterRow);
        public void UpdateShouldRequestCustomCellAppearance() => Invalidate(ref updateShouldRequestCustomCellAppearance);
        public void UpdateReduceHeightToContent() => Invalidate(ref updateReduceHeightToContent);
        public void UpdateAllowCascadeUpdate() => Invalidate(ref updateAllowCascadeUpdate);
        public void UpdateAllowVirtualHorizontalScrolling() => Invalidate(ref updateAllowVirtualHorizontalScrolling);
        public void UpdateFilterRowHeight() => Invalidate(ref updateFilterRowHeight);
        public void UpdateMaximumWidth() => Invalidate(ref updateMaximumWidth);
        public void UpdateMaximumHeight() => Invalidate(ref updateMaximumHeight);
        public void UpdateLoadMore() => Invalidate(ref updateLoadMore);
        public void UpdatePullToRefresh() => Invalidate(ref updatePullToRefresh);
        /// <summary>
        /// Unlike the flag-based methods, this method and UpdateRow call the view at once, without
        /// batching and without flushing pending work.
        /// </summary>
        public void UpdateShowFilterIcon(bool? value, int columnIndex) => view.UpdateShowFilterIcon(value, columnIndex); 
        public void UpdateRow(int visibleIndex) => view.UpdateRow(visibleIndex);
        public void UpdateTemplateColumn() => Invalidate(ref updateTemplateColumn);
        public void MoveRow(int fromIndex, int toIndex, Action completion) {
            // Flushes pending updates first so the view moves the row against its current state;
            // this flush is skipped while updates are suspended or after disposal.
            DoInvalidate();
            view.MoveRow(fromIndex, toIndex, completion);
        }

        public bool OpenInplaceEditor(EditRowViewModel viewModel, int rowVisibleIndex, int columnIndex) {
            DoInvalidate();
            return view.OpenInplaceEditor(viewModel, rowVisibleIndex, columnIndex);
        }
        public bool CloseInplaceEditor(bool applyChanges) {
            DoInvalidate();
            return view.CloseInplaceEditor(applyChanges);
        }
        public void EndRefreshing() {
            DoInvalidate();
            view.EndRefreshing();
        }

        /// <summary>
        /// The flag is cleared only after the action returns, so an exception leaves the request
        /// pending for the next pass.
        /// </summary>
        static internal void RunIfPending(ref bool flag, Action action) {
            if(flag)
                action();
            flag = false;
        }
        public void Dispose() {
            // A callback already queued then sees disposed and returns without touching the view.
            view.Dispose();
            disposed = true;
        }
    }
}
