/*
 * Supplies Android cell views for a template column whose template can select no template for a
 * given cell. Each cell is wrapped in a ViewContainer whose child is either a templated
 * DXGridViewContainer or a view from the wrapped native provider. UpdateContent swaps between the
 * two as the selection result changes when a cell is rebound. UpdateAppearance only records the
 * column model and the per-row custom appearance, and these reach a native child at the next
 * UpdateContent.
 */
using Android.Content;
using Android.Views;
using DevExpress.Android.Grid.Models;
using DevExpress.Android.Grid.Models.Appearance;
using DevExpress.Android.Grid.Models.Columns;
using DevExpress.Android.Grid.Providers;
using DevExpress.Maui.Core.Internal;
using DevExpress.Maui.DataGrid.Internal;
using Microsoft.Maui.Controls;
using System.Collections.Generic;

namespace DevExpress.Maui.DataGrid.Android.Internal {
	public class TemplateSelectorViewProvider : ViewProviderBase, IViewProvider {
		readonly IViewProvider nativeViewProvider;
		readonly TemplateColumn gridColumn;
		/// <summary>
		/// Stays null until UpdateAppearance first runs; it is only passed on to the native
		/// provider.
		/// </summary>
		GridColumnModel gridColumnModel;
		DataTemplate ViewTemplate => gridColumn.DisplayTemplate;
		DataTemplate FilterViewTemplate => gridColumn.FilterDisplayTemplate ?? gridColumn.DisplayTemplate;
		/// <summary>
		/// Custom appearance keyed by row index, kept between UpdateAppearance and UpdateContent.
		/// </summary>
		readonly Dictionary<int, AppearanceBase> customAppearanceCache = new Dictionary<int, AppearanceBase>();
		public TemplateSelectorViewProvider(Context context, DataGridView gridView, ICellDataProvider dataProvider, TemplateColumn gridColumn, IViewProvider nativeViewProvider) 
			: base(context, gridView) {
			this.gridColumn = gridColumn;
			this.nativeViewProvider = nativeViewProvider;
		}
		public View RequestView(Context context, int rowIndex) {
			// The outer ViewContainer stays with the cell, so UpdateContent can replace only its
			// child.
			return new ViewContainer(context) { Child = GetContainer(context, GetActualTemplate(rowIndex), rowIndex) };
		}
		View GetNativeView() {
			// The native view is requested with int.MinValue as row index because it is not tied
			// to a row here; UpdateContent fills its content later.
			return nativeViewProvider.RequestView(context, int.MinValue);
		}
		protected View GetContainer(Context context, DataTemplate dataTemplate, int rowIndex) {
			object bindingContext = GetBindingContext(rowIndex, gridColumn.FieldName, null);
			DataTemplate actualDataTemplate = dataTemplate.SelectTemplate(bindingContext, dataGridView);
			// A null selection makes the cell fall back to the native provider's view instead of a
			// template.
			if(actualDataTemplate == null) {
				return GetNativeView();
			}
			else {
				return GetTemplatedView(actualDataTemplate, bindingContext);
			}
		}

		public void UpdateContent(View view, IDataProvider dataProvider, string fieldName, int rowIndex) {
			DataTemplate actualDataTemplate = GetActualTemplate(rowIndex);
			var bindingContext = GetBindingContext(rowIndex, gridColumn.FieldName, null);
			ViewContainer containerView = (ViewContainer)view;
			DataTemplate actualTemplate = actualDataTemplate.SelectTemplate(bindingContext, dataGridView);
			if(actualTemplate != null) {
				// When the child is a native view, a templated view is built before updating it;
				// an existing templated child is reused.
				if(!(containerView.Child is DXGridViewContainer)) {
					containerView.Child = GetTemplatedView(actualTemplate, bindingContext);
				}
				// The unresolved template is passed so UpdateContentCore can select again; if that
				// gives null, the lambda turns the CellData into its Value text for the default
				// label.
				UpdateContentCore((DXGridViewContainer)containerView.Child, actualDataTemplate, GetBindingContext(rowIndex, gridColumn.FieldName, null), (bindingContext) => ((CellData)bindingContext).Value?.ToString(), rowIndex);
			}
			else {
				// When going back to native, the templated child returns to the shared free-view
				// cache before the native view replaces it.
				if(containerView.Child is DXGridViewContainer) {
					RecycleViewCore(containerView.Child);
					containerView.Child = GetNativeView();
				}
				
				// Uses the appearance cached for this row, or null if none was recorded.
				nativeViewProvider.UpdateAppearance(containerView.Child, gridColumnModel, customAppearanceCache.GetValueOrDefault(rowIndex), rowIndex);
				nativeViewProvider.UpdateContent(containerView.Child, dataProvider, fieldName, rowIndex);
			}
		}

		public void UpdateAppearance(View view, GridColumnModel gridColumnModel, AppearanceBase customAppearance, int rowIndex) {
			// A null appearance removes the entry so that a reused row index does not keep an old
			// appearance.
			if(customAppearance != null) {
				customAppearanceCache[rowIndex] = customAppearance;
			} else {
				customAppearanceCache.Remove(rowIndex);
			}
			this.gridColumnModel = gridColumnModel;
		}

		/// <summary>
		/// Negative row indexes mean the filter row, which uses FilterDisplayTemplate when it is
		/// set and DisplayTemplate otherwise.
		/// </summary>
		DataTemplate GetActualTemplate(int rowIndex) => rowIndex >= 0 ? ViewTemplate : FilterViewTemplate;
	}
}
