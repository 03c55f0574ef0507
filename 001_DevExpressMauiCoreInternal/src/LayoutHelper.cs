using System.Collections.Generic;
using System.Linq;
#if ANDROID
using Android.Content;
using Android.Widget;
using Android.Views;
#endif
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Platform;
#if ANDROID
using View = Android.Views.View;
#endif

namespace DevExpress.Maui.Core.Internal {
    public static class LayoutHelper {
        public static IEnumerable<IVisualTreeElement> GetParents(this IVisualTreeElement x, IVisualTreeElement stop = null, bool includeThis = true) {
            // Walks up the tree and stops after yielding stop, or at the root, so stop itself is
            // included.
            var elements = x.Unfold(a => ReferenceEquals(a, stop) ? null : a.GetVisualParent(), c => c == null);
            return includeThis ? elements : elements.Skip(1);
        }


        public static IEnumerable<IVisualTreeElement> GetChildrenInTree(this IVisualTreeElement x, bool includeThis = true) {
            // Both branches walk the whole subtree; they differ only in whether x itself is
            // yielded first.
            return includeThis ? x.Yield().Flatten(a => a.GetVisualChildren()) : ((IEnumerable<IVisualTreeElement>)x.GetVisualChildren()).Flatten(b => b.GetVisualChildren());
        }
#if ANDROID
        public static View GetPlatformView(this VisualElement x) {
            // Only valid when the element has a handler whose platform view is an Android view.
            return (View)x.Handler.PlatformView;
        }
        public static IEnumerable<View> GetPlatformChildrenInTree(this VisualElement x) {
            return GetPlatformView(x).GetChildrenInTree();
        }
        public static IEnumerable<View> GetChildrenInTree(this View x, bool includeThis = true) {
            return includeThis ? x.Yield().Flatten(a => a.GetChildren()) : GetChildren(x).Flatten(b => b.GetChildren());
        }
        public static IEnumerable<View> GetChildren(this View x) {
            ViewGroup viewGroup = x as ViewGroup;
            if(viewGroup != null) {
                // A view that is not a ViewGroup yields no children.
                for(int i = 0; i < viewGroup.ChildCount; i++) {
                    yield return viewGroup.GetChildAt(i);
                }
            }
        }
#endif
    }
}
