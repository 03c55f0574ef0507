/*
 * Routes every edit-view call for a template column to one of two providers, chosen per row. Rows
 * where the column has an edit template use the template provider, and all other rows use the
 * default provider. The choice is made again on each call, so calls for a row reach the same
 * provider only while the column's template result for that row stays the same.
 */
using System;
using Android.Content;
using Android.Views;
using DevExpress.Android.Grid;
using DevExpress.Android.Grid.Models.Appearance;
using DevExpress.Android.Grid.Providers;
using Java.Lang;
using Microsoft.Maui.Controls;
using DevExpress.Maui.DataGrid.Internal;
using AndroidView = Android.Views.View;
using AndroidStyle = Android.Resource.Style;
namespace DevExpress.Maui.DataGrid.Android.Internal {
	public class ComplexEditViewProvider : Java.Lang.Object, IEditViewProvider {
		readonly Context context;
		readonly TemplateColumn templateColumn;
		readonly IEditViewProvider templateEditViewProvider;
		readonly IEditViewProvider defaultEditViewProvider;
		public ComplexEditViewProvider(Context context, TemplateColumn column, IEditViewProvider templateEditViewProvider, IEditViewProvider defaultEditViewProvider) {
			this.context = context;
			templateColumn = column;
			this.templateEditViewProvider = templateEditViewProvider;
			this.defaultEditViewProvider = defaultEditViewProvider;
		}
		/// <summary>
		/// Returns true whichever provider handles the row, and the inner providers' own values are
		/// not consulted.
		/// </summary>
		public bool IsPaddingInEditor { get => true; }
		public AndroidView GetEditableView(Context context, int rowIndex) {
			return GetActualViewProvider(rowIndex).GetEditableView(context, rowIndex);
		}
		public void Open(bool isTapInCell, int rowIndex) {
			GetActualViewProvider(rowIndex).Open(isTapInCell, rowIndex);
		}
		public void SetRequestUpdateRunnable(IRunnable requestUpdateRunnable, int rowIndex) {
			GetActualViewProvider(rowIndex).SetRequestUpdateRunnable(requestUpdateRunnable, rowIndex);
		}
		public string SubmitEditValue(AndroidView editableView, int rowIndex) {
			return GetActualViewProvider(rowIndex).SubmitEditValue(editableView, rowIndex);
		}
		public void UpdateAppearance(AppearanceBase appearance, int rowIndex) {
			GetActualViewProvider(rowIndex).UpdateAppearance(appearance, rowIndex);
		}
		public void UpdateAppearance(int rowIndex) {
			GetActualViewProvider(rowIndex).UpdateAppearance(rowIndex);
		}
		public void UpdateContent(int rowIndex) {
			GetActualViewProvider(rowIndex).UpdateContent(rowIndex);
		}
		/// <summary>
		/// Example: if GetEditTemplate(5) returns null, row 5 is opened, submitted and updated by
		/// the default provider. Any non-null template sends it to the template provider.
		/// </summary>
		IEditViewProvider GetActualViewProvider(int rowIndex) {
			return templateColumn.GetEditTemplate(rowIndex) == null ? defaultEditViewProvider : templateEditViewProvider;
		}
	}
}
