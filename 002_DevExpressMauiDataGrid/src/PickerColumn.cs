/*
 * Maps stored cell values to display text in picker columns, and carries edited values through
 * templates in template columns. PickerColumn looks up the choice whose ValueMember equals a cell
 * value and shows its DisplayMember, using ItemsSource or, failing that, the values of an enum
 * field. TemplateColumn builds its editor from EditTemplate, hands it the value in a new CellData
 * binding context and reads the edited value back from that context.
 */
using System.Collections;
using System.Linq;
using DevExpress.Maui.Core.Internal;
using DevExpress.Maui.DataGrid.Internal;
using Microsoft.Maui.Controls;

namespace DevExpress.Maui.DataGrid {
    /// <summary>
    /// A column whose values are picked from a list: ItemsSource holds the choices, ValueMember
    /// names the property stored in the cell (the item itself when empty) and DisplayMember the
    /// one shown.
    /// </summary>
    public abstract class PickerColumn : TextColumnBase {
        /// <summary>
        /// Of the three properties, only ItemsSource raises RaiseAfterPropertyChanged when it
        /// changes; ValueMember and DisplayMember raise nothing.
        /// </summary>
        public static readonly BindableProperty ItemsSourceProperty = BindingUtils.Instance.CreateBindableProperty<PickerColumn, IEnumerable>(o => o.ItemsSource, null, BindingMode.OneWay, null, (x, o, n) => ((PickerColumn)x).RaiseAfterPropertyChanged(ItemsSourceProperty.PropertyName));
        public static readonly BindableProperty ValueMemberProperty = BindingUtils.Instance.CreateBindableProperty<PickerColumn, string>(o => o.ValueMember, null);
        public static readonly BindableProperty DisplayMemberProperty = BindingUtils.Instance.CreateBindableProperty<PickerColumn, string>(o => o.DisplayMember, null);
        public IEnumerable ItemsSource {
            get { return (IEnumerable)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }
        public string ValueMember {
            get { return (string)GetValue(ValueMemberProperty); }
            set { SetValue(ValueMemberProperty, value); }
        }
        public string DisplayMember {
            get { return (string)GetValue(DisplayMemberProperty); }
            set { SetValue(DisplayMemberProperty, value); }
        }
        /// <summary>
        /// The choices: ItemsSource, or the values of an enumeration column when none is given.
        /// </summary>
        protected internal IEnumerable ActualValues {
            get {
                if(ItemsSource != null)
                    return ItemsSource;
                // For an int? or enum? field the underlying type is used. A null FieldType ends as
                // null here, so there are no choices at all.
                var type = System.Nullable.GetUnderlyingType(FieldType ?? typeof(object)) ?? FieldType;
                return type != null && type.IsEnum ? System.Enum.GetValues(type) : null;
            }
        }
        /// <summary>The text shown for a cell value: the DisplayMember of the choice whose ValueMember equals it.</summary>
        internal string GetActualDisplayText(object value) {
            // Matches with object.Equals, so an int 1 does not match a long 1. For example, with
            // ValueMember "Id" and DisplayMember "Name", the value 1 shows the Name of the item
            // whose Id is 1, and an unmatched 5 shows "5". When there is no match and the value is
            // null, the result is an empty string.
            object item = ActualValues?.Cast<object>().FirstOrDefault(x => Equals(Member(x, ValueMember), value));
            return (item != null ? Member(item, DisplayMember) : value)?.ToString() ?? string.Empty;
        }
        static object Member(object item, string name) {
            // An empty member name means the item itself. A property that cannot be read gives
            // null, which displays as empty text and matches only a null value.
            if(item == null || string.IsNullOrEmpty(name)) return item;
            return ReflectionUtils.TryGetPropertyValue(item, name, out object result) ? result : null;
        }
    }

    /// <summary>A column whose cells show DisplayTemplate and edit with EditTemplate.</summary>
    public class TemplateColumn : GridColumn {
        public static readonly BindableProperty DisplayTemplateProperty = BindingUtils.Instance.CreateBindableProperty<TemplateColumn, DataTemplate>(o => o.DisplayTemplate, null, BindingMode.OneWay, null, (x, o, n) => ((TemplateColumn)x).RaiseAfterPropertyChanged(DisplayTemplateProperty.PropertyName));
        public static readonly BindableProperty EditTemplateProperty = BindingUtils.Instance.CreateBindableProperty<TemplateColumn, DataTemplate>(o => o.EditTemplate, null, BindingMode.OneWay, null, (x, o, n) => ((TemplateColumn)x).RaiseAfterPropertyChanged(EditTemplateProperty.PropertyName));
        public static readonly BindableProperty FilterDisplayTemplateProperty = BindingUtils.Instance.CreateBindableProperty<TemplateColumn, DataTemplate>(o => o.FilterDisplayTemplate, null, BindingMode.OneWay, null, (x, o, n) => ((TemplateColumn)x).RaiseAfterPropertyChanged(FilterDisplayTemplateProperty.PropertyName));
        public static readonly BindableProperty FilterEditTemplateProperty = BindingUtils.Instance.CreateBindableProperty<TemplateColumn, DataTemplate>(o => o.FilterEditTemplate, null, BindingMode.OneWay, null, (x, o, n) => ((TemplateColumn)x).RaiseAfterPropertyChanged(FilterEditTemplateProperty.PropertyName));
        /// <summary>What a cell shows: its binding context is the cell's CellData.</summary>
        public DataTemplate DisplayTemplate { get => (DataTemplate)GetValue(DisplayTemplateProperty); set => SetValue(DisplayTemplateProperty, value); }
        public DataTemplate EditTemplate { get => (DataTemplate)GetValue(EditTemplateProperty); set => SetValue(EditTemplateProperty, value); }
        public DataTemplate FilterDisplayTemplate { get => (DataTemplate)GetValue(FilterDisplayTemplateProperty); set => SetValue(FilterDisplayTemplateProperty, value); }
        public DataTemplate FilterEditTemplate { get => (DataTemplate)GetValue(FilterEditTemplateProperty); set => SetValue(FilterEditTemplateProperty, value); }
        protected override VisualElement CreateEditorCore(bool isAutoRow) {
            // With no template, or content that is not a View, an empty ContentView is returned so
            // that the editor always exists.
            var content = EditTemplate?.CreateContent() as View;
            return content ?? new ContentView();
        }
        /// <summary>
        /// Nothing is set up or subscribed here: GetEditValue reads the value back from the
        /// CellData binding context.
        /// </summary>
        protected override void SetupEditor(VisualElement editableView, bool isAutoRow) { }
        protected override void SubscribeEditor(VisualElement editableView, bool isAutoRow) { }
        internal override void UpdateEditableViewContent(VisualElement editableView, object value) {
            // A new CellData is made on each call, so no value is carried over from an earlier
            // cell.
            editableView.BindingContext = new CellData { Value = value };
        }
        internal override void OnOpenEditableView(VisualElement editableView) { }
        /// <summary>
        /// Gives null if the binding context has been replaced by something other than CellData.
        /// </summary>
        internal override object GetEditValue(VisualElement editableView) => (editableView.BindingContext as CellData)?.Value;
        /// <summary>
        /// Lets a visitor choose its overload for TemplateColumn.
        /// </summary>
        internal override void Accept(IGridColumnVisitor visitor) => visitor.Visit(this);
    }
}
