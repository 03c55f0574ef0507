/*
 * Keeps a layout's column and row definitions and raises LayoutChanged when either collection
 * gains or loses items, when a column's Width changes or when a row's Height changes. Each
 * collection is created on first access, and its handlers are attached at that moment. The
 * layout's binding context is pushed into both collections whenever it changes here, so bindings
 * inside the definitions resolve against the same context.
 */
using System;
using System.ComponentModel;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Handlers;
using Microsoft.Maui.Controls.Internals;
using DevExpress.Maui.DataGrid.Internal;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
namespace DevExpress.Maui.DataGrid {
	public class AdvancedColumnLayout : BindableObject {
		LayoutItemCollection<ColumnDefinition> columnDefinitions;
		LayoutItemCollection<RowDefinition> rowDefinitions;
		public ObservableCollection<ColumnDefinition> ColumnDefinitions {
			get {
				// The handlers are attached only here, on creation, so each collection is
				// subscribed exactly once however often the property is read.
				if(columnDefinitions == null) {
					columnDefinitions = new LayoutItemCollection<ColumnDefinition>();
					columnDefinitions.CollectionChanged += OnItemDefinitionsCollectionChanged;
					columnDefinitions.ItemPropertyChanged += OnColumnDefinitionPropertyChanged;
				}
				return columnDefinitions;
			}
		}
		public ObservableCollection<RowDefinition> RowDefinitions {
			get {
				if(rowDefinitions == null) {
					rowDefinitions = new LayoutItemCollection<RowDefinition>();
					rowDefinitions.CollectionChanged += OnItemDefinitionsCollectionChanged;
					rowDefinitions.ItemPropertyChanged += OnRowDefinitionPropertyChanged;
				}
				return rowDefinitions;
			}
		}
		/// <summary>
		/// Reading the properties creates the collections if needed, and the getters only ever
		/// return LayoutItemCollection instances, so these casts hold.
		/// </summary>
		protected override void OnBindingContextChanged() {
			base.OnBindingContextChanged();
			((LayoutItemCollection<ColumnDefinition>)ColumnDefinitions).BindingContext = BindingContext;
			((LayoutItemCollection<RowDefinition>)RowDefinitions).BindingContext = BindingContext;
		}
		public event EventHandler LayoutChanged;
		protected internal virtual void RaiseChanged() {
			LayoutChanged?.Invoke(this, EventArgs.Empty);
		}
		void OnItemDefinitionsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e) {
			RaiseChanged();
		}
		void OnColumnDefinitionPropertyChanged(object sender, PropertyChangedEventArgs e) {
			// Only Width affects column layout, so changes to any other property raise nothing.
			if(e.PropertyName == "Width") RaiseChanged();
		}
		void OnRowDefinitionPropertyChanged(object sender, PropertyChangedEventArgs e) {
			if(e.PropertyName == "Height") RaiseChanged();
		}
	}
}
