// Stand-in for the data form that the grid's edit form shows: items bound by field name to the
// properties of DataObject, property and form validation events, Validate, and Commit, which
// writes the items' values back to the object.
using System.Collections;
using System.Collections.ObjectModel;
using DevExpress.Maui.Core;
using DevExpress.Maui.Editors;

namespace DevExpress.Maui.DataForm;

public enum CommitMode { Input, LostFocus }

public interface IPickerSourceProvider
{
    IEnumerable GetSource(string propertyName);
}

public class DataFormItem : BindableObject
{
    public string FieldName { get; set; }
    public string LabelText { get; set; }
    public bool IsReadOnly { get; set; }
    /// <summary>The value the item's editor holds; it starts as the object's property value.</summary>
    public virtual object Value { get; set; }
    internal bool HasValue { get; set; }
}

public class DataFormTextItemBase : DataFormItem { }
public class DataFormMaskedItem : DataFormTextItemBase { public string Mask { get; set; } }
public class DataFormMultilineItem : DataFormTextItemBase { }
public class DataFormNumericItem : DataFormItem { }
public class DataFormTimeItem : DataFormItem { }
public class DataFormCheckBoxItem : DataFormItem { public bool AllowIndeterminateInput { get; set; } }

public class DataFormComboBoxItem : DataFormItem
{
    public string DisplayMember { get; set; }
    public string ValueMember { get; set; }
}

public class DataFormAutoCompleteItem : DataFormItem
{
    public string DisplayMember { get; set; }
    public string NoResultsFoundText { get; set; }
    public LoadingProgressMode LoadingProgressMode { get; set; }
    public ItemsSourceProviderBase ItemsSourceProvider { get; set; }
    public IconVisibility SubmitIconVisibility { get; set; }
    public View InnerEditor { get; } = new AutoCompleteEdit();
    public override object Value { get => ((AutoCompleteEdit)InnerEditor).Text; set => ((AutoCompleteEdit)InnerEditor).Text = value?.ToString(); }
}

public class DataFormDateItem : DataFormItem
{
    public bool UseNativePicker { get; set; }
    public DXCalendarViewType PickerActiveViewType { get; set; }
    public DateTime PickerDisplayDate { get; set; }
    public DayOfWeek PickerFirstDayOfWeek { get; set; }
    public bool PickerShowTrailingDays { get; set; }
    /// <summary>
    /// No calendar is shown in this stub, so these picker events are never raised.
    /// </summary>
    public event EventHandler<CustomSelectableCellAppearanceEventArgs> PickerCustomDayCellAppearance;
    public event EventHandler<CustomDayOfWeekCellAppearanceEventArgs> PickerCustomDayOfWeekCellAppearance;
    public event EventHandler<CustomSelectableCellAppearanceEventArgs> PickerCustomMonthCellAppearance;
    public event EventHandler<CustomSelectableCellAppearanceEventArgs> PickerCustomYearCellAppearance;
    public event EventHandler<DisableDateEventArgs> PickerDisableDate;
}

/// <summary>An item with an editor of the caller's own; its value is EditorValue.</summary>
public class DataFormCustomItem : DataFormItem
{
    public static readonly BindableProperty EditorValueProperty = BindableProperty.Create(nameof(EditorValue), typeof(object), typeof(DataFormCustomItem), null, BindingMode.TwoWay);
    public View EditorView { get; set; }
    public object EditorValue { get => GetValue(EditorValueProperty); set => SetValue(EditorValueProperty, value); }
    public override object Value { get => EditorValue; set => EditorValue = value; }
}

public class DataFormPropertyValidationEventArgs : EventArgs
{
    public DataFormPropertyValidationEventArgs(string propertyName, object newValue)
    {
        PropertyName = propertyName;
        NewValue = newValue;
    }
    public string PropertyName { get; }
    public object NewValue { get; }
    public bool HasError { get; set; }
    public string ErrorText { get; set; }
}

public class DataFormValidationEventArgs : EventArgs
{
    public DataFormValidationEventArgs(IReadOnlyDictionary<string, object> newValues) => NewValues = newValues;
    public IReadOnlyDictionary<string, object> NewValues { get; }
    public bool HasErrors { get; set; }
    public Dictionary<string, string> Errors { get; } = new();
}

public class DataFormView : ContentView
{
    object dataObject;

    public DataFormView() => Items.CollectionChanged += (s, e) => Load();

    public object DataObject { get => dataObject; set { dataObject = value; Load(); } }
    /// <summary>
    /// Only stored in this stub, and no items are generated from DataObject's properties. The
    /// library's form builds an item for each public property of the object when this is on.
    /// </summary>
    public bool IsAutoGenerationEnabled { get; set; }
    /// <summary>
    /// Never called in this stub. The library's form asks this provider for the item lists of its
    /// combo box items.
    /// </summary>
    public IPickerSourceProvider PickerSourceProvider { get; set; }
    /// <summary>
    /// Only stored in this stub, so validation runs only when Validate or Commit is called. The
    /// library's form also validates as values are entered or lose focus, as this mode says.
    /// </summary>
    public CommitMode ValidationMode { get; set; }
    public ObservableCollection<DataFormItem> Items { get; } = new();
    /// <summary>The error text of each field that the last validation refused.</summary>
    public Dictionary<string, string> Errors { get; } = new();
    public event EventHandler<DataFormPropertyValidationEventArgs> ValidateProperty;
    public event EventHandler<DataFormValidationEventArgs> ValidateForm;

    void Load()
    {
        foreach (var item in Items.Where(i => !i.HasValue && i.FieldName != null && dataObject != null))
        {
            item.Value = dataObject.GetType().GetProperty(item.FieldName)?.GetValue(dataObject);
            item.HasValue = true;
        }
    }

    IReadOnlyDictionary<string, object> Values => Items.Where(i => i.FieldName != null).ToDictionary(i => i.FieldName, i => i.Value);

    /// <summary>Raises ValidateProperty for each item, then ValidateForm; true when nothing was refused.</summary>
    public bool Validate()
    {
        Errors.Clear();
        foreach (var item in Items.Where(i => i.FieldName != null))
        {
            var args = new DataFormPropertyValidationEventArgs(item.FieldName, item.Value);
            ValidateProperty?.Invoke(this, args);
            if (args.HasError) Errors[item.FieldName] = args.ErrorText;
        }
        return Errors.Count == 0 && ValidateWholeForm();
    }

    bool ValidateWholeForm()
    {
        var args = new DataFormValidationEventArgs(Values);
        ValidateForm?.Invoke(this, args);
        foreach (var error in args.Errors) Errors[error.Key] = error.Value;
        return !args.HasErrors && args.Errors.Count == 0;
    }

    /// <summary>Writes the items' values to the object's writable properties, unless form validation refuses them.</summary>
    public bool Commit()
    {
        if (!ValidateWholeForm()) return false;
        foreach (var item in Items.Where(i => i.FieldName != null && !i.IsReadOnly))
        {
            var property = dataObject?.GetType().GetProperty(item.FieldName);
            if (property == null || !property.CanWrite) continue;
            var type = Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType;
            var value = item.Value == null || type.IsInstanceOfType(item.Value) ? item.Value : Convert.ChangeType(item.Value, type);
            property.SetValue(dataObject, value);
        }
        return true;
    }
}
