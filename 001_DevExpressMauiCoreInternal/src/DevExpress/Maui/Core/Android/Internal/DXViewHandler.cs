/*
 * A generic MAUI handler on Android that hands the platform view's lifecycle to a DXViewWrapper.
 * The wrapper is initialized with the virtual view and context and supplies the native control. It
 * is connected and disconnected before the base handler does the same, and it receives every
 * property update after the base mapper has run. Two helpers convert a MAUI font into an Android
 * Typeface through the element's font manager, and a bool into the shared Java Boolean constants.
 */
using Android.Views;
using Android.Graphics;
using Android.Widget;
using Microsoft.Maui.Handlers;
using Microsoft.Maui.Platform;
using Microsoft.Maui.Controls;
using Microsoft.Maui;
using Microsoft.Maui.Controls.Platform;
using DevExpress.Maui.Core.Internal;
using Microsoft.Maui.Layouts;
using Java.Lang;

namespace DevExpress.Maui.Core.Android.Internal {
    public class DXViewHandler<V, N> : ViewHandler<V, N>
        where V : Microsoft.Maui.Controls.View, IDXViewController
        where N : global::Android.Views.View {
        internal DXViewWrapper<V, N> Wrapper { get; private set; }
        public DXViewHandler(DXViewWrapper<V, N> wrapper) : this(wrapper, DXViewMapper) { }
        public DXViewHandler(DXViewWrapper<V, N> wrapper, IPropertyMapper mapper) : base(mapper) { 
            this.Wrapper = wrapper;
        }
        protected override N CreatePlatformView() {
            Wrapper.Initialize(VirtualView, Context);
            return Wrapper.Control;
        }
        protected override void ConnectHandler(N nativeView) {
            Wrapper.Connect();
            base.ConnectHandler(nativeView);
        }
        protected override void DisconnectHandler(N nativeView) {
            Wrapper.Disconnect();
            base.DisconnectHandler(nativeView);
        }
        public override void UpdateValue(string property) {
            base.UpdateValue(property);
            Wrapper.UpdateValue(property);
        }
        /// <summary>
        /// Inherits every mapping from ViewHandler.ViewMapper and adds none of its own.
        /// </summary>
        protected static PropertyMapper<IView, ViewHandler> DXViewMapper = new PropertyMapper<IView, ViewHandler>(ViewHandler.ViewMapper) {
        };
    }
    static class AndroidCustomViewExtensions {
        internal static Typeface ConvertToTypeface(this Microsoft.Maui.Font font, Microsoft.Maui.Controls.Element element) =>
            Microsoft.Maui.Controls.Platform.FontExtensions.ToTypeface(font, ViewHelper.GetFontManager(element));
    }
    static class NativeConverter {
        internal static Java.Lang.Boolean ToNative(this bool value) => value ? Java.Lang.Boolean.True : Java.Lang.Boolean.False;
    }
}
