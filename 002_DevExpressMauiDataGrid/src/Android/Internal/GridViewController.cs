/*
 * Maps the platform-neutral IGridView calls of a DataGridView onto the native Android GridControl
 * it wraps. Most members forward a flag or an index directly. Changes to headers, template columns
 * and column layout rebuild native models from the DataGridView through ModelFactory. Row
 * settings, grid style and appearance changes all go through Rebuild, which reapplies settings and
 * then refreshes rows. Sizes arrive in device-independent units and are converted to pixels
 * against the control's Context before they reach the native side.
 */
using System;
using Android.Content;
using DevExpress.Android.Grid;
using DevExpress.Android.Grid.Extensions;
using DevExpress.Maui.Core.Internal;
using DevExpress.Maui.DataGrid.Internal;
using DevExpress.Utils;
using Java.Lang;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Compatibility.Platform.Android;
using Microsoft.Maui.Platform;
using Application = Microsoft.Maui.Controls.Application;
using Color = Android.Graphics.Color;
namespace DevExpress.Maui.DataGrid.Android.Internal {
	public class GridViewController : IGridView, IDisposable {
		readonly GridControl gridControl;
		public GridViewController(GridControl gridControl) {
			Guard.ArgumentNotNull(gridControl, nameof(gridControl));
			this.gridControl = gridControl;
		}
		void IGridView.UpdateHeaders(DataGridView grid) {
			// Regenerates every header column model from the grid's current columns instead of
			// patching the existing header.
			gridControl.UpdateHeaderView(ModelFactory.GetGridColumnModels(gridControl.Context, grid, grid));
		}
		public void MoveRow(int fromIndex, int toIndex, Action completion) {
			// The managed completion is wrapped in a Java Runnable so it can be handed to the
			// native control as a callback.
			gridControl.NotifyItemMoved(fromIndex, toIndex, new Java.Lang.Runnable(completion));
		}
		void IGridView.UpdateHeaderSettings(DataGridView grid) {
			// Replaces the whole native control model; template column updates below take the same
			// path.
			gridControl.SetGridControlModel(ModelFactory.GetModel(grid, gridControl, gridControl.Context));
		}
		void IGridView.UpdateTotalSummaries() {
			gridControl.UpdateTotalSummary();
		}
		void IGridView.UpdateTotalSummaryPanel(DataGridView grid) {
			gridControl.PopulateTotalSummary();
		}
		void IGridView.UpdateRowSettings(DataGridView grid) {
			(this as IGridView).Rebuild(grid);
		}
		void IGridView.UpdateRows() {
			UpdateRowsCore();
		}
		void IGridView.UpdateTemplateColumn(DataGridView grid) {
			gridControl.SetGridControlModel(ModelFactory.GetModel(grid, gridControl, gridControl.Context));
		}
		public void UpdateGridStyle(DataGridView grid) {
			(this as IGridView).Rebuild(grid);
		}
		public void ScrollToColumn(int index) {
			gridControl.ScrollToColumn(index);
		}
		void IGridView.ScrollToRow(int index) {
			gridControl.ScrollToRow(index);
		}
		/// <summary>
		/// Settings are applied before the row refresh, so the refreshed rows pick up the new
		/// settings.
		/// </summary>
		void IGridView.Rebuild(DataGridView grid) {
			ModelFactory.UpdateSettings(grid, gridControl, gridControl.Context);
			UpdateRowsCore();
		}
		void IGridView.UpdatePullToRefresh(bool isActive) {
			gridControl.SetPullToRefreshEnabled(isActive);
		}
		void IGridView.UpdateLoadMore(bool isActive) {
			gridControl.SetLoadMoreEnabled(isActive);
		}
		void IGridView.UpdateShouldRequestCustomCellAppearance(bool should) {
			gridControl.SetUpdateShouldRequestCustomCellStyle(should);
		}
		void IGridView.EndRefreshing() {
			gridControl.SetRefreshing(false);
		}
		void IGridView.UpdateAppearance(DataGridView grid) {
			(this as IGridView).Rebuild(grid);
		}
		bool IGridView.OpenInplaceEditor(EditRowViewModel viewModel, int rowVisibleIndex, int columnIndex) {
			return gridControl.OpenInplaceEditor(rowVisibleIndex, columnIndex);
		}
		bool IGridView.CloseInplaceEditor(bool applyChanges) {
			return gridControl.CloseInplaceEditor(applyChanges);
		}
		void IGridView.SetFocusedRowIndex(int visibleIndex) {
			gridControl.FocusedRowIndex = visibleIndex;
		}
		void IGridView.UpdateSwipeItemsAppearance(DataGridView grid) {
			var models = SwipeHelper.CreateSwipeButtonModels(grid, gridControl.Context);
			gridControl.SetSwipeButtons(models);
		}
		void IGridView.UpdateAllowCascadeUpdate(bool isActive) {
			gridControl.SetCascadeUpdateEnabled(isActive);
		}
		void IGridView.UpdateAllowVirtualHorizontalScrolling(bool value) {
			gridControl.SetHorizontalVirtualizationEnabled(value);
		}
		void IGridView.UpdateShowFilterRow(bool value) {
			gridControl.SetFilterRowVisible(value);
		}
		void IGridView.UpdateShowFilterIcon(bool value) {
			gridControl.SetShowFilterIcon(value);
		}
		void IGridView.UpdateShowFilterIcon(bool? value, int columnIndex) {
			gridControl.SetShowFilterIcon(FormsToNativeConverter.ToBoolean(value), columnIndex);
		}
		void IGridView.UpdateFilterRowHeight(double value) {
			// Converts dips to pixels and drops the fraction; at density 2, 40.5 dip gives 81
			// pixels and 40.3 dip gives 80.
			gridControl.SetFilterRowHeight((int)gridControl.Context.DXToPixels(value));
		}
		void IGridView.UpdateMaximumHeight(double value) {
			// DXMaxToPixels clamps values beyond the int pixel range, so an unbounded size such as
			// double.PositiveInfinity becomes int.MaxValue instead of overflowing.
			gridControl.MaximumHeight = gridControl.Context.DXMaxToPixels(value);
		}
		void IGridView.UpdateMaximumWidth(double value) {
			gridControl.MaximumWidth = gridControl.Context.DXMaxToPixels(value);
		}
		void IGridView.UpdateRow(int visibleIndex) {
			gridControl.UpdateRow(visibleIndex);
		}
		/// <summary>
		/// Shared by UpdateRows and Rebuild so both refresh rows the same way.
		/// </summary>
		void UpdateRowsCore() {
			gridControl.UpdateRows();
		}
		void IGridView.UpdateColumnLayout(DataGridView grid) {
			gridControl.UpdateColumnsLayout(ModelFactory.GetModel(grid, gridControl, gridControl.Context));
		}
		void IGridView.SetReduceHeightToContent(bool reduceHeightToContent) {
			gridControl.SetReduceHeightToContent(reduceHeightToContent);
		}
		void IDisposable.Dispose() {
		}
	}
}
