/*
 * Builds a page for editing one grid row. With no template it makes a DataFormView from the grid's
 * columns. With a template it binds the created view to the row's EditRowViewModel. Property-level
 * and form-level checks are exposed as ValidateCell and ValidateForm. Save validates, commits,
 * writes results back to the grid and pops the page only when everything passes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using DevExpress.Maui.DataForm;
using Microsoft.Maui.Graphics;
using DevExpress.Maui.Core;
using DevExpress.Maui.Core.Internal;
using DevExpress.Maui.DataGrid.Internal;

namespace DevExpress.Maui.DataGrid {
	public partial class EditFormPage : ContentPage {
		DataGridView dataGridView;
		object item;
		DataTemplate template;
		EditRowViewModel ViewModel { get; set; }
		/// <summary>
		/// The fields must be set before CreateContent, because it reads all three.
		/// </summary>
		public EditFormPage(DataGridView dataGridView, object item, DataTemplate template = null) {
			InitializeComponent();
			if(ON.Android) {
				// The icon colour is fixed from the theme at construction and does not follow
				// later theme changes.
				ToolbarSaveItem.IconImageSource = new FontImageSource() { Glyph = EditFormPage.Save, Color = Application.Current.RequestedTheme == AppTheme.Light ? Colors.Black : Colors.White };
			} else if(ON.iOS) {
				ToolbarSaveItem.Text = EditFormPage.Save;
			}
			this.dataGridView = dataGridView;
			this.item = item;
			this.template = template;
			BackgroundColor = dataGridView.ActualAppearance.BackgroundColor;
			Content = CreateContent();
		}
		public event EventHandler<EditFormValidationEventArgs> ValidateForm;
		EditFormValidationEventArgs RaiseValidateForm(IReadOnlyDictionary<string, object> values, object source) {
			var args = new EditFormValidationEventArgs(values, source);
			ValidateForm?.Invoke(this, args);
			return args;
		}
		public event EventHandler<ValidateCellEventArgs> ValidateCell;
		internal ValidateCellEventArgs RaiseValidateCell(string propertyName, object value) {
			var args = new ValidateCellEventArgs();
			// Passes the new value along with the view model's stored value for that property, the
			// row item and the row handle.
			args.Set(value, ViewModel.Values[propertyName], ViewModel.Item, propertyName, ViewModel.CellIndex.RowHandle);
			ValidateCell?.Invoke(this, args);
			return args;
		}
		View CreateContent() {
			int rowHandle = dataGridView.FindRowHandle(item);
			// An empty column name in the CellIndex targets the whole row, not one cell.
			ViewModel = dataGridView.GetEditRowViewModel(new CellIndex(rowHandle, string.Empty), false);
			if(template == null) {
				return CreateDefaultContent(rowHandle);
			} else {
				return CreateContentFromTemplate();
			}
		}
		View CreateContentFromTemplate() {
			var view = (View)template.CreateContent();
			// An EditFormView receives the grid, item and view model directly and relays its
			// ValidateCell events. Any other view gets only the view model as its BindingContext.
			if(view is EditFormView editFormView) {
				editFormView.DataGridView = dataGridView;
				editFormView.Item = item;
				editFormView.ViewModel = ViewModel;
				ViewModel.ValidateCell += (s, e) => { ValidateCell?.Invoke(this, e); };
			} else {
				view.BindingContext = ViewModel;
			}
			return view;
		}
		View CreateDefaultContent(int rowHandle) {
			var provider = new DataFormComboBoxDataProvider();
			var dataForm = new DataFormView() {
				DataObject = item,
				IsAutoGenerationEnabled = false,
				PickerSourceProvider = provider
			};
			dataForm.ValidateProperty += OnDataFormViewValidateProperty;
			// Property validation runs when an editor loses focus, through
			// OnDataFormViewValidateProperty.
			dataForm.ValidationMode = CommitMode.LostFocus;
			dataForm.ValidateForm += OnDataFormViewValidateForm;
			var itemFactory = new Internal.DataFormItemFactory(provider, rowHandle, dataGridView);
			foreach(var column in dataGridView.Columns) {
				var item = itemFactory.CreateDataFormItem(column);
				// Columns for which the factory returns null get no editor on the form.
				if(item != null) {
					dataForm.Items.Add(item);
				}
			}
			return dataForm;
		}
		void OnDataFormViewValidateForm(object sender, DataFormValidationEventArgs e) {
			var writableValues = FilterWritableValues(e.NewValues);
			// Any cell error stops here, so ValidateForm subscribers see only values that pass
			// cell validation.
			if(!ValidateAllWritableProperties(writableValues, e)) return;
			var args = RaiseValidateForm(writableValues, ViewModel.Item);
			e.HasErrors = args.Errors.Any();
			foreach(var item in args.Errors) {
				e.Errors[item.Key] = item.Value;
			}
		}
		/// <summary>
		/// Checks every writable value before returning, so all failing properties are recorded,
		/// not just the first.
		/// </summary>
		bool ValidateAllWritableProperties(IReadOnlyDictionary<string, object> writableValues, DataFormValidationEventArgs e) {
			foreach(var kvp in writableValues) {
				string propertyName = kvp.Key;
				object propertyValue = kvp.Value;
				var error = RaiseValidateCell(propertyName, propertyValue).ErrorContent;
				if(!string.IsNullOrEmpty(error)) {
					e.HasErrors = true;
					e.Errors[propertyName] = error;
				}
			}
			return !e.HasErrors;
		}

		IReadOnlyDictionary<string, object> FilterWritableValues(IReadOnlyDictionary<string, object> currentValues) {
			var writableValues = new Dictionary<string, object>();
			foreach(var kvp in currentValues) {
				// Read-only columns are dropped, so neither validation event sees their values.
				bool isReadOnly = dataGridView.Columns[kvp.Key].ActualIsReadOnly;
				if(!isReadOnly) {
					writableValues[kvp.Key] = kvp.Value;
				}
			}
			return writableValues;
		}
		void OnDataFormViewValidateProperty(object sender, DataFormPropertyValidationEventArgs e) {
			var errorMessage = RaiseValidateCell(e.PropertyName, e.NewValue).ErrorContent;
			e.ErrorText = errorMessage;
			e.HasError = !string.IsNullOrEmpty(errorMessage);
		}
		void OnSaveClicked(object sender, EventArgs e) {
			bool success;
			if(Content is DataFormView dataForm) {
				success = SaveFromDataForm(dataForm);
			} else {
				success = SaveFromTemplate();
			}
			if(success) {
				Navigation.PopAsync();
			}
		}
		bool SaveFromDataForm(DataFormView dataForm) {
			// The property handler is detached while Validate runs and reattached only on failure.
			// On success the form handler is detached too before Commit, so neither handler runs
			// again before the page closes.
			dataForm.ValidateProperty -= OnDataFormViewValidateProperty;
			if(!dataForm.Validate()) {
				dataForm.ValidateProperty += OnDataFormViewValidateProperty;
				return false;
			}
			dataForm.ValidateForm -= OnDataFormViewValidateForm;
			dataForm.Commit();
			dataGridView.RefreshData();
			return true;
		}
		bool SaveFromTemplate() {
			var editView = Content as EditFormView;
			// Content that is not an EditFormView, such as a custom template view, makes editView
			// null, so nothing is committed.
			editView?.Commit();
			if(ViewModel.HasCellErrors())
				return false;
			var args = RaiseValidateForm(ViewModel.InternalValues, ViewModel.Item);
			// Form errors are rebuilt from scratch on each save attempt, which clears errors from
			// the last attempt.
			ViewModel.Errors.Clear();
			foreach(var item in args.Errors) {
				ViewModel.Errors[item.Key] = item.Value;
			}
			if(args.Errors.Count != 0) {
				editView?.UpdateValidation();
				return false;
			}
			// Edited values reach the grid only after both cell and form checks pass.
			dataGridView.ApplyEditorResults(ViewModel);
			return true;
		}
		internal static string Save => GridLocalizer.GetString(GridStringId.EditorFormPage_Save);
		
	}
}
