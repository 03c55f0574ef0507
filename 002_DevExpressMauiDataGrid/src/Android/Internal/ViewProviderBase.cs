/*
 * Shared base for the Android cell and summary view providers: it turns MAUI DataTemplates into
 * native DXGridViewContainer views and reuses them through a free-view cache that the handler
 * keeps for each DataGridView. GetTemplatedView takes a free view made from the same template when
 * one exists and creates a new one otherwise. RecycleViewCore and StoreAsFree put views back into
 * the cache, and UpdateContentCore rebinds an existing container to new CellData.
 */
using Android.Content;
using DevExpress.Maui.Core.Internal;
using DevExpress.Maui.DataGrid.Internal;
using Math = System.Math;
using Microsoft.Maui.Controls;
using Android.Views;
using System;
using DevExpress.Android.Grid.Providers;
using DevExpress.Maui.DataGrid.Android.Internal;
using Microsoft.Maui.Platform;
using DevExpress.Maui.DataGrid.Android;

namespace DevExpress.Maui.DataGrid.Android.Internal {
	public class ViewProviderBase : Java.Lang.Object {
		#region DefaultTemplate
		DataTemplate defaultTemplate;
		/// <summary>
		/// Built lazily, once per provider: a Label whose Text is bound to DefaultTemplatePath on
		/// the binding context, used whenever a template resolves to null.
		/// </summary>
		protected virtual DataTemplate DefaultTemplate {
			get {
				if(defaultTemplate == null) {
					defaultTemplate = new DataTemplate(() => {
						var label = new Label();
						label.SetBinding(Label.TextProperty, new Binding() { Path = DefaultTemplatePath });
						return label;
					});
				}
				return defaultTemplate;
			}
		}
		protected virtual string DefaultTemplatePath => string.Empty;

		#endregion

		protected readonly Context context;
		protected readonly DataGridView dataGridView;
		protected readonly FreeTemplatedViewsCache tempatedViewsCache;
		public ViewProviderBase(Context context, DataGridView dataGridView) {
			this.context = context;
			this.dataGridView = dataGridView;
			// The cache is shared by every provider of the same grid, so a view recycled by one
			// provider can be handed out by another for the same template.
			tempatedViewsCache = DataGridViewHandler.GetFreeTemplatedViewsCache(dataGridView);
		}
		protected void RecycleViewCore(View view) {
			DXGridViewContainer container = (DXGridViewContainer)view;
			// The view is keyed by its container's template so only requests for that template get
			// it back; removing it from its parent lets it be attached to another cell.
			tempatedViewsCache.PutFreeView(container.Template, container);
			container.RemoveFromParent();
		}
		protected View GetContainer(DataTemplate dataTemplate, CellData bindingContext) {
			DataTemplate actualDataTemplate = dataTemplate.SelectTemplate(bindingContext, dataGridView);
			return GetTemplatedView(actualDataTemplate, bindingContext);
		}
		protected DXGridViewContainer GetTemplatedView(DataTemplate template, object bindingContext) {
			if(template == null) {
				template = DefaultTemplate;
			}
			if(tempatedViewsCache.TryGetFreeView(template, out DXGridViewContainer viewContainer)) {
				// On reuse, BindingContext is only assigned when it differs, which skips rebinding
				// an unchanged cell.
				if(viewContainer.Element.BindingContext != bindingContext) {
					viewContainer.Element.BindingContext = bindingContext;
				}
				return viewContainer;
			}

			// Template content must be a VisualElement or the cast throws; setting Parent to the
			// grid places the element in the grid's element tree.
			VisualElement resultView = (VisualElement)template.CreateContent();
			resultView.BindingContext = bindingContext;
			resultView.Parent = dataGridView;
			return new DXGridViewContainer(context, resultView, template);
		}

		protected CellData GetBindingContext(int rowIndex, string fieldName, object reuseCellData) {
			return dataGridView.UpdateOrCreateCellData(rowIndex, fieldName, reuseCellData);
		}

		protected void UpdateContentCore(DXGridViewContainer container, DataTemplate dataTemplate, object bindingContext, Func<object, object> getBindingContectIfTemplateNull, int rowIndex) {
			//The use of recycling for templates of this type leads to a problem.
			//Currently, the optimization of recycling is disabled in this case.
			if(dataTemplate is DataTemplateSelector) {
				RecycleViewCore(container);
			}
			DataTemplate actualTemplate = dataTemplate.SelectTemplate(bindingContext, dataGridView);
			if(actualTemplate == null) {
				// With no template selected, the binding context becomes the fallback value, such
				// as the cell's value text, which the default Label then shows.
				bindingContext = getBindingContectIfTemplateNull(bindingContext);
			}
			//The use of recycling for templates of this type leads to a problem.
			//Currently, the optimization of recycling is disabled in this case.
			if(dataTemplate is DataTemplateSelector) {
				container = GetTemplatedView(actualTemplate, null);
			}
			container.Element.BindingContext = bindingContext;
		}
		public void StoreAsFree(View view) {
			// Views that are not templated containers are left alone.
			if(view is DXGridViewContainer) {
				RecycleViewCore(view);
			}
		}
	}
}
