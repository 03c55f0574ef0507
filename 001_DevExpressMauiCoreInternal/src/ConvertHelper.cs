/*
 * Turns XAML values, mostly strings, into the property types they target. A static constructor
 * fills a shared, thread-safe table of converter factories keyed by type. GetXamlTypeConverter
 * builds converters from that table lazily and caches them per thread. ConvertToXamlType picks a
 * path by value and target type, and reports most failures through its out exception instead of
 * throwing, using DiagnosticsHelper.DoSafe.
 */
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using Microsoft.Maui.Converters;
using GridLengthTypeConverter = Microsoft.Maui.Converters.GridLengthTypeConverter;
using Microsoft.Maui.Graphics.Converters;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Layouts;
using System.ComponentModel;
using System.Reflection;

namespace DevExpress.Maui.Core.Internal {
    public static class ConvertHelper {
        /// <summary>
        /// Shared by all threads; it holds factories, so each thread builds its own converter
        /// instances from them.
        /// </summary>
        static ConcurrentDictionary<Type, Func<TypeConverter>> converterFactories = new ConcurrentDictionary<Type, Func<TypeConverter>>();

        /// <summary>
        /// Each thread gets its own cache, created lazily by the getter below, because an
        /// initializer here would run on the first thread only.
        /// </summary>
        [ThreadStatic]
        static Dictionary<Type, TypeConverter> converters;
        static Dictionary<Type, TypeConverter> Converters => converters ?? (converters = new Dictionary<Type, TypeConverter>());
        /// <summary>
        /// Registers the built-in MAUI converters; registering any of these types again later
        /// throws.
        /// </summary>
        static ConvertHelper() {

            RegisterXamlTypeConverter(typeof(Thickness), () => new ThicknessTypeConverter());
            RegisterXamlTypeConverter(typeof(CornerRadius), () => new CornerRadiusTypeConverter());
            RegisterXamlTypeConverter(typeof(Color), () => new ColorTypeConverter());
            RegisterXamlTypeConverter(typeof(Brush), () => new BrushTypeConverter());
            RegisterXamlTypeConverter(typeof(LayoutOptions), () => new LayoutOptionsConverter());
            RegisterXamlTypeConverter(typeof(GridLength), () => new GridLengthTypeConverter());
            RegisterXamlTypeConverter(typeof(RowDefinitionCollection), () => new RowDefinitionCollectionTypeConverter());
            RegisterXamlTypeConverter(typeof(ColumnDefinitionCollection), () => new ColumnDefinitionCollectionTypeConverter());
            RegisterXamlTypeConverter(typeof(FontAttributes), () => new FontAttributesConverter());
            RegisterXamlTypeConverter(typeof(ImageSource), () => new ImageSourceConverter());
            RegisterXamlTypeConverter(typeof(FlexAlignContent), () => new FlexAlignContentTypeConverter());
            RegisterXamlTypeConverter(typeof(FlexAlignItems), () => new FlexAlignItemsTypeConverter());
            RegisterXamlTypeConverter(typeof(FlexAlignSelf), () => new FlexAlignSelfTypeConverter());
            RegisterXamlTypeConverter(typeof(FlexWrap), () => new FlexWrapTypeConverter());
            RegisterXamlTypeConverter(typeof(FlexDirection), () => new FlexDirectionTypeConverter());
            RegisterXamlTypeConverter(typeof(FlexJustify), () => new FlexJustifyTypeConverter());
            RegisterXamlTypeConverter(typeof(Point), () => new PointTypeConverter());
            RegisterXamlTypeConverter(typeof(Rect), () => new RectTypeConverter());
            RegisterXamlTypeConverter(typeof(Uri), () => new Microsoft.Maui.Controls.UriTypeConverter());
            RegisterXamlTypeConverter(typeof(Easing), () => new EasingTypeConverter());
            RegisterXamlTypeConverter(typeof(Visibility), () => new VisualElement.VisibilityConverter());
        }
        /// <summary>
        /// TryAdd fails on a type already present, so an existing factory can never be replaced.
        /// </summary>
        public static void RegisterXamlTypeConverter(Type type, Func<TypeConverter> converterFactory) {
            if(!converterFactories.TryAdd(type, converterFactory))
                throw new InvalidOperationException();
        }

        /// <summary>
        /// For a Nullable&lt;T&gt; target the conversion uses T, so "5" aimed at int? takes the
        /// same path as int.
        /// </summary>
        public static object ConvertToXamlType(object value, Type targetType, out Exception exception) {
            exception = null;
            Type nullableType = Nullable.GetUnderlyingType(targetType);
            Type t = nullableType ?? targetType;
            if(value == null) {
                // A null can't become a non-nullable value type: the default instance, 0 for int,
                // is returned with exception set.
                if(t.IsValueType && nullableType == null) {
                    exception = new XamlParseException("Type conversion failed.");
                    return Activator.CreateInstance(t);
                }
                return null;
            }
            // A string goes to a registered converter first, then to Enum.Parse for enums; any
            // other string falls through to Convert.ChangeType, so "16" for a double becomes 16.0.
            if(value is string str) {
                // This call is outside DoSafe, so a TypeLoadException from it reaches the caller.
                TypeConverter converter = GetXamlTypeConverter(t);
                if(converter != null)
                    return DiagnosticsHelper.DoSafe<object>(() => converter.ConvertFromInvariantString(str), out exception);

                if(t.IsEnum)
                    return DiagnosticsHelper.DoSafe<object>(() => Enum.Parse(t, str), out exception);
            }
            // An int naming no enum member gives null with no exception, e.g. 99 for an enum
            // without that value.
            if(value is int && t.IsEnum) {
                int integer = (int)value;
                return DiagnosticsHelper.DoSafe<object>(() => {
                    object result = Enum.ToObject(t, integer);
                    if (Enum.IsDefined(t, result)) return result;
                    else return null;
                }, out exception);
            }
            return DiagnosticsHelper.DoSafe<object>(() => Convert.ChangeType(value, t), out exception);
        }

        static TypeConverter GetXamlTypeConverter(Type type) {
            TypeConverter converter;
            if(Converters.TryGetValue(type, out converter))
                return converter;
            Func<TypeConverter> factory;
            // On the first request on this thread, the built converter is cached for later calls.
            if(converterFactories.TryGetValue(type, out factory)) {
                converter = factory();
                Converters.Add(type, converter);
                return converter;
            }
            // A type that declares its own TypeConverterAttribute but has no registered factory is
            // refused, not built from the attribute's type name.
            if (type.GetCustomAttribute<TypeConverterAttribute>(true) is TypeConverterAttribute typeConverterAttribute && !string.IsNullOrEmpty(typeConverterAttribute.ConverterTypeName)) {
                throw new TypeLoadException($"The '{typeConverterAttribute.ConverterTypeName}' TypeConverter is not registered as trusted types. Register this TypeConverter it via {nameof(ConvertHelper)}.{nameof(RegisterXamlTypeConverter)}.");
            }
            return null;
        }
    }
}
