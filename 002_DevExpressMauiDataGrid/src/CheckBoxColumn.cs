/*
 * Defines a grid column edited through a CheckEdit, whose checked state is the cell's edit value.
 * SetupEditor styles the editor from the column's alignment and appearance. SubscribeEditor routes
 * CheckedChanged to OnValueChanged for ordinary rows, or to OnEditorValueChanged for the auto row.
 * Cell content is centered by default, and filters match by equality.
 */
using DevExpress.Data.Utils;
using DevExpress.Maui.Core;
using DevExpress.Maui.Core.Internal;
using DevExpress.Maui.DataGrid.Internal;
using DevExpress.Maui.Editors;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using System;

namespace DevExpress.Maui.DataGrid {
    public class CheckBoxColumn : GridColumn {
        public static readonly BindableProperty AllowIndeterminateInputProperty =
            BindingUtils.Instance.CreateBindableProperty<CheckBoxColumn, bool>(t => t.AllowIndeterminateInput, false, BindingMode.OneWay);
        public bool AllowIndeterminateInput {
            get => (bool)GetValue(AllowIndeterminateInputProperty);
            set => SetValue(AllowIndeterminateInputProperty, value);
        }
        protected override DataFilterCondition DefaultAutoFilterCondition {
            get {
                return DataFilterCondition.Equals;
            }
        }
        protected override TextAlignment GetDefaultHorizontalContentAlignment() {
            return TextAlignment.Center;
        }
        protected override VisualElement CreateEditorCore(bool isAutoRow) {
            return new CheckEdit();
        }
        protected override void SetupEditor(VisualElement editableView, bool isAutoRow) {
            CheckEdit checkEdit = (CheckEdit)editableView;
            checkEdit.CheckBoxIndent = 0;
            checkEdit.Padding = new Thickness(0);
            // The auto row always allows the indeterminate state. With AllowIndeterminateInput
            // false, an auto-row editor still gets true, while other rows get false.
            checkEdit.AllowIndeterminateInput = isAutoRow || AllowIndeterminateInput;
            checkEdit.CheckBoxPosition = CheckBoxPosition.Default;
            // Checkbox alignment follows the column's HorizontalContentAlignment, which this class
            // defaults to Center.
            checkEdit.CheckBoxAlignment = HorizontalContentAlignment;
            checkEdit.CheckedCheckBoxColor = ActualAppearance.CheckedCheckBoxColor;
            checkEdit.CheckBoxColor = ActualAppearance.CheckBoxColor;
        }
        protected override void SubscribeEditor(VisualElement editableView, bool isAutoRow) {
            CheckEdit checkEdit = (CheckEdit)editableView;
            if(!isAutoRow) checkEdit.CheckedChanged += new WeakEventHandler<CheckBoxColumn, EventArgs, EventHandler>(this, (x, s, e) => x.OnValueChanged(s, e), (wh, x) => ((CheckEdit)x).CheckedChanged -= wh.Handler, wh => wh.OnEvent).Handler;
            else
                checkEdit.CheckedChanged += new WeakEventHandler<CheckBoxColumn, EventArgs, EventHandler>(this, (x, s, e) => x.OnEditorValueChanged((VisualElement)s), (wh, x) => ((CheckEdit)x).CheckedChanged -= wh.Handler, wh => wh.OnEvent).Handler;
        }
        internal override object GetEditValue(VisualElement editableView) {
            // Returns the nullable IsChecked state unchanged, boxed as the edit value.
            return ((CheckEdit)editableView).IsChecked;
        }
        internal override void OnOpenEditableView(VisualElement editableView) {
            // Focus goes to the editor itself, unlike the auto-complete column, which focuses the
            // first focusable child.
            editableView.Focus();
        }
        internal override void UpdateEditableViewContent(VisualElement editableView, object value) {
            CheckEdit checkEdit = (CheckEdit)editableView;
            // Only bool values survive the as cast. Any other value, such as the string "true" or
            // the number 1, or null, sets IsChecked to null.
            checkEdit.IsChecked = (value as bool?);
        }
        internal override void Accept(IGridColumnVisitor visitor) {
            visitor.Visit(this);
        }
    }
}
