/*
 * Provides a grid column whose cells are edited with a ComboBoxEdit. The bindable properties hold
 * the editor's filter and drop-down icon settings. SetupEditor copies them onto each editor that
 * CreateEditorCore builds, and SubscribeEditor routes the editor's SelectionChanged to the column.
 * The grid fills the editor through UpdateEditableViewContent, opens it through
 * OnOpenEditableView, and reads the result back through GetEditValue.
 */
using DevExpress.Maui.Core.Internal;
using DevExpress.Maui.Editors;
using DevExpress.Maui.DataGrid.Internal;
using DevExpress.Maui.Editors.Internal;
using DevExpress.Data.Utils;
using Microsoft.Maui.Controls;
using System;
using System.ComponentModel;
using DevExpress.Maui.Core;

namespace DevExpress.Maui.DataGrid {
    public class ComboBoxColumn : PickerColumn {
        /// <summary>
        /// Filtering inside the editor is off by default. When it is turned on, typed text is
        /// matched with StartsWith, ignoring case under the current culture, unless the two
        /// properties below are changed.
        /// </summary>
        public static readonly BindableProperty IsEditorFilterEnabledProperty = BindingUtils.Instance.CreateBindableProperty<ComboBoxColumn, bool>(t => t.IsEditorFilterEnabled, false);
        public bool IsEditorFilterEnabled {
            get { return (bool)GetValue(IsEditorFilterEnabledProperty); }
            set { SetValue(IsEditorFilterEnabledProperty, value); }
        }
        public static readonly BindableProperty EditorFilterConditionProperty = BindingUtils.Instance.CreateBindableProperty<ComboBoxColumn, DataFilterCondition>(t => t.EditorFilterCondition, DataFilterCondition.StartsWith);
        public DataFilterCondition EditorFilterCondition {
            get { return (DataFilterCondition)GetValue(EditorFilterConditionProperty); }
            set { SetValue(EditorFilterConditionProperty, value); }
        }
        public static readonly BindableProperty EditorFilterComparisonTypeProperty = BindingUtils.Instance.CreateBindableProperty<ComboBoxColumn, StringComparison>(t => t.EditorFilterComparisonType, StringComparison.CurrentCultureIgnoreCase);
        public StringComparison EditorFilterComparisonType {
            get { return (StringComparison)GetValue(EditorFilterComparisonTypeProperty); }
            set { SetValue(EditorFilterComparisonTypeProperty, value); }
        }
        public static readonly BindableProperty IsDropDownIconVisibleProperty = BindingUtils.Instance.CreateBindableProperty<ComboBoxColumn, bool>(t => t.IsDropDownIconVisible, false);
        public bool IsDropDownIconVisible {
            get { return (bool)GetValue(IsDropDownIconVisibleProperty); }
            set { SetValue(IsDropDownIconVisibleProperty, value); }
        }

        /// <summary>
        /// Setting this legacy property converts the FilterMode with ToFilterCondition and writes
        /// the result into EditorFilterCondition. The sync runs one way only: setting
        /// EditorFilterCondition leaves EditorFilterMode unchanged.
        /// </summary>
        [Obsolete("Use EditorFilterConditionProperty instead.")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static readonly BindableProperty EditorFilterModeProperty = BindingUtils.Instance.CreateBindableProperty<ComboBoxColumn, FilterMode>(t => t.EditorFilterMode, DevExpress.Maui.Core.FilterMode.StartsWith,
            newValueChanged: (x, o, n) => ((ComboBoxColumn)x).EditorFilterCondition = ((FilterMode)n).ToFilterCondition());

        [Obsolete("Use EditorFilterCondition instead.")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public FilterMode EditorFilterMode {
            get { return (FilterMode)GetValue(EditorFilterModeProperty); }
            set { SetValue(EditorFilterModeProperty, value); }
        }

        protected override DataFilterCondition DefaultAutoFilterCondition => DataFilterCondition.Contains;

        protected override VisualElement CreateEditorCore(bool isAutoRow) => new ComboBoxEdit();
        /// <summary>
        /// Runs after the base setup, so these combo-specific settings are applied on top of it.
        /// The view must be the ComboBoxEdit from CreateEditorCore, because the `as` cast yields
        /// null for any other type.
        /// </summary>
        protected override void SetupEditor(VisualElement editableView, bool isAutoRow) {
            base.SetupEditor(editableView, isAutoRow);
            ComboBoxEdit cb = editableView as ComboBoxEdit;
            cb.ValueMember = ValueMember;
            cb.DisplayMember = DisplayMember;
            cb.IsFilterEnabled = IsEditorFilterEnabled;
            cb.FilterCondition = EditorFilterCondition;
            cb.FilterComparisonType = EditorFilterComparisonType;
            cb.IsDropDownIconVisible = IsDropDownIconVisible;
        }
        /// <summary>
        /// Both branches attach a handler built with this column and a callback that removes it
        /// from SelectionChanged. A regular cell forwards the sender and args to OnValueChanged,
        /// while the auto row passes only the editor to OnEditorValueChanged.
        /// </summary>
        protected override void SubscribeEditor(VisualElement editableView, bool isAutoRow) {
            ComboBoxEdit cb = editableView as ComboBoxEdit;
            if (!isAutoRow)
                cb.SelectionChanged += new WeakEventHandler<ComboBoxColumn, EventArgs, EventHandler>(this, (x, s, e) => x.OnValueChanged(s, e), (wh, x) => ((ComboBoxEdit)x).SelectionChanged -= wh.Handler, wh => wh.OnEvent).Handler;
            else
                cb.SelectionChanged += new WeakEventHandler<ComboBoxColumn, EventArgs, EventHandler>(this, (x, s, e) => x.OnEditorValueChanged((VisualElement)s), (wh, x) => ((ComboBoxEdit)x).SelectionChanged -= wh.Handler, wh => wh.OnEvent).Handler;
        }
        internal override void UpdateEditableViewContent(VisualElement editableView, object value) {
            ComboBoxEdit cb = editableView as ComboBoxEdit;
            // The items list is assigned before the selection, so the selected value is applied
            // against the column's current values.
            cb.ItemsSource = ActualValues;
            cb.SelectedValue = value;
        }
        /// <summary>
        /// Focuses the editor and then opens its drop-down. Only when editor filtering is enabled
        /// is focus requested a second time, with the flag set to true, after the list is open.
        /// </summary>
        internal override async void OnOpenEditableView(VisualElement editableView) {
            ComboBoxEdit cb = (ComboBoxEdit)editableView;
            await InputHelper.FocusFirstFocusable(cb, false);
            cb.IsDropDownOpen = true;
            if(IsEditorFilterEnabled)
                await InputHelper.FocusFirstFocusable(cb, true);
        }
        /// <summary>
        /// Reads the selection back as the cell's new value, which is the counterpart of assigning
        /// SelectedValue in UpdateEditableViewContent.
        /// </summary>
        internal override object GetEditValue(VisualElement editableView) => ((ComboBoxEdit)editableView).SelectedValue;
        internal override void Accept(IGridColumnVisitor visitor) => visitor.Visit(this);
    }
}
