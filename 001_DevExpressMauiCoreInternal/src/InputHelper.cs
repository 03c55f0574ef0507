using System.Linq;
#if ANDROID
using Android.Views;
using Android.Widget;
using AndroidX.Core.View;
#endif
using Microsoft.Maui.Controls;
using Microsoft.Maui.Dispatching;
using Microsoft.Maui.Layouts;
using Microsoft.Maui.Platform;
#if ANDROID
using View = Android.Views.View;
#endif

namespace DevExpress.Maui.Core.Internal {
    public static class InputHelper {
        internal static bool Test_DisableKeyboardOnAndroid = false;
        public async static System.Threading.Tasks.Task<VisualElement> FocusFirstFocusable(VisualElement root, bool showKeyboardOnAndroid = true) {
            // Focus is tried on each element in tree order, and the search stops at the first one
            // that accepts it.
            var element = root.GetChildrenInTree().OfType<VisualElement>().FirstOrDefault(x => x.Focus());
            if(element == null)
                return null;
            // Waits one dispatcher pass so the change of focus settles before IsFocused is read.
            await element.Dispatcher.DispatchAsync(() => { });
            // The focused element may be a child of the one that accepted focus, so the subtree is
            // searched.
            var focusedElement = element.GetChildrenInTree().OfType<VisualElement>().FirstOrDefault(x => x.IsFocused);
            if(!showKeyboardOnAndroid || focusedElement == null)
                return focusedElement;
            ShowKeyboardOnAndroid(focusedElement);
            return focusedElement;
        }
        public static void ShowKeyboardOnAndroid(VisualElement focusedElement) {
            if(Test_DisableKeyboardOnAndroid) return;
            // The keyboard is shown only for an element that still has focus.
            if(!focusedElement.IsFocused) return;
#if ANDROID
            // The target is the first native EditText in the subtree, because the keyboard
            // attaches to a text input view.
            var platformView = GetFocusablePlatformView(focusedElement);
            if(platformView == null) return;
            var context = platformView.Context;
            if(context == null) return;
            context.ShowKeyboard(platformView);
#endif
        }
        public static void HideKeyboardOnAndroid() {
            if(Test_DisableKeyboardOnAndroid) return;
#if ANDROID
            var mainPage = Application.Current.MainPage;
            var rootView = mainPage.GetPlatformView();
            if(rootView == null) return;
            var context = rootView.Context;
            if(context == null) return;
            context.HideKeyboard(rootView);
#endif
        }
        public static bool IsKeyboardVisibleOnAndroid() {
#if ANDROID
            var mainPage = Application.Current.MainPage;
            var rootView = mainPage.GetPlatformView();
            var rootWindowInsetsCompat = ViewCompat.GetRootWindowInsets(rootView);
            // When the root has no insets yet, the keyboard counts as hidden.
            return rootWindowInsetsCompat?.IsVisible(WindowInsetsCompat.Type.Ime()) ?? false;
#else
            return false;
#endif
        }
#if ANDROID
        internal static View GetFocusablePlatformView(VisualElement element) {
            return element.GetPlatformChildrenInTree().FirstOrDefault(x => x is EditText);
        }
#endif
    }
}
