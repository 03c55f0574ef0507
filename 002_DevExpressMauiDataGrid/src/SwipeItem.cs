/*
 * Describes one swipe action button of a DataGridView: its caption, look, image, template, command
 * and Tap event. Appearance properties carry a change callback that asks the parent grid to
 * refresh its native swipe items, while Caption, Image, Command and Template do not. When the grid
 * runs the action it passes a visible row index. That index is turned into a row handle and data
 * item, which feed both the command and the Tap event.
 */
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using System;
using System.Windows.Input;
using DevExpress.Maui.Core.Internal;
using System.Linq.Expressions;
using System.ComponentModel;

namespace DevExpress.Maui.DataGrid {
    public class SwipeItem : VisualElement, IAppearanceOwner {
        /// <summary>
        /// Caption has no change callback, so changing it does not refresh the native swipe items.
        /// </summary>
        public static readonly BindableProperty CaptionProperty = BindingUtils.Instance.CreateBindableProperty<SwipeItem, string>(o => o.Caption, string.Empty);
        /// <summary>
        /// Each property wired to OnAppearanceChanged triggers a native refresh through the parent
        /// grid; with no parent the change is only stored.
        /// </summary>
        public static readonly BindableProperty BackgroundColorProperty = BindingUtils.Instance.CreateBindableProperty<SwipeItem, Color>(o => o.BackgroundColor, DXColor.Default, changed: OnAppearanceChanged);
        public static readonly BindableProperty FontColorProperty = BindingUtils.Instance.CreateBindableProperty<SwipeItem, Color>(o => o.FontColor, DXColor.Default, changed: OnAppearanceChanged);
        public static readonly BindableProperty WidthProperty = BindingUtils.Instance.CreateBindableProperty<SwipeItem, double>(o => o.Width, changed: OnAppearanceChanged);
        public static readonly BindableProperty FontFamilyProperty = BindingUtils.Instance.CreateBindableProperty<SwipeItem, string>(o => o.FontFamily, changed: OnAppearanceChanged);
        public static readonly BindableProperty FontSizeProperty = BindingUtils.Instance.CreateBindableProperty<SwipeItem, double>(o => o.FontSize, changed: OnAppearanceChanged);
        public static readonly BindableProperty FontAttributesProperty = BindingUtils.Instance.CreateBindableProperty<SwipeItem, FontAttributes>(o => o.FontAttributes, changed: OnAppearanceChanged);
        public static readonly BindableProperty ImageProperty = BindingUtils.Instance.CreateBindableProperty<SwipeItem, ImageSource>(o => o.Image);
        public static readonly BindableProperty CommandProperty = BindingUtils.Instance.CreateBindableProperty<SwipeItem, ICommand>(o => o.Command);
        public static readonly BindableProperty TemplateProperty = BindingUtils.Instance.CreateBindableProperty<SwipeItem, DataTemplate>(o => o.Template);
        public static readonly BindableProperty TextDecorationsProperty = BindingUtils.Instance.CreateBindableProperty<SwipeItem, TextDecorations>(o => o.TextDecorations, changed: OnAppearanceChanged);

        static void OnAppearanceChanged(BindableObject obj, object oldValue, object newValue) {
            if(obj is SwipeItem item) item.OnSwipeItemAppearanceChanged();
        }

        public SwipeItem() {
            // ActualAppearance is created once per item and holds a reference back to it.
            ActualAppearance = new SwipeItemActualAppearance(this);
        }

        public TextDecorations TextDecorations {
            get => (TextDecorations)GetValue(TextDecorationsProperty);
            set => SetValue(TextDecorationsProperty, value);
        }
        public SwipeItemActualAppearance ActualAppearance { get; }
        public string Caption {
            get => (string)GetValue(CaptionProperty);
            set => SetValue(CaptionProperty, value);
        }
        public Color BackgroundColor {
            get => (Color)GetValue(BackgroundColorProperty);
            set => SetValue(BackgroundColorProperty, value);
        }
        public Color FontColor {
            get => (Color)GetValue(FontColorProperty);
            set => SetValue(FontColorProperty, value);
        }
        public double Width {
            get => (double)GetValue(WidthProperty);
            set => SetValue(WidthProperty, value);
        }
        public string FontFamily {
            get => (string)GetValue(FontFamilyProperty);
            set => SetValue(FontFamilyProperty, value);
        }
        [TypeConverter(typeof(FontSizeConverter))]
        public double FontSize {
            get => (double)GetValue(FontSizeProperty);
            set => SetValue(FontSizeProperty, value);
        }
        public FontAttributes FontAttributes {
            get => (FontAttributes)GetValue(FontAttributesProperty);
            set => SetValue(FontAttributesProperty, value);
        }
        public ImageSource Image {
            get => (ImageSource)GetValue(ImageProperty);
            set => SetValue(ImageProperty, value);
        }
        internal DataGridView Parent {
            // base.Parent is cast to DataGridView, so the parent is expected to be the grid
            // itself.
            get => (DataGridView)base.Parent; 
            set => base.Parent = value; 
        }
        internal SwipeButtonLocation Location { get; set; }

        public event EventHandler<SwipeItemTapEventArgs> Tap;

        public ICommand Command {
            get => (ICommand)GetValue(CommandProperty);
            set => SetValue(CommandProperty, value);
        }
        public DataTemplate Template {
            get => (DataTemplate)GetValue(TemplateProperty);
            set => SetValue(TemplateProperty, value);
        }

        /// <summary>
        /// With no command the action counts as executable; otherwise the command decides, given
        /// the row item. That item is null for negative handles or an item with no parent.
        /// </summary>
        internal Func<int, bool> CanExecuteDelegate => (visibleRowIndex) => Command == null || Command.CanExecute(GetTapArgs(visibleRowIndex).Item);
        internal Action<int> ExecuteDelegate {
            get {
                return visibleRowIndex => {
                    SwipeItemTapEventArgs tapArgs = GetTapArgs(visibleRowIndex);
                    // CanExecute is checked again at run time. Tap fires afterwards in every case,
                    // even when there is no command or the command declines.
                    if(Command != null && Command.CanExecute(tapArgs.Item)) {
                        Command.Execute(tapArgs.Item);
                    }
                    Tap?.Invoke(this, tapArgs);
                };
            }
        }

        /// <summary>
        /// Maps a visible index to a row handle and item. Without a parent the handle stays
        /// int.MinValue, and only non-negative handles are looked up as data items, so other rows
        /// get a null item.
        /// </summary>
        SwipeItemTapEventArgs GetTapArgs(int visibleRowIndex) {
            int rowHandle = int.MinValue;
            object item = null;
            if(Parent != null) {
                rowHandle = Parent.GetRowHandleByVisibleIndex(visibleRowIndex);
                if(rowHandle != int.MinValue && rowHandle >= 0) {
                    item = Parent.GetRowItem(rowHandle);
                }
            }
            return new SwipeItemTapEventArgs(rowHandle, item);
        }

        void OnSwipeItemAppearanceChanged() {
            // An item not yet attached to a grid ignores appearance changes.
            Parent?.UpdateNativeSwipeItemsAppearance();
        }

        /// <summary>
        /// Theme changes need no handling here; IsLoaded forwards the element's own loaded state.
        /// </summary>
        void IAppearanceOwner.OnAppearanceChanged(bool isThemeChanged) {}
        bool IAppearanceOwner.IsLoaded => IsLoaded;
    }
}
