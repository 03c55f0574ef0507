/*
 * Defines a grid column whose cells are edited in an AutoCompleteEdit, and the cell's edit value
 * is the editor's text. SetupEditor copies the column-level bindable properties onto each new
 * editor. SubscribeEditor then attaches a text-change handler, and that handler differs between
 * the auto row and ordinary rows. For ordinary rows, each text change is reported through the
 * column's TextChanged event and then as a value change. For the auto row, it goes only through
 * OnEditorValueChanged. Filtering defaults to exact equality, and grouping to whole values.
 */
using DevExpress.Data.Utils;
using DevExpress.Maui.Core;
using DevExpress.Maui.Core.Internal;
using DevExpress.Maui.DataGrid.Internal;
using DevExpress.Maui.Editors;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using System;
using System.ComponentModel;

namespace DevExpress.Maui.DataGrid {
    public class AutoCompleteColumn : TextColumnBase {
        /// <summary>
        /// Defaults to null, and the value is handed to each editor as its NoResultsFoundText
        /// during setup.
        /// </summary>
        public static readonly BindableProperty NoResultsFoundTextProperty =
          BindingUtils.Instance.CreateBindableProperty<AutoCompleteColumn, string>(t => t.NoResultsFoundText, null);
        public string NoResultsFoundText {
            get => (string)GetValue(NoResultsFoundTextProperty);
            set => SetValue(NoResultsFoundTextProperty, value);
        }
        /// <summary>
        /// Registered with LoadingProgressMode.Default as its default value, so editors receive
        /// that unless the property is set.
        /// </summary>
        public static readonly BindableProperty LoadingProgressModeProperty =
           BindableRegistrar<AutoCompleteColumn>.Register(t => t.LoadingProgressMode)
           .WithDefaultValue(LoadingProgressMode.Default)
           .AsProperty();
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public LoadingProgressMode LoadingProgressMode {
            get => (LoadingProgressMode)GetValue(LoadingProgressModeProperty);
            set => SetValue(LoadingProgressModeProperty, value);
        }
        /// <summary>
        /// Registered without a default value, so editors get null here unless a provider is
        /// assigned.
        /// </summary>
        public static readonly BindableProperty ItemsSourceProviderProperty =
           BindableRegistrar<AutoCompleteColumn>.Register(t => t.ItemsSourceProvider)
           .AsProperty();
        public ItemsSourceProviderBase ItemsSourceProvider {
            get => (ItemsSourceProviderBase)GetValue(ItemsSourceProviderProperty);
            set => SetValue(ItemsSourceProviderProperty, value);
        }
        public static readonly BindableProperty DisplayMemberProperty =
            BindingUtils.Instance.CreateBindableProperty<AutoCompleteColumn, string>(o => o.DisplayMember, null, BindingMode.OneWay);
        public string DisplayMember {
            get { return (string)GetValue(DisplayMemberProperty); }
            set { SetValue(DisplayMemberProperty, value); }
        }
        public static readonly BindableProperty SubmitIconVisibilityProperty =
          BindingUtils.Instance.CreateBindableProperty<AutoCompleteColumn, IconVisibility>(t => t.SubmitIconVisibility, IconVisibility.Auto, BindingMode.OneWay);
        public IconVisibility SubmitIconVisibility {
            get => (IconVisibility)GetValue(SubmitIconVisibilityProperty);
            set => SetValue(SubmitIconVisibilityProperty, value);
        }
        /// <summary>
        /// Raised only for ordinary rows, because SubscribeEditor sends auto-row edits to
        /// OnEditorValueChanged instead.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public event EventHandler<AutoCompleteColumnTextChangedEventArgs> TextChanged;
        protected override DataFilterCondition DefaultAutoFilterCondition {
            get {
                return DataFilterCondition.Equals;
            }
        }
        /// <summary>
        /// Skips building event args when there are no subscribers; otherwise it passes the sending
        /// editor and the editor's change reason to them.
        /// </summary>
        internal void RaiseTextChanged(AutoCompleteEdit editor, AutoCompleteEditTextChangeReason reason) {
            if(TextChanged == null)
                return;
            AutoCompleteColumnTextChangedEventArgs args = new AutoCompleteColumnTextChangedEventArgs(editor, reason);
            TextChanged(this, args);
        }
        protected override DataGroupInterval CalculateActualColumnGroupInterval() {
            return DataGroupInterval.Value;
        }
        void OnEditorTextChanged(object sender, AutoCompleteEditTextChangedEventArgs e) {
            // The sender is cast with as, so a sender that is not an AutoCompleteEdit reaches
            // subscribers as a null editor.
            RaiseTextChanged(sender as AutoCompleteEdit, e.Reason);
        }
        protected override VisualElement CreateEditorCore(bool isAutoRow) {
            return new AutoCompleteEdit();
        }
        /// <summary>
        /// Base setup runs first, and then the column's current property values are copied onto the
        /// editor once per call. The drop-down item padding is fixed at 5 on the left and right and
        /// 0 on the top and bottom.
        /// </summary>
        protected override void SetupEditor(VisualElement editableView, bool isAutoRow) {
            base.SetupEditor(editableView, isAutoRow);
            AutoCompleteEdit editor = (AutoCompleteEdit)editableView;
            editor.DropDownItemPadding = new Thickness(5, 0, 5, 0);
            editor.NoResultsFoundText = NoResultsFoundText;
            editor.LoadingProgressMode = LoadingProgressMode;
            editor.DisplayMember = DisplayMember;
            editor.ItemsSourceProvider = ItemsSourceProvider;
            editor.SubmitIconVisibility = SubmitIconVisibility;
        }
        protected override void SubscribeEditor(VisualElement editableView, bool isAutoRow) {
            AutoCompleteEdit editor = (AutoCompleteEdit)editableView;
            // Each branch wraps its callback in a WeakEventHandler that also carries a lambda
            // detaching wh.Handler from this editor's TextChanged. For ordinary rows, the column's
            // TextChanged event fires before OnValueChanged, so its subscribers see the edit
            // first. The auto row only calls OnEditorValueChanged.
            if(!isAutoRow) editor.TextChanged += new WeakEventHandler<AutoCompleteColumn, AutoCompleteEditTextChangedEventArgs, EventHandler<AutoCompleteEditTextChangedEventArgs>>(this, (x, s, e) => { x.OnEditorTextChanged(s, e); x.OnValueChanged(s, System.EventArgs.Empty); },
                   (wh, x) => ((AutoCompleteEdit)x).TextChanged -= wh.Handler,
                   wh => wh.OnEvent).Handler;
            else
                editor.TextChanged += new WeakEventHandler<AutoCompleteColumn, AutoCompleteEditTextChangedEventArgs, EventHandler<AutoCompleteEditTextChangedEventArgs>>(this, (x, s, e) => x.OnEditorValueChanged((VisualElement)s),
                    (wh, x) => ((AutoCompleteEdit)x).TextChanged -= wh.Handler,
                    wh => wh.OnEvent).Handler;
        }
        /// <summary>
        /// The edit value is always the editor's Text string, whatever type the bound field has.
        /// </summary>
        internal override object GetEditValue(VisualElement editableView) {
            return ((AutoCompleteEdit)editableView).Text;
        }
        /// <summary>
        /// A null value clears the text, and any other value is turned into text with ToString, so
        /// 42 becomes "42".
        /// </summary>
        internal override void UpdateEditableViewContent(VisualElement editableView, object value) {
            ((AutoCompleteEdit)editableView).Text = value?.ToString();
        }
        /// <summary>
        /// Opening moves focus to the first focusable element inside the editor, not to the editor
        /// itself.
        /// </summary>
        internal override void OnOpenEditableView(VisualElement editableView) {
            InputHelper.FocusFirstFocusable(editableView, true);
        }
        internal override void Accept(IGridColumnVisitor visitor) {
            visitor.Visit(this);
        }
    }
}
