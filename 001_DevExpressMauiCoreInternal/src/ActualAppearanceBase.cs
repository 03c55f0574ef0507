/*
 * Works out an element's effective appearance values in a fixed order. A value set locally on the
 * source comes first, then one set on an appearance object, then a theme resource or the caller's
 * fallback. Derived classes supply the light or dark resource dictionary and the cache dictionary
 * that Resource fills. Cache entries are keyed by resource key alone; the theme is not part of the
 * key.
 */
using System;
using System.Collections.Generic;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;

namespace DevExpress.Maui.Core.Internal {
    /// <summary>
    /// An element's effective look: each value is the first one set on the element or on the
    /// appearance objects given, else the theme resource of that name, else the property's default.
    /// </summary>
    public abstract class ActualAppearanceBase {
        readonly IAppearanceOwner owner;
        protected ActualAppearanceBase(IAppearanceOwner owner) => this.owner = owner;

        /// <summary>
        /// An owner that is not a BindableObject gives null here. IsSet treats null as not set, so
        /// GetValue then goes straight to the resource.
        /// </summary>
        protected virtual BindableObject Element => owner as BindableObject;
        /// <summary>
        /// Only an explicit Dark request counts as dark. No current application, Light and
        /// Unspecified all select the light resources.
        /// </summary>
        protected bool IsLight => (Application.Current?.RequestedTheme ?? AppTheme.Light) != AppTheme.Dark;
        protected abstract ResourceDictionary GetThemeResources(bool isLight);
        protected abstract Dictionary<string, object> GetResourceCache();

        protected object GetValue(BindableProperty property, string resourceKey) => GetValue(Element, property, resourceKey);
        protected object GetValue(BindableObject source, BindableProperty property, string resourceKey) =>
            IsSet(source, property) ? source.GetValue(property) : Resource(resourceKey, property);
        protected object GetValue(BindableObject source, BindableProperty property, Func<object> fallback) =>
            IsSet(source, property) ? source.GetValue(property) : fallback();
        protected object GetValue(BindableObject source, BindableProperty property, BindableObject appearance, BindableProperty appearanceProperty, string resourceKey) =>
            IsSet(source, property) ? source.GetValue(property) : GetValue(appearance, appearanceProperty, resourceKey);
        protected object GetValue(BindableObject source, BindableProperty property, BindableObject appearance, BindableProperty appearanceProperty, Func<object> fallback) =>
            IsSet(source, property) ? source.GetValue(property) : GetValue(appearance, appearanceProperty, fallback);

        /// <summary>
        /// A null source or property counts as not set. A caller can therefore pass a missing
        /// appearance object and fall through to the next step.
        /// </summary>
        static bool IsSet(BindableObject source, BindableProperty property) => source != null && property != null && source.IsSet(property);

        object Resource(string key, BindableProperty property) {
            var cache = GetResourceCache();
            // The cache is checked before the theme is read, so a key cached once is returned as
            // is on later calls. A null key skips the cache both ways.
            if(key != null && cache.TryGetValue(key, out var value))
                return value;
            var resources = GetThemeResources(IsLight);
            // A key the theme lacks yields the property's default, and that default is cached too.
            // For example, EditFormView.FontSize gives 14. Without a property the result is null.
            value = key != null && resources != null && resources.TryGetValue(key, out var found) ? found : property?.DefaultValue;
            if(key != null)
                cache[key] = value;
            return value;
        }
    }
}
