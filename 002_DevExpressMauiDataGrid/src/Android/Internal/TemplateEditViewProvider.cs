/*
 * Edits template-column cells through a templated MAUI editor that is bound to the cell's CellData
 * and wrapped in a native container. GetEditableView builds the editor and keeps it for Open. The
 * auto filter row's value goes to the column's filter instead of through the data provider.
 */
using Android.Nfc;
using Android.Runtime;
using Android.Views;
using DevExpress.Android.Grid;
using DevExpress.Android.Grid.Models.Appearance;
using DevExpress.Android.Grid.Providers;
using DevExpress.Maui.DataGrid.Internal;
using Java.Lang;
using Microsoft.Maui.Controls;
using AndroidContext = Android.Content.Context;
using AndroidView = Android.Views.View;
namespace DevExpress.Maui.DataGrid.Android.Internal {
	public class TemplateEditViewProvider : ViewProviderBase, IEditViewProvider {
		const int AutoFilterRowHandle = -2147483647;
		protected readonly ICellDataProvider dataProvider;
		readonly TemplateColumn gridColumn;
		protected IRunnable requestUpdateRunnable;
		VisualElement element;
		public bool IsPaddingInEditor { get => true; }
		public TemplateEditViewProvider(AndroidContext context, DataGridView gridView, ICellDataProvider dataProvider, TemplateColumn column) : base(context, gridView) {
			gridColumn = column;
			this.dataProvider = dataProvider;
		}
		public AndroidView GetEditableView(AndroidContext context, int rowIndex) {
			var cellData = GetBindingContext(rowIndex, gridColumn.FieldName);
			var container = gridColumn.CreateTemplatedEditor(rowIndex, cellData);
			var viewContainer = new DXGridViewContainer(this.context, container, null);
			element = container;
			// For the auto filter row, each change of Value is applied to the filter at once with
			// false, and the final submit applies it again with true.
			if(rowIndex == AutoFilterRowHandle) {
				cellData.PropertyChanged += (s, e) => { if(e.PropertyName == "Value") gridColumn.ApplyAutoFilterValue(cellData.Value, false); };
			}
			return viewContainer;
		}
		public string SubmitEditValue(AndroidView view, int rowIndex) {
			var viewContainer = (DXGridViewContainer)view;
			var data = viewContainer.Element.BindingContext as CellData;
			// Nothing is written and null is returned when the binding context is not a CellData
			// or its value did not change.
			if(data?.IsValueChanged != true)
				return null;
			if(rowIndex == AutoFilterRowHandle) {
				gridColumn.ApplyAutoFilterValue(data.Value, true);
				return null;
			}
			return dataProvider.SetValue(gridColumn.FieldName, rowIndex, data.Value);
		}
		/// <summary>
		/// Update requests, appearance refreshes and content refreshes have no effect for templated
		/// editors.
		/// </summary>
		public void SetRequestUpdateRunnable(IRunnable runnable, int rowIndex) {
		}
		public void UpdateAppearance(AppearanceBase appearance, int rowIndex) {
		}
		public void UpdateAppearance(int rowIndex) {
		}
		public void UpdateContent(int rowIndex) {
		}
		/// <summary>
		/// Acts on the editor from the latest GetEditableView call, whatever rowIndex is passed.
		/// </summary>
		public void Open(bool tapInCell, int rowIndex) {
			gridColumn.OnOpenEditableView(element);
		}
	}
}
